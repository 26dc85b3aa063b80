/// <summary>
/// Thirteen sound names with implicit values 0 to 12.
/// </summary>
public enum SoundLiabry
{
	coin_board,
	other_board,
	coin_getbox,
	deadbox_yellow,
	deadbox_red,
	deadbox_blue,
	victory,
	bonus,
	prize_appear,
	bonusitem_appear,
	collection_appear,
	font3d_appear,
	button
}
