// 3 is left unnamed: NativeBridge's default of 3 shows nothing.
public enum UmengParam
{
	ADMOB_INTERSTITIAL = 0,
	CB_INTERSTITIAL = 1,
	CB_MOREGAME = 2,
	NONE = 4
}
