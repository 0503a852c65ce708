/*
 * Holds the bundle version string as a fixed read-only value.
 */
using UnityEngine;

public static class CurrentBundleVersion
{
	public static readonly string version = "1.14";
}
