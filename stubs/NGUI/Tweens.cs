// Stand-in for the NGUI kit: tweens that run in real time and, when done, send callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	bool mForward = true;
	float mLast;

	// 有効になった時から再生（Time.timeScale に関係なく）
	void OnEnable ()
	{
		mLast = Time.realtimeSinceStartup;
	}

	void Update ()
	{
		float now = Time.realtimeSinceStartup;
		// This stub always runs linearly and in real time, whereas NGUI's tweener eases according
		// to its method setting and can follow scaled time.
		float step = duration > 0f ? (now - mLast) / duration : 1f;
		mLast = now;
		mFactor += mForward ? step : -step;
		bool done = mForward ? mFactor >= 1f : mFactor <= 0f;
		mFactor = Mathf.Clamp01 (mFactor);
		Sample (mFactor);
		if (done) {
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty (callWhenFinished)) {
				eventReceiver.SendMessage (callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void Play (bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	// 再生方向の始めに戻す
	public void Reset ()
	{
		mFactor = mForward ? 0f : 1f;
		Sample (mFactor);
	}

	protected virtual void Sample (float factor)
	{
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float factor)
	{
		transform.localPosition = Vector3.Lerp (from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float factor)
	{
		transform.localRotation = Quaternion.Euler (Vector3.Lerp (from, to, factor));
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample (float factor)
	{
		transform.localScale = Vector3.Lerp (from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample (float factor)
	{
		UIWidget widget = GetComponent<UIWidget> ();
		if (widget != null) {
			widget.color.a = from + (to - from) * factor;
		}
	}
}

/// <summary>
/// Empty in this stub, so it changes nothing; NGUI's TweenColor blends a widget's colour.
/// </summary>
public class TweenColor : UITweener
{
}
