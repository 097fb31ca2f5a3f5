/*
 * Chooses the stage on the stage-select screen and keeps progress. Start loads the last played
 * stage and the highest unlocked stage from prefs. The arrow buttons step through stages 1 to
 * mNextStageNo with wraparound, and updateStageNo shows the name, image and that stage's high
 * score. The object survives scene loads, so later scenes can read the stage number, map scene and
 * music, and save progress after play.
 */
using UnityEngine;

public class StageController : MonoBehaviour
{
	/// <summary>
	/// Playable stages run from MIN_STAR to MAX_STAR - 1, that is 1 to 4; the clamps in Start and
	/// saveNextStage use that upper bound.
	/// </summary>
	private const int MIN_STAR = 1;
	private const int MAX_STAR = 5;
	
	private int mStageNo;
	/// <summary>
	/// The highest unlocked stage; browsing never moves past it.
	/// </summary>
	private int mNextStageNo;
	
	private int mEnemyCnt;
	
	private UILabel mLblStageName;
	private UILabel mLblHighScore;
	
	private UISprite mSprStageImg;
	public Toast mToast;
	
	void Awake ()
	{
		DontDestroyOnLoad (this);
		
		mLblStageName = GameObject.Find ("Label StageName").GetComponent<UILabel> ();
		mLblHighScore = GameObject.Find ("Label HighScoreValue").GetComponent<UILabel> ();
		
		mSprStageImg = GameObject.Find ("Sprite StageImg").GetComponent<UISprite> ();
	}
	
	void Start ()
	{
		mStageNo = SaveManager.GetPrefInt ("pref_key_last_stage", MIN_STAR);
		if (mStageNo < MIN_STAR) {
			mStageNo = MIN_STAR;
		}
		if (mStageNo > MAX_STAR - 1) {
			mStageNo = MAX_STAR - 1;
		}
		
		mNextStageNo = SaveManager.GetPrefInt ("pref_key_next_stage", MIN_STAR);
		if (mNextStageNo < MIN_STAR) {
			mNextStageNo = MIN_STAR;
		}
		
		updateStageNo ();
	}
	
	void Update ()
	{
		
	}
	
	// Call from Button
	private void OnStageLeftBtnClicked ()
	{
		SoundManager.Instance.playSE ("se_btn");
		int oldNo = mStageNo;
		// At stage 1 this wraps to the highest unlocked stage; for example, with 3 unlocked, 1
		// goes to 3. With only stage 1 unlocked the number stays the same, so the toast is shown
		// instead.
		mStageNo = mStageNo <= MIN_STAR ? mNextStageNo : mStageNo - 1;
		
		if (oldNo != mStageNo) {
			updateStageNo ();
			return;
		}
		
		if (mToast != null) {
			mToast.ShowToast ("TOAST_MSG_NOT_STAGE");
		}
	}
	
	// Call from Button
	private void OnStageRightBtnClicked ()
	{
		SoundManager.Instance.playSE ("se_btn");
		int oldNo = mStageNo;
		// At or past the highest unlocked stage this wraps to 1; for example, with 3 unlocked, 2
		// goes to 3 and 3 goes to 1.
		mStageNo = mNextStageNo <= mStageNo ? MIN_STAR : mStageNo + 1;
			
		if (oldNo != mStageNo) {
			updateStageNo ();
			return;
		}
		
		if (mToast != null) {
			mToast.ShowToast ("TOAST_MSG_NOT_STAGE");
		}
	}
	
	private void updateStageNo ()
	{
		mLblStageName.text = Const.STAGE_NAME [mStageNo];
		// D3 pads the number to three digits, so stage 2 uses the sprite stage_002.
		mSprStageImg.spriteName = "stage_" + string.Format ("{0:D3}", mStageNo);
		
		string keyName;
		switch (mStageNo) {
		case 2:
			keyName = "pref_key_high_score_02";
			break;
		case 3:
			keyName = "pref_key_high_score_03";
			break;
		case 4:
			keyName = "pref_key_high_score_04";
			break;
		// Stage 1 and any other value share the first stage's high score key.
		default:
			keyName = "pref_key_high_score_01";
			break;
		}
		
		mLblHighScore.text = SaveManager.GetPrefInt (keyName, 0).ToString ();
	}
	
	public void saveLastStage ()
	{
		SaveManager.SetPrefInt ("pref_key_last_stage", mStageNo);
	}
	
	public void saveNextStage ()
	{
		// Unlocks the stage after the current one, capped at 4: clearing 2 gives 3, and clearing 4
		// stays 4. The return below keeps a replayed older stage from lowering progress or
		// repeating the toast.
		int nextVal = mStageNo < MAX_STAR - 1 ? mStageNo + 1 : MAX_STAR - 1;

		if (nextVal <= SaveManager.GetPrefInt ("pref_key_next_stage", 0)) {
			return;
		}
		
		SaveManager.SetPrefInt ("pref_key_next_stage", nextVal);
		mNextStageNo = nextVal;
		
		// The toast is looked up by tag at this point, since this object outlives scene loads.
		mToast = GameObject.FindWithTag ("Toast").GetComponent<Toast> ();
		if (mToast != null) {
			mToast.ShowToast ("TOAST_MSG_NEXT");
			SoundManager.Instance.playSE ("se_jingle");
		}
	}
	
	public string getMapSceneName ()
	{
		switch (mStageNo) {
		case 2:
			return "Map02";
		case 3:
			return "Map03";
		case 4:
			return "Map04";
		default:
			return "Map01";
		}
	}
	
	public int getStageNo ()
	{
		return mStageNo;
	}
	
	public void playStageBGM ()
	{
		switch (mStageNo) {
		case 2:
			SoundManager.Instance.playBGM (SoundManager.BGM_INDEX.DESERT);
			break;
		case 3:
			SoundManager.Instance.playBGM (SoundManager.BGM_INDEX.ICE);
			break;
		case 4:
			SoundManager.Instance.playBGM (SoundManager.BGM_INDEX.HALLOWEEN);
			break;
		default:
			SoundManager.Instance.playBGM (SoundManager.BGM_INDEX.COUNTRY);
			break;
		}
	}
}
