/// <summary>
/// Three LED colours with values 0, 1 and 2.
/// </summary>
public enum LedLightColor
{
	Red_3 = 0,
	Blue_N = 1,
	Yellow_1 = 2
}
