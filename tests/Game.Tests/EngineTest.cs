using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests: the engine stand-in pointed at the project's Resources/, emptied before each test.
public abstract class EngineTest
{
	public static readonly string Root = FindRoot();
	protected static readonly string PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".txt");

	protected EngineTest()
	{
		UnityHost.rethrowExceptions = false; // the last test's scene goes as the game quits: what it throws is only logged
		UnityHost.Reset();
		UnityHost.rethrowExceptions = true;
		UnityHost.Init(Path.Combine(Root, "Resources"), PlayerPrefsPath);
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.seed = 1; // the same spread and picks on every run
	}

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}
}
