/*
 * Fires the player's bullet on every press event, both down and up. While the button stays held,
 * it fires again every 0.25 seconds of real time.
 */
using UnityEngine;

public class ButtonFire : MonoBehaviour
{
	public Player mPlayer;
	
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
				// The next shot time is reset from now, so one long frame delays later shots
				// instead of queuing a burst.
				mNextClick = Time.realtimeSinceStartup + mInterval;
				mPlayer.bulletFire ();
			}
		}
	}
	
	void OnPress (bool isPressed)
	{
		// 何かしらのキーが押されたら
		mPlayer.bulletFire ();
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
