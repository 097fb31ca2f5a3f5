/*
 * Runs the opening countdown and the in-game clock. Start reads the selected stage's limit: 0
 * means counting up, otherwise the timer counts down. While the game state is PLAYING it ticks
 * once per second, with a sound and pulse at 3, 2 and 1, and gameEnd at 0. The opening is
 * hideLoadPanelAndStartCount, then the tween callbacks FinishedCountReady and FinishedCountStart;
 * the last one calls play.
 */
using UnityEngine;

public class TimerController : MonoBehaviour
{
	private GameObject pnlOpen;
	private GameObject spriteOpen;
	private GameObject lblLoad;
	private GameObject objLoadItems;
	private GameObject lblCountReady;
	private GameObject lblCountStart;

	private UILabel mLblTimer;
	private GameController mGameController;
	
	private int mLimitTime;
	private int mTimer;
	/// <summary>
	/// Seconds left until the next one-second tick; it is counted down with Time.deltaTime.
	/// </summary>
	private float mCnt;
	
	private TweenScale[] mTweenCnt;
	
	void Awake ()
	{
		pnlOpen = GameObject.Find ("Panel Open");
		spriteOpen = GameObject.Find ("Sprite (blackout)");
		lblLoad = GameObject.Find ("Label Load");
		objLoadItems = GameObject.Find ("LoadItems");
		lblCountReady = GameObject.Find ("Label CountReady");
		lblCountStart = GameObject.Find ("Label CountStart");
		
		mLblTimer = GameObject.Find ("Label Timer").GetComponent<UILabel> ();
		mGameController = GameObject.FindWithTag ("GameController").GetComponent<GameController> ();
		mTweenCnt = mLblTimer.GetComponents<TweenScale> ();
	}
	
	void Start ()
	{
		// TIME_LIMIT is indexed by stage number, so it needs an entry at every stage number in
		// use.
		mLimitTime = Const.TIME_LIMIT [GameObject.FindWithTag ("StageController").GetComponent<StageController> ().getStageNo ()];
		mTimer = mLimitTime;
		updateTimer ();
		mCnt = 1f;
	}
	
	void Update ()
	{
		if (mGameController.getGameState () != GameController.GAME_STATE.PLAYING) {
			return;		
		}
		
		if (mLimitTime == 0) {
			// Counting up stops at 999999999.
			if (mTimer >= 999999999) {
				return;	
			}
			
			mCnt -= Time.deltaTime;
			if (mCnt <= 0) {
				mTimer++;
				updateTimer ();
				mCnt = 1f;
			}
		} else {
			if (mTimer <= 0) {
				return;	
			}
			
			mCnt -= Time.deltaTime;
			
			if (mCnt <= 0) {
				mTimer--;
				updateTimer ();
				// Reset to a full second, so the part of the frame that ran past the tick is
				// dropped.
				mCnt = 1f;
				
				// For example, with a 60 s limit, the ticks to 3, 2 and 1 play se_count1 with the
				// pulse. Reaching 0 plays se_count2 and ends the game, and the guard above stops
				// any further ticks.
				if (mTimer <= 3 && mTimer != 0) {
					SoundManager.Instance.playSE ("se_count1");
					
					// start TweenAnimation
					mTweenCnt [0].Reset ();
					mTweenCnt [1].Reset ();
					mTweenCnt [0].Play (true);
					mTweenCnt [1].Play (true);
				}
				
				if (mTimer <= 0) {
					SoundManager.Instance.playSE ("se_count2");
					
					// start TweenAnimation
					mTweenCnt [0].Reset ();
					mTweenCnt [1].Reset ();
					mTweenCnt [0].Play (true);
					mTweenCnt [1].Play (true);
					
					mGameController.gameEnd ();
				}
			}
		}
	}
	
	private void updateTimer ()
	{
		mLblTimer.text = "Time : " + mTimer;
	}
	
	public int getLiveTime ()
	{
		// Elapsed time: the count-up value, or the limit minus the time left; for example, a 60 s
		// limit with 45 s left gives 15.
		if (mLimitTime == 0) {
			return mTimer;
		}
		
		return mLimitTime - mTimer;
	}
	
	public void hideLoadPanelAndStartCount ()
	{
		//load解除
		spriteOpen.GetComponent<TweenScale> ().Play (true);
		lblLoad.SetActive (false);
		objLoadItems.SetActive (false);
		lblCountReady.GetComponent<TweenPosition> ().Play (true);
		lblCountReady.GetComponent<TweenAlpha> ().Play (true);
		
		// Plays the count sound 1.75 s after the Ready animation starts, not at its start.
		Invoke ("readySE", 1.75f);
	}
	
	void readySE () 
	{
		SoundManager.Instance.playSE ("se_count1");
	}
	
	// Call from TweenListener
	// 3 2 1　Ready　が終わった時の挙動
	// Goをか表示　ここからゲームスタート
	public void FinishedCountReady ()
	{
		// Removes the loading cover before the start label animates.
		NGUITools.SetActive (pnlOpen, false);
		NGUITools.SetActive (lblCountReady, false);
		
		lblCountStart.GetComponent<TweenPosition> ().Play (true);
		lblCountStart.GetComponent<TweenAlpha> ().Play (true);
		
		SoundManager.Instance.playSE ("se_count2");
	}
	
	// Call from TweenListener
	public void FinishedCountStart ()
	{
		// Hides the start label before play begins.
		NGUITools.SetActive (lblCountStart, false);
		
		// play Start!!!
		mGameController.play ();
	}
}
