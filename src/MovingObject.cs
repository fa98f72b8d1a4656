/*
 * After StartMovement, slides the object toward target at speed units per second and stops once it
 * is exactly there.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
	public Transform target;
	public float speed = 1f;
	protected bool moving;

	public void StartMovement()
	{
		moving = true;
	}

	void Update()
	{
		if (!moving || target == null)
			return;
		transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
		moving = transform.position != target.position;
	}
}
