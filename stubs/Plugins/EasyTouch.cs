// Stand-in for the EasyTouch plug-in (HedgehogTeam.EasyTouch): turns the input device's touches into
// simple tap, double tap, two-finger touch and pinch gestures.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		public Vector2 position;
		public float deltaPinch;
		public float deltaTime;
	}

	public class EasyTouch : MonoBehaviour
	{
		public delegate void SimpleTapHandler(Gesture gesture);
		public delegate void DoubleTapHandler(Gesture gesture);
		public delegate void TouchDown2FingersHandler(Gesture gesture);
		public delegate void PinchInHandler(Gesture gesture);
		public delegate void PinchOutHandler(Gesture gesture);

		public static event SimpleTapHandler On_SimpleTap;
		public static event DoubleTapHandler On_DoubleTap;
		public static event TouchDown2FingersHandler On_TouchDown2Fingers;
		public static event PinchInHandler On_PinchIn;
		public static event PinchOutHandler On_PinchOut;

		public static EasyTouch instance;

		public bool enable = true;
		public float maxTapTime = 0.5f;
		public float doubleTapTime = 0.25f;
		public float tapTolerance = 20f;

		bool down;
		int maxFingers;
		float downTime, lastTapTime = float.MinValue, lastPinch = -1f;
		Vector2 downPos, lastPos;

		void Awake()
		{
			instance = this;
		}

		public static void SetEnabled(bool enable)
		{
			if (instance != null)
				instance.enable = enable;
		}

		public static int GetTouchCount()
		{
			return Input.touchCount;
		}

		void Update()
		{
			if (!enable)
			{
				down = false;
				return;
			}
			// This stub reads only Input touches, so a mouse gives no gestures, unlike EasyTouch,
			// which can simulate touches with the mouse.
			int n = Input.touchCount;
			bool isDown = n > 0 && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled;
			if (n > 0)
				lastPos = Input.GetTouch(0).position;

			if (isDown && !down)
			{
				downTime = Time.time;
				downPos = lastPos;
				maxFingers = 0;
			}
			if (isDown && n > maxFingers)
				maxFingers = n;
			if (!isDown && down && maxFingers == 1 && Time.time - downTime < maxTapTime && Vector2.Distance(lastPos, downPos) < tapTolerance)
			{
				Gesture g = new Gesture { position = lastPos, deltaTime = Time.deltaTime };
				if (Time.time - lastTapTime < doubleTapTime)
				{
					lastTapTime = float.MinValue;
					if (On_DoubleTap != null)
						On_DoubleTap(g);
				}
				else
				{
					lastTapTime = Time.time;
					if (On_SimpleTap != null)
						On_SimpleTap(g);
				}
			}
			down = isDown;

			if (n != 2)
			{
				lastPinch = -1f;
				return;
			}
			Vector2 p1 = Input.GetTouch(0).position, p2 = Input.GetTouch(1).position;
			Gesture g2 = new Gesture { position = (p1 + p2) * 0.5f, deltaTime = Time.deltaTime };
			if (On_TouchDown2Fingers != null)
				On_TouchDown2Fingers(g2);
			float pinch = Vector2.Distance(p1, p2);
			if (lastPinch >= 0f && pinch != lastPinch && g2.deltaTime > 0f)
			{
				g2.deltaPinch = Mathf.Abs(pinch - lastPinch);
				if (pinch < lastPinch && On_PinchIn != null)
					On_PinchIn(g2);
				else if (pinch > lastPinch && On_PinchOut != null)
					On_PinchOut(g2);
			}
			lastPinch = pinch;
		}
	}
}
