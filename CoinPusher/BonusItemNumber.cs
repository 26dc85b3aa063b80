// Numbered against Config.Array_BonusItemRate; the map unlocks them in this order.
public enum BonusItemNumber
{
	BigCoin_5 = 0,
	XpCoin_5 = 1,
	BigCoin_10 = 2,
	XpCoin_10 = 3,
	Shake = 4,
	SpeedDown = 5,
	SpeedUp = 6,
	BigCoin_15 = 7,
	XpCoin_15 = 8,
	LightOn_Blue = 9,
	LightOn_Red = 10,
	Bouns_5 = 11,
	Bouns_10 = 12,
	Stop = 13,
	Bouns_15 = 14,
	Bouns_20 = 15,
	Diamond_Yellow = 16,
	Diamond_Red = 17,
	Diamond_Purple = 18,
	Diamond_Green = 19,
	Diamond_Blue = 20
}
