/*
 * Serializable record of an action's type, myst cost and countdown.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Action
{
	public enum TypeAction
	{
		Plongeon,
		Slide
	}
	public TypeAction type;
	public float mystCost;
	public float countdown;
}
