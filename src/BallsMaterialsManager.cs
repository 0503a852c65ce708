/*
 * Keeps one material per ball colour. The first request for a colour clones the
 * "BallInitialMaterial" resource and sets its colour, and later requests reuse that copy.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BallsMaterialsManager
{
	public static Dictionary<Color, Material> ballsMaterials = new Dictionary<Color, Material>();
	public static Material GetBallMaterial (Color _color)
	{
		if(!ballsMaterials.ContainsKey(_color))
			AddElement(_color);

		return ballsMaterials[_color];
	}

	static void AddElement (Color _color)
	{
		Material mat = new Material(Resources.Load ("BallInitialMaterial") as Material);
		mat.color = _color;
		ballsMaterials.Add(_color,mat);
	}

}
