/// <summary>
/// Board object kinds; Scenes.Body uses the same 0–4 category numbers.
/// </summary>
public enum ObjectCategory
{
	Coin = 0,
	Prize = 1,
	Collection = 2,
	BonusItem = 3,
	Font3D = 4
}
