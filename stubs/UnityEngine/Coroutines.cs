// Stand-in for the Unity engine: coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		internal virtual bool KeepWaiting => false;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Operations here start finished, so yielding one resumes on the next frame, while Unity's
		/// stay pending until their work completes.
		/// </summary>
		public bool isDone { get; internal set; } = true;
		internal override bool KeepWaiting => !isDone;
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal float waitTime;
		internal bool done;
	}

	public static partial class Host
	{
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy || !owner.gameObject.inScene)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine co)
		{
			foreach (var c in coroutines)
				if (c.owner == (object)owner && (routine == null || c.routine == routine) && (co == null || c == co)) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator e2 && !(y is CustomYieldInstruction)) { c.stack.Push(e2); continue; }
				c.wait = y;
				c.waitFrame = frame;
				c.waitTime = Time.time;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is Coroutine child) return child.done;
			if (frame <= c.waitFrame) return false;
			if (w is WaitForSeconds s) return Time.time >= c.waitTime + s.seconds;
			if (w is YieldInstruction y) return !y.KeepWaiting;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (c.owner.gameObject.activeInHierarchy && Ready(c, endOfFrame)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
