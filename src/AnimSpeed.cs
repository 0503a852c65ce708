/*
 * Serializable pair of an animation state name and its speed factor.
 */
using UnityEngine;

[System.Serializable]
public class AnimSpeed
{
	public string animStateName;
	public float speedFactor;
}
