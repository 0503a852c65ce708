/*
 * Holds a rectangular range as a min corner and a max corner, both starting at the origin.
 */
using UnityEngine;

public class Boundary
{
	public Vector2	min = Vector2.zero;
	public Vector2	max = Vector2.zero;
}
