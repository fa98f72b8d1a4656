/*
 * Scrolls two cloud images by moving their UV rectangles along a direction that slowly rotates. At
 * start it fades them in over fadeInTime seconds of real time, and on request it tints them red or
 * flashes a white overlay. Awake records the inspector colours and randomises the offsets and the
 * phase, Start turns on Update and runs the fade, and Update moves the offsets every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CloudUI : MonoBehaviour 
{
	public float fadeInTime = 3;

	public RawImage cloud1;
	public RawImage cloud2;

	public RawImage FlatColor;
	
	private Color color1;
	private Color color2;

	public float xStartSpeedTex1 = 0.003985f;
	public float yStartSpeedTex1 = 0.003589f;
	
	public float xStartSpeedTex2 = 0.007340f;
	public float yStartSpeedTex2 = 0.007589f;
	
	public float xSpeedMul = 0;
	public float ySpeedMul = 0;

	public float timeScale = 0.00038f;
	private float time = 0;
	private float colorTime = 0;

	private Color frame1W = new Color(1, 1, 1, 0.5f);
	private Color frame2W = new Color(1, 1, 1, 0.33f);
	private Color frame3W = new Color(1, 1, 1, 0.0f);
	
	private float baseXSpeed1;
	private float baseYSpeed1;
	
	private float baseXSpeed2;
	private float baseYSpeed2;

	public Vector2 textureOffset1 = Vector2.zero;
	public Vector2 textureOffset2 = Vector2.zero;
	
	private float screenWidth;
	private float screenHeight;
	
	private Rect uvRect1 = new Rect(0, 0, 1, 1);
	private Rect uvRect2 = new Rect(0, 0, 1, 1);

	private bool updateCall = false;
	
	void Awake() 
	{
		// These are the target colours that the fade-in and FlashR return to, so they must be read
		// before Start sets alpha to zero.
		color1 = cloud1.color;
		color2 = cloud2.color;
		cloud1.color = cloud1.color;
		
		textureOffset1 = new Vector2(RandomValue(), RandomValue());
		textureOffset2 = new Vector2(RandomValue(), RandomValue());
		
		// Random.value lies in [0,1], so the angle starts in [-2π, 2π] and each instance drifts in
		// a different starting direction.
		time = (Random.value - 0.5f) * 3.14159265f * 4.0f;
	}

	private float RandomValue()
	{
		// Maps Random.value into [-1, 1].
		return Random.value * 2 - 1;
	}

	// Use this for initialization
	IEnumerator Start () 
	{
		baseXSpeed1 = xStartSpeedTex1;
		baseYSpeed1 = yStartSpeedTex1;
		
		baseXSpeed2 = xStartSpeedTex2;
		baseYSpeed2 = yStartSpeedTex2;

		// Update does nothing until this flag is set, so Start's speed setup always runs first.
		updateCall = true;

		// Places the UV rectangles before the first faded frame is drawn.
		Update();

		float startTime = Time.realtimeSinceStartup;
		Color fadeInColor1 = new Color(color1.r, color1.g, color1.b, 0);
		Color fadeInColor2 = new Color(color2.r, color2.g, color2.b, 0);
		float elapsed = 0;
		// Real time is used, so the fade still runs when Time.timeScale is zero; with fadeInTime
		// 3, a frame at 1.5 s gets half the recorded alpha.
		while((elapsed = Time.realtimeSinceStartup - startTime) <= fadeInTime)
		{
			float t = elapsed/fadeInTime;
			fadeInColor1.a = Mathf.Lerp(0, color1.a, t);
			fadeInColor2.a = Mathf.Lerp(0, color2.a, t);
			
			cloud1.color = fadeInColor1;
			cloud2.color = fadeInColor2;
			
			yield return null;
		}

		// The loop can exit just short of t = 1, so the exact colours are set afterwards.
		cloud1.color = color1;
		cloud2.color = color2;
	}

	public void FlashRed()
	{
		StartCoroutine(FlashR());
	}

	public void FlashWhite()
	{
		StartCoroutine(FlashW());
	}

	IEnumerator FlashW()
	{
		// Three frames with overlay alpha 0.5, then 0.33, then 0, so it ends fully transparent.
		FlatColor.color = frame1W;
		yield return null;
		FlatColor.color = frame2W;
		yield return null;
		FlatColor.color = frame3W;
	}

	IEnumerator FlashR(float duration = 0.1f)
	{
		// Green and blue are zeroed straight after, so only the red and alpha of color1 carry
		// over.
		Color col = new Color(color1.r, color1.r, color1.b, color1.a);
		col.b = 0f;
		col.g = 0f;
		cloud1.color = col;
		cloud2.color = col;

		float startTime = Time.realtimeSinceStartup;
		float elapsed = 0;
		while((elapsed = Time.realtimeSinceStartup - startTime) < duration)
		{
			float t = elapsed/duration;
			col.b = col.g = Mathf.Lerp(0f , 1f, t);
			cloud1.color = cloud2.color = col;
			
			yield return null;
		}

		cloud2.color = cloud1.color = color1;
		yield return null;
	}

	void Update () 
	{
		if (!updateCall)
			return;
		
		// Each layer moves by its own speed times the direction component, and the second layer
		// moves about twice as fast, which gives a parallax look.
		textureOffset1.x += xSpeedMul * xStartSpeedTex1 * Time.deltaTime;
		textureOffset1.y += ySpeedMul * yStartSpeedTex1 * Time.deltaTime;
		
		textureOffset2.x += xSpeedMul * xStartSpeedTex2 * Time.deltaTime;
		textureOffset2.y += ySpeedMul * yStartSpeedTex2 * Time.deltaTime;

		// At 0.00038 radians per second, a full turn of the drift direction takes about 2π/0.00038
		// ≈ 16,500 seconds.
		time += Time.deltaTime * timeScale;
		xSpeedMul = Mathf.Cos(time);
		ySpeedMul = Mathf.Sin(time);
		
		// The remainder keeps the sign, so 1.25 becomes 0.25 and -1.25 becomes -0.25, which keeps
		// offsets within (-1, 1).
		textureOffset1.x = textureOffset1.x % 1f;
		textureOffset1.y = textureOffset1.y % 1f;
		
		textureOffset2.x = textureOffset2.x % 1f;
		textureOffset2.y = textureOffset2.y % 1f;

		uvRect1.position = textureOffset1;
		uvRect2.position = textureOffset2;
		
		cloud1.uvRect = uvRect1;
		cloud2.uvRect = uvRect2;


	}
}
