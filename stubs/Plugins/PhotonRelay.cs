/*
 * Stands in for the Photon client's connection to the cloud: a TCP line connection to the relay in
 * stubs/PhotonServer, whose address is the setting PHOTON_SERVER (host:port), whatever region or
 * host name the game asks for. Each line is a message of words escaped as URI components; values
 * (properties, RPC arguments, streams) are written by Encode and read back by Decode. Sync, once a
 * frame, reads what the relay sent since the last one. Own code, written from the callers in src/.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonRelay
{
	private static TcpClient client;
	private static StreamReader reader;
	private static StreamWriter writer;
	private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static bool IsOpen
	{
		get { return client != null; }
	}

	/// <summary>Opens the connection to the relay PHOTON_SERVER names; the reason it can't, or null.</summary>
	internal static string Open()
	{
		string address = Environment.GetEnvironmentVariable("PHOTON_SERVER");
		if (string.IsNullOrEmpty(address))
			return "PHOTON_SERVER (host:port of the Photon relay) is not set";
		try
		{
			int colon = address.LastIndexOf(':');
			client = new TcpClient(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
			client.NoDelay = true;
			client.ReceiveTimeout = 10000;
			reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
			writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
			return null;
		}
		catch (Exception e)
		{
			Close();
			return "Photon relay " + address + ": " + e.Message;
		}
	}

	internal static void Close()
	{
		if (client != null)
			client.Close();
		client = null;
	}

	internal static void Send(params string[] words)
	{
		if (client == null)
			return;
		try
		{
			writer.Write(Line(words));
		}
		catch (Exception)
		{
		}
	}

	public static string Line(params string[] words)
	{
		string[] escaped = new string[words.Length];
		for (int i = 0; i < words.Length; i++)
			escaped[i] = Uri.EscapeDataString(words[i] ?? string.Empty);
		return string.Join(" ", escaped) + "\n";
	}

	public static string[] Words(string line)
	{
		string[] words = line.Split(' ');
		for (int i = 0; i < words.Length; i++)
			words[i] = Uri.UnescapeDataString(words[i]);
		return words;
	}

	/// <summary>The messages the relay sent since the last call, or null when the connection is lost.</summary>
	internal static List<string[]> Sync()
	{
		List<string[]> received = new List<string[]>();
		try
		{
			writer.Write(Line("SYNC"));
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] words = Words(line);
				if (words[0] == "SYNC")
					return received;
				received.Add(words);
			}
		}
		catch (Exception)
		{
		}
		Close();
		return null;
	}

	/// <summary>A value as one word: a type letter, then its text.</summary>
	public static string Encode(object value)
	{
		if (value == null)
			return "n";
		if (value is string)
			return "s" + value;
		if (value is bool)
			return (bool)value ? "b1" : "b0";
		if (value is int)
			return "i" + ((int)value).ToString(Inv);
		if (value is float)
			return "f" + ((float)value).ToString("R", Inv);
		if (value is double)
			return "d" + ((double)value).ToString("R", Inv);
		if (value is long)
			return "l" + ((long)value).ToString(Inv);
		if (value is byte)
			return "y" + ((byte)value).ToString(Inv);
		if (value is Enum)
			return "e" + Convert.ToInt64(value).ToString(Inv) + ":" + value.GetType().AssemblyQualifiedName;
		if (value is Vector3)
		{
			Vector3 v = (Vector3)value;
			return "v" + Join(v.x, v.y, v.z);
		}
		if (value is Quaternion)
		{
			Quaternion q = (Quaternion)value;
			return "q" + Join(q.x, q.y, q.z, q.w);
		}
		if (value is PhotonPlayer)
			return "p" + ((PhotonPlayer)value).ID.ToString(Inv);
		if (value is IDictionary)
			return "t" + EncodeTable((IDictionary)value);
		if (value is Array)
		{
			Array a = (Array)value;
			List<string> items = new List<string> { Uri.EscapeDataString(a.GetType().GetElementType().AssemblyQualifiedName) };
			foreach (object item in a)
				items.Add(Uri.EscapeDataString(Encode(item)));
			return "a" + string.Join(",", items.ToArray());
		}
		Debug.LogError("Photon can't send a value of type " + value.GetType());
		return "n";
	}

	public static object Decode(string text)
	{
		string s = text.Substring(1);
		switch (text[0])
		{
		case 's':
			return s;
		case 'b':
			return s == "1";
		case 'i':
			return int.Parse(s, Inv);
		case 'f':
			return float.Parse(s, Inv);
		case 'd':
			return double.Parse(s, Inv);
		case 'l':
			return long.Parse(s, Inv);
		case 'y':
			return byte.Parse(s, Inv);
		case 'e':
			int colon = s.IndexOf(':');
			return Enum.ToObject(Type.GetType(s.Substring(colon + 1)), long.Parse(s.Substring(0, colon), Inv));
		case 'v':
			float[] v = Floats(s);
			return new Vector3(v[0], v[1], v[2]);
		case 'q':
			float[] q = Floats(s);
			return new Quaternion(q[0], q[1], q[2], q[3]);
		case 'p':
			return PhotonPlayer.Find(int.Parse(s, Inv));
		case 't':
			return DecodeTable(s);
		case 'a':
			string[] parts = s.Split(',');
			Array a = Array.CreateInstance(Type.GetType(Uri.UnescapeDataString(parts[0])), parts.Length - 1);
			for (int i = 1; i < parts.Length; i++)
				a.SetValue(Decode(Uri.UnescapeDataString(parts[i])), i - 1);
			return a;
		default:
			return null;
		}
	}

	/// <summary>A property table as one word: key=value pairs joined by '&amp;', each escaped (a null value is "n").</summary>
	public static string EncodeTable(IDictionary table)
	{
		List<string> pairs = new List<string>();
		if (table != null)
		{
			foreach (DictionaryEntry e in table)
				pairs.Add(Uri.EscapeDataString(e.Key.ToString()) + "=" + Uri.EscapeDataString(Encode(e.Value)));
		}
		return string.Join("&", pairs.ToArray());
	}

	public static Hashtable DecodeTable(string text)
	{
		Hashtable table = new Hashtable();
		foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=');
			table[Uri.UnescapeDataString(kv[0])] = Decode(Uri.UnescapeDataString(kv[1]));
		}
		return table;
	}

	private static string Join(params float[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
			parts[i] = values[i].ToString("R", Inv);
		return string.Join(",", parts);
	}

	private static float[] Floats(string text)
	{
		string[] parts = text.Split(',');
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			values[i] = float.Parse(parts[i], Inv);
		return values;
	}
}
