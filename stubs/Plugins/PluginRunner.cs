// Stand-in for the plug-ins' native side: the store answers reach the game on a later frame, as the native callbacks do.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginRunner : MonoBehaviour
{
	static PluginRunner runner;
	readonly List<Action> queue = new List<Action>();

	// Runs the action during a later frame.
	internal static void Later(Action action)
	{
		if (!runner)
		{
			var go = new GameObject("PluginRunner");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginRunner>();
		}
		runner.queue.Add(action);
	}

	void Update()
	{
		var due = queue.ToArray();
		queue.Clear();
		foreach (var action in due) action();
	}
}
