/*
 * Plays queued coroutines one after the other. StopSequence (and Clear) stop the running one and
 * drop the rest. A sequencer created with destroyWhenDone removes itself once its queue is empty.
 */
using System.Collections;
using UnityEngine;

public class CoroutineSequencer : MonoBehaviour
{
	CoroutineSequence sequence = new CoroutineSequence();
	IEnumerator runner, current;
	bool destroyWhenDone;

	public bool isPlaying { get { return runner != null; } }

	public static CoroutineSequencer CreateSequencer(GameObject host, bool destroyWhenDone)
	{
		CoroutineSequencer sequencer = host.AddComponent<CoroutineSequencer>();
		sequencer.destroyWhenDone = destroyWhenDone;
		return sequencer;
	}

	public void AddPlay(IEnumerator routine)
	{
		sequence.ienumerators.Add(routine);
		if (runner == null) StartCoroutine(runner = Run());
	}

	IEnumerator Run()
	{
		while (sequence.ienumerators.Count > 0)
		{
			current = sequence.ienumerators[0];
			sequence.ienumerators.RemoveAt(0);
			yield return StartCoroutine(current);
		}
		current = runner = null;
		if (destroyWhenDone) Destroy(this);
	}

	public void StopSequence()
	{
		sequence.ienumerators.Clear();
		if (runner != null) StopCoroutine(runner);
		if (current != null) StopCoroutine(current);
		current = runner = null;
	}

	public void Clear()
	{
		StopSequence();
	}
}
