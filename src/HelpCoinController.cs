/*
 * Pauses the game with Time.timeScale 0 and slides the coin help panel in. On OK it saves that the
 * help was seen, slides the panel out, and resumes once the tween's FinishedMoving event fires.
 * mIsMoving ignores input while a slide runs.
 */
using UnityEngine;

public class HelpCoinController : MonoBehaviour
{
	public TweenPosition mTweenHelp;
	public GameObject mObjMask;		// 攻撃対策

	
	private bool mIsMoving;
	private bool mIsHide;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	// show
	public void showHelpCoin()
	{
		Time.timeScale = 0;		// ポーズ
		gameObject.SetActive(true);
		// Pausing and activation still happen here even when a slide is already running.
		if(mIsMoving) return;		// 移動中
		mIsMoving = true;
		mTweenHelp.Play(true);
	}
	
	// UI
	// ok
	private void OnHelpOkBtnClicked()
	{
		if(mIsMoving) return;		// 移動中
		mIsMoving = true;
		SoundManager.Instance.playSE("se_decide");
		SaveManager.SetPrefBool("pref_help_coin", true);
		mObjMask.SetActive(false);
		mIsHide = true;
		mTweenHelp.Play(false);
	}
	
	// Anim イベント process
	private void FinishedMoving()
	{
		mIsMoving = false;
		if(mIsHide) {
			mIsHide= false;
			gameObject.SetActive(false);
			Time.timeScale = 1;		// ポーズ解除
		} else {
			mObjMask.SetActive(true);
		}
	}
}
