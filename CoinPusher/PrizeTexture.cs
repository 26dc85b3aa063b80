using UnityEngine;

/// <summary>
/// Pairs a texture with a type index and a colour number.
/// </summary>
public class PrizeTexture
{
	public int typeIndex;
	public int color;
	public Texture texture;
}
