/*
 * Small helpers: wall-clock time, the platform folder of the asset bundles and version compare.
 */
using System;
using UnityEngine;

public static class Utils
{
	public static double TimeMSDouble()
	{
		// Milliseconds since the Unix epoch in UTC, fractions included.
		return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
	}

	public static string GetCurrentPlatformSmallName()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android: return "android";
			case RuntimePlatform.IPhonePlayer: return "ios";
			case RuntimePlatform.OSXPlayer: case RuntimePlatform.OSXEditor: return "osx";
			case RuntimePlatform.WindowsPlayer: case RuntimePlatform.WindowsEditor: return "windows";
			// Every other platform, a WebGL player for example, falls back to linux.
			default: return "linux";
		}
	}

	public static bool PlatformRequiresFilePrefix()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	/// <summary>
	/// Compares the dot-separated numbers from left to right and returns the sign of the first
	/// difference, with a missing part counting as 0. So 1.2 equals 1.2.0 and 1.10 is above 1.9. A
	/// part that is not a number makes int.Parse throw.
	/// </summary>
	public static int CompareNetVersionStrings(string a, string b)
	{
		string[] pa = a.Split('.'), pb = b.Split('.');
		for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
		{
			int va = i < pa.Length ? int.Parse(pa[i]) : 0, vb = i < pb.Length ? int.Parse(pb[i]) : 0;
			if (va != vb) return va.CompareTo(vb);
		}
		return 0;
	}
}
