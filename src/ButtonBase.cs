/*
 * Tracks whether the attached widget is held down and reports it through getIsPressed. While it is
 * held, Update moves the next-tick time forward every 0.25 seconds of real time.
 */
using UnityEngine;

public class ButtonBase : MonoBehaviour
{
	private float mNextClick = 0f;
	private float mInterval = 0.25f;
	private bool mIsPressed;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if (mIsPressed) {
			// 一定間隔ごとに、玉を発射する
			if (Time.realtimeSinceStartup >= mNextClick) {
				mNextClick = Time.realtimeSinceStartup + mInterval;
			}
		}
	}
	
	void OnPress (bool isPressed)
	{
		// 押しっぱなし状態かどうか
		mIsPressed = isPressed;
		
		// 一定間隔なってるかどうか
		mNextClick = Time.realtimeSinceStartup + mInterval;
	}
	
	public bool getIsPressed ()
	{
		return mIsPressed;
	}
}
