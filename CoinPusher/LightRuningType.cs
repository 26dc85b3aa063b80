/// <summary>
/// Four lighting modes with implicit values 0 through 3.
/// </summary>
public enum LightRuningType
{
	Normal,
	RedLight,
	BlueLight,
	AllLight
}
