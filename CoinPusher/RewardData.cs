/// <summary>
/// Two ints; as a struct, it is copied on assignment.
/// </summary>
public struct RewardData
{
	public int ca;
	public int nu;
}
