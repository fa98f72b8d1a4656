/*
 * Shows a sword swipe by moving a free trail across the on-screen swipe, at depth from the camera,
 * for duration seconds, then hiding the trail again.
 */
using UnityEngine;
using System.Collections;

public class SwordSwipePool : MonoBehaviour
{
	public TrailRenderer[] trails;
	public float duration = 0.15f;
	public float depth = 1f;

	public void DoSwipe(float x, float y, Vector2 swipe)
	{
		foreach (TrailRenderer t in trails)
		{
			// An inactive trail is free; when every trail is active, the swipe is dropped.
			if (!t.gameObject.activeSelf)
			{
				StartCoroutine(Swipe(t, x, y, swipe));
				return;
			}
		}
	}

	IEnumerator Swipe(TrailRenderer t, float x, float y, Vector2 swipe)
	{
		Camera cam = GameController.current.cam;
		Vector3 from = cam.ScreenToWorldPoint(new Vector3(x, y, depth));
		Vector3 to = cam.ScreenToWorldPoint(new Vector3(x + swipe.x, y + swipe.y, depth));
		t.transform.position = from;
		t.gameObject.SetActive(true);
		for (float time = 0; time < duration; time += Time.deltaTime)
		{
			t.transform.position = Vector3.Lerp(from, to, time / duration);
			yield return null;
		}
		t.transform.position = to;
		t.gameObject.SetActive(false);
	}
}
