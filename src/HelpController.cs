/*
 * Slides a help panel in and out, guarded by mIsMoving during each tween. When the panel is shown
 * as first-time help with a main menu set, OK saves the seen flag and starts the menu's blackout
 * instead of sliding out.
 */
using UnityEngine;

public class HelpController : MonoBehaviour
{
	public TweenPosition mTweenHelp;	// ヘルプのトゥイーンポジション
	public MainMenu mMainMenu;			// 初期画面の場合だけメインメニューを参照
	public GameObject mObjMask;			// 攻撃対策

	private bool mIsMoving;
	private bool mIsHide;				// 非表示
	private bool mIsFirst;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	// Helpを表示状態から動かす。動かしたときに最初か、どうかをチェック
	public void showHelp(bool isFirst)
	{
		gameObject.SetActive(true);
		if(mIsMoving) return;		// 移動中
		mIsMoving = true;
		mIsFirst = isFirst;
		mTweenHelp.Play(true);
	}
	
	// UI
	// ok
	private void OnHelpOkBtnClicked()
	{
		if(mIsMoving) return;		// 移動中
		mIsMoving = true;
		SoundManager.Instance.playSE("se_decide");
		// In this branch mIsMoving stays true and no slide starts, so any further OK clicks are
		// ignored.
		if(mIsFirst && mMainMenu != null) {
			SaveManager.SetPrefBool("pref_help", true);
			mMainMenu.startBlackOut();
		} else {
			mObjMask.SetActive(false);
			mIsHide = true;
			mTweenHelp.Play(false);
		}
	}
	
	// Anim イベント process
	private void FinishedMoving()
	{
		mIsMoving = false;
		if(mIsHide) {
			mIsHide= false;
			gameObject.SetActive(false);
		} else {
			// The mask turns on only after the slide-in ends, and OK turns it off before the
			// slide-out.
			mObjMask.SetActive(true);
		}
	}
}
