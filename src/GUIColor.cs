/*
 * Holds two colors with 0–255 channel values and converts channels to Unity's 0–1 range.
 */
using UnityEngine;


public class GUIColor : MonoBehaviour 
{
	public static Color electricBlue = new Color( 0  , 234, 255, 255);
	public static Color lightPink  = new Color( 255, 0  , 79, 255);


	public static Color RGBToBin(Color c)
	{
		return new Color(RGBToBin(c.r), RGBToBin(c.g), RGBToBin(c.b), RGBToBin(c.a));
	}

	/// <summary>
	/// Divides by 255, since 0.5 / 127.5 equals 1 / 255: 255 becomes 1 and 234 about 0.918.
	/// </summary>
	public static float RGBToBin(float f) 
	{
		return ((f * 0.5f) / 127.5f);
	}
}
