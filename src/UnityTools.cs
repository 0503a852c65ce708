/*
 * Small helpers shared by several scripts: hex text of a hash, names cleaned for analytics event
 * ids, a mail address check and a layer set on a whole hierarchy.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;

public static class UnityTools
{
	/// <summary>
	/// Lower-case hex, two digits per byte (md5 of "a" gives "0cc175b9c0f1b6a831c399e269772661").
	/// </summary>
	public static string ByteToString(byte[] _bytes)
	{
		StringBuilder _hex = new StringBuilder(_bytes.Length * 2);
		foreach (byte _b in _bytes)
		{
			_hex.Append(_b.ToString("x2"));
		}
		return _hex.ToString();
	}

	/// <summary>
	/// Keeps letters, digits and underscores, so a name can sit between the ':' of an event id.
	/// </summary>
	public static string CleanString(string _value)
	{
		if (_value == null)
			return string.Empty;
		return Regex.Replace(_value, "[^A-Za-z0-9_]", string.Empty);
	}

	public static bool IsValid(string _email)
	{
		if (string.IsNullOrEmpty(_email))
			return false;
		return Regex.IsMatch(_email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}

	public static void SetLayerToParentAndChildren(Transform _parent, int _layer)
	{
		_parent.gameObject.layer = _layer;
		foreach (Transform _child in _parent)
		{
			SetLayerToParentAndChildren(_child, _layer);
		}
	}
}
