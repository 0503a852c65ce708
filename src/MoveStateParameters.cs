/*
 * Serializable movement tuning for one move state, editable in the inspector.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MoveStateParameters {
	public string name;
	public float acceleration;
	public float speedMax;
	public bool forceForward;
	public float leftRightSpeedRatio = 1;
	public float backwardSpeedRatio = 1;
}
