/*
 * A named colour pair parsed from two "r/g/b" strings with parts from 0 to 255.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ColorData
{
	public int id;
	public string name;
	public Color32 majorRgb;
	public Color32 minorRgb;
	
	public void Init(string _id, string _name, string _majorRgb, string _minorRgb)
	{
		id = int.Parse(_id);
		name = _name;
		
		string[] _tabColor;
		_tabColor = _majorRgb.Split('/');
		// Built as a Color and then converted implicitly to Color32, so "255/128/0" ends up as
		// bytes near 255, 128, 0 with alpha 255. Parts above 255 clamp to 255.
		majorRgb = new Color( ((float)int.Parse(_tabColor[0]))/255, ((float)int.Parse(_tabColor[1]))/255, ((float)int.Parse(_tabColor[2]))/255 );
		
		_tabColor = _minorRgb.Split('/');
		minorRgb = new Color( ((float)int.Parse(_tabColor[0]))/255, ((float)int.Parse(_tabColor[1]))/255, ((float)int.Parse(_tabColor[2]))/255 );
	}
}
