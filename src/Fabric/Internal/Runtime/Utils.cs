/*
 * Sends a debug-level message to the Android system log by calling the static d method of
 * android.util.Log through a Java bridge, with kit as the tag.
 */
using Fabric.Internal.Runtime;
using UnityEngine;

namespace Fabric.Internal.Runtime
{
	/// <summary>
	/// Contains utility methods for use by other Fabric plugins.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// Logs the specific message with the given tag.
		/// </summary>
		/// <param name="kit">The tag to be used when calling Android.util.Log.</param>
		/// <param name="message">The message to be logged.</param>
		public static void Log(string kit, string message)
		{
			AndroidJavaClass log = new AndroidJavaClass("android.util.Log");
			log.CallStatic<int>("d", kit, message);
		}
	}
}
