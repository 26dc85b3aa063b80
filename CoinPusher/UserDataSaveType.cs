/// <summary>
/// Four save choices with implicit values 0 to 3, SaveAll first.
/// </summary>
public enum UserDataSaveType
{
	SaveAll,
	SaveCoinTime,
	SaveCoinDiamondCount,
	SaveMaxBonusNumber
}
