/*
 * Record of one content bundle parsed from strings. bool.Parse accepts "true" or "false" in any
 * letter case and throws on anything else.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BundleData
{
	public int id;
	public string name;
	public int version;
	public bool activated;
	
	public void Init(string _id, string _name, string _version, string _activated)
	{
		id = int.Parse(_id);
		name = _name;
		version = int.Parse(_version);
		activated = bool.Parse(_activated);
	}
}
