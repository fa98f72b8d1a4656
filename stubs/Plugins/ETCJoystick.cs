// Stand-in for the EasyTouch Controls on-screen joystick (ETCJoystick, ETCAxis): its axes follow a touch
// dragged from where it went down, while activated.
using UnityEngine;

public class ETCAxis
{
	public float axisValue;
}

public class ETCJoystick : MonoBehaviour
{
	public ETCAxis axisX = new ETCAxis();
	public ETCAxis axisY = new ETCAxis();
	public bool activated = true;
	public bool visible = true;
	public float radius = 150f;

	int finger = -1;
	Vector2 origin;

	void Update()
	{
		Touch t = Input.touchCount > 0 ? Input.GetTouch(0) : new Touch();
		if (!activated || Input.touchCount == 0 || t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		{
			finger = -1;
			axisX.axisValue = axisY.axisValue = 0f;
			return;
		}
		if (t.fingerId != finger)
		{
			finger = t.fingerId;
			origin = t.position;
		}
		axisX.axisValue = Mathf.Clamp((t.position.x - origin.x) / radius, -1f, 1f);
		axisY.axisValue = Mathf.Clamp((t.position.y - origin.y) / radius, -1f, 1f);
	}
}
