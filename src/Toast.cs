/*
 * Shows one localized toast at a time. ShowToast sets the key and plays the show tween,
 * ShowFinished starts the hide tween, and HideFinished clears the busy flag.
 */
using UnityEngine;

public class Toast : MonoBehaviour
{
	public UILocalize
		mLocalToast;
	public TweenPosition
		mPosShow;
	public TweenPosition
		mPosHide;
	private bool
		mIsShowing;

	//------------------------------------------------------------
	// PublicMethod
	//------------------------------------------------------------
	// トーストを表示
	public void ShowToast(string msgLocalKey) {
		// Requests that arrive before HideFinished runs are dropped, not queued.
		if (mIsShowing) {
			return;
		}

		mIsShowing = true;
		mLocalToast.key = msgLocalKey;
		mLocalToast.Localize ();
		mPosShow.Reset ();
		mPosShow.Play (true);
	}

	//------------------------------------------------------------
	// PrivateMethod
	//------------------------------------------------------------
	// 表示アニメ終了処理
	private void ShowFinished() {
		mPosHide.Reset ();
		mPosHide.Play (true);
	}

	// 非表示アニメ終了処理
	private void HideFinished() {
		mIsShowing = false;
	}
}
