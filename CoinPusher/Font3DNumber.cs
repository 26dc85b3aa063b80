// The floating texts: a bonus item, a collection or a prize caught, and the board events.
public enum Font3DNumber
{
	Font_BonusItem = 0,
	Font_Collection = 1,
	Font_ExtraBonus = 2,
	Font_SuperBonus = 3,
	Font_Prize = 4,
	Font_BonusTime = 5
}
