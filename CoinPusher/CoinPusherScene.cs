/// <summary>
/// Holds a single shared constant, ROOM_TILE, fixed at zero.
/// </summary>
public class CoinPusherScene
{
	public const int ROOM_TILE = 0;
}
