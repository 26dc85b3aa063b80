/// <summary>
/// Ten prize kinds, 0 to 9, one pool prefab each.
/// </summary>
public enum PrizeNumber
{
	Dice = 0,
	Melon = 1,
	Watch = 2,
	Shoes = 3,
	Tide = 4,
	Phone = 5,
	Cup = 6,
	Hat = 7,
	Gloves = 8,
	Car = 9
}
