// One per collection of the map database: scene 0 has 0-5, scene 1 has 6-11.
public enum CollectionNumber
{
	Collection_0 = 0,
	Collection_1 = 1,
	Collection_2 = 2,
	Collection_3 = 3,
	Collection_4 = 4,
	Collection_5 = 5,
	Collection_6 = 6,
	Collection_7 = 7,
	Collection_8 = 8,
	Collection_9 = 9,
	Collection_10 = 10,
	Collection_11 = 11
}
