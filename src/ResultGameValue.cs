/*
 * Holds one finished run's results across scene loads and turns them into saved statistics and
 * achievements. SetGameValue stores the values, then saveHistory updates the saved counters, then
 * checkAcv unlocks achievements, and finally the score is reported to Game Center. This order
 * matters because several achievement checks read totals that saveHistory has just written. The
 * getters let the result screen read the stored values. Every save goes through SaveManager, keyed
 * by entries of its history and achievement key arrays.
 */
using UnityEngine;

public class ResultGameValue : MonoBehaviour
{

    // ================= Define Value =================	
    // base
    private bool mNoDmg;
    private bool mStageClear;
    private bool mUpdateHighScore;
    private int mStageNo;
    private int mStyleId;
    private int mThisScore;
    private int mKillCount;
    private int mLiveTime;
    private int mGetCoin;

    // acv
    private Toast mToast;

    // ================= Define Method =================

    void Awake() {
        // Keeps this object alive through LoadLevel so the next scene can still read the run's
        // values.
        DontDestroyOnLoad(this);
    }

    // ------------- public method -------------
    public void SetGameValue(bool noDmg, bool stageClear, bool updateHighScore, int stageNo, int styleId, int thisScore, int killCount, int liveTime, int getCoin) {
        // set
        mNoDmg = noDmg;
        mStageClear = stageClear;
        mUpdateHighScore = updateHighScore;
        mStageNo = stageNo;
        mStyleId = styleId;
        mThisScore = thisScore;
        mKillCount = killCount;
        mLiveTime = liveTime;
        mGetCoin = getCoin;
        
        // save history
        saveHistory();

        // save acv
        checkAcv();
        
        // game center
        GameCenterManager.Instance.ReportScore(mThisScore);
    }

    // ------------- getter -------------
    public bool getNoDmg() {
        return mNoDmg;
    }

    public bool getStageClear() {
        return mStageClear;
    }

    public bool getUpdateHighScore() {
        return mUpdateHighScore;
    }

    public int getStageNo() {
        return mStageNo;
    }

    public int getStyleId() {
        return mStyleId;
    }

    public int getThisScore() {
        return mThisScore;
    }

    public int getKillCount() {
        return mKillCount;
    }

    public int getLiveTime() {
        return mLiveTime;
    }

    public int getGetCoin() {
        return mGetCoin;
    }


    // ------------- private method -------------
    // History
    private void saveHistory () {
		// Each counter is read, raised and capped at 999,999,999 before it is saved; because the
		// stored value never exceeds that cap, adding any run value up to 1,147,483,648 stays
		// within int range. Example: a stored total of 999,999,990 plus a live time of 20 gives
		// 1,000,000,010, which is saved as 999,999,999.
		int val;
		
		// play
		val = SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[mStyleId], 0) + 1;
        // The per-style play count uses the key at index mStyleId, so mStyleId must lie within the
        // key array.
        val = (val <= 999999999) ? val : 999999999;
        SaveManager.SetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[mStyleId], val);

        // total.livetime
        val = SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[5], 0) + mLiveTime;
        val = (val <= 999999999) ? val : 999999999;
        SaveManager.SetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[5], val);

		// max.livetime
		int preLiveTime = SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[6], 0);
		// A maximum is written only when this run beats the stored value; a tie leaves it
		// unchanged.
		if (preLiveTime < mLiveTime) {
			val = (mLiveTime <= 999999999) ? mLiveTime : 999999999;
            SaveManager.SetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[6], val);
		}
		
		// total.killcount
		val = SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[7], 0) + mKillCount;
		val = (val <= 999999999) ? val : 999999999;
        SaveManager.SetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[7], val);

		// max.killcount
		int preKillCount = SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[8], 0);
		if (preKillCount < mKillCount) {
			val = (mKillCount <= 999999999) ? mKillCount : 999999999;
            SaveManager.SetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[8], val);
		}
		
		// play stage
		string key = SaveManager.PREF_KEY_HISTORY_ITEMS[9];
		// Stages 2, 3 and 4 use keys 10 to 12; every other stage number, 1 included, falls back to
		// key 9.
		switch (mStageNo)
		{
		    case 2:
			    key = SaveManager.PREF_KEY_HISTORY_ITEMS[10];
		        break;
		    case 3:
			    key = SaveManager.PREF_KEY_HISTORY_ITEMS[11];
			    break;
		    case 4:
			    key = SaveManager.PREF_KEY_HISTORY_ITEMS[12];
			    break;
		    default:
			    break;
		}
		
		val = SaveManager.GetPrefInt(key, 0) + 1;
		val = (val <= 999999999) ? val : 999999999;
		SaveManager.SetPrefInt(key, val);
		
		// retry
		if (!mStageClear) {
			// A run that did not clear the stage also counts as a retry at key 13.
			val = SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[13], 0) + 1;
			val = (val <= 999999999) ? val : 999999999;
            SaveManager.SetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[13], val);
		}
    }

    // Achievement
    private void checkAcv () {	

        // TOAST flag
        bool isCheckAcv = false;

        // ====== play ======
		
		// clear.stage1
		if (mStageClear && mStageNo != 4) {
			// Every check below follows one pattern: a flag that is already true is left alone;
			// otherwise it is set when its condition holds, and isCheckAcv records that something
			// new unlocked. Clear flags sit at 3 plus the stage number, so stage 1 maps to index 4
			// and stage 3 to index 6; stage 4 is skipped here.
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[3 + mStageNo], false);
			if (!isCheck) {
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[3 + mStageNo], true);
                isCheckAcv = true;
            }
		}
		
		// noDmg.stage1
		if (mStageClear && mStageNo != 4 && mNoDmg) {
			// No-damage clears use 6 plus the stage number, so stage 2 maps to index 8; stage 4 is
			// excluded, as with the clear flag.
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[6 + mStageNo], false);
			if (!isCheck) {
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[6 + mStageNo], true);
                isCheckAcv = true;
            }
		}
		
		// livetime.300
		if (mStageNo == 4) {
			// Stage 4 instead unlocks index 10 once a single run's live time reaches 300, whether
			// or not the stage was cleared.
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[10], false);
			if (!isCheck && 300 <= mLiveTime)
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[10], true);
                isCheckAcv = true;
            }
		}

        // ====== History ======
		
		// historyLiveTime.1000
		{
			// These four checks read the total live time that saveHistory has just updated, so a
			// run that lifts the total from 990 to 1,010 unlocks index 11 in this same call.
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[11], false);
			if (!isCheck && 1000 <= SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[5], 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[11], true);
                isCheckAcv = true;
            }
		}
		
		// historyLiveTime.5000
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[12], false);
			if (!isCheck && 5000 <= SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[5], 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[12], true);
                isCheckAcv = true;
            }
		}
		
		// historyLiveTime.10000
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[13], false);
			if (!isCheck && 10000 <= SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[5], 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[13], true);
                isCheckAcv = true;
            }
		}
		
		// historyLiveTime.30000
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[14], false);
			if (!isCheck && 30000 <= SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[5], 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[14], true);
                isCheckAcv = true;
            }
		}
		
		// historyKillCount.50
		{
			// The thresholds 50 to 300 at indices 15 to 18 use this run's kill count alone, not
			// the saved total; 150 kills in one run unlocks indices 15 and 16.
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[15], false);
			if (!isCheck && 50 <= mKillCount)
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[15], true);
                isCheckAcv = true;
            }
		}
		
		// historyKillCount.100
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[16], false);
			if (!isCheck && 100 <= mKillCount)
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[16], true);
                isCheckAcv = true;
            }
		}
		
		// historyKillCount.200
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[17], false);
			if (!isCheck && 200 <= mKillCount)
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[17], true);
                isCheckAcv = true;
            }
		}
		
		// historyKillCount.300
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[18], false);
			if (!isCheck && 300 <= mKillCount)
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[18], true);
                isCheckAcv = true;
            }
		}
		
		// historyTotalKillCount.100
		{
			// The total kill thresholds 100 to 1500 read the saved total at history index 7.
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[19], false);
			if (!isCheck && 100 <= SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[7], 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[19], true);
                isCheckAcv = true;
            }
		}
		
		// historyTotalKillCount.500
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[20], false);
			if (!isCheck && 500 <= SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[7], 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[20], true);
                isCheckAcv = true;
            }
		}
		
		// historyTotalKillCount.1000
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[21], false);
			if (!isCheck && 1000 <= SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[7], 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[21], true);
                isCheckAcv = true;
            }
		}
		
		// historyTotalKillCount.1500
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[22], false);
			if (!isCheck && 1500 <= SaveManager.GetPrefInt(SaveManager.PREF_KEY_HISTORY_ITEMS[7], 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[22], true);
                isCheckAcv = true;
            }
		}
		
		// historyCoin.50
		{
			// The coin thresholds read the stored pref_key_coin value, not this run's coins.
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[23], false);
			if (!isCheck && 50 <= SaveManager.GetPrefInt("pref_key_coin", 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[23], true);
                isCheckAcv = true;
            }
		}
		
		// historyCoin.100
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[24], false);
			if (!isCheck && 100 <= SaveManager.GetPrefInt("pref_key_coin", 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[24], true);
                isCheckAcv = true;
            }
		}
		
		// historyCoin.300
		{
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[25], false);
			if (!isCheck && 300 <= SaveManager.GetPrefInt("pref_key_coin", 0))
			{
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[25], true);
                isCheckAcv = true;
            }
		}
		
		// NeverKill
		if (mStageClear && mKillCount <= 0) {
			// NeverKill needs a clear with zero kills; PacifistMode below also needs no damage, so
			// a single run can unlock both in one call.
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[26], false);
			if (!isCheck) {
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[26], true);
                isCheckAcv = true;
            }
		}
		
		// PacifistMode
		if (mNoDmg && mStageClear && mKillCount <= 0) {
			bool isCheck = SaveManager.GetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[27], false);
			if (!isCheck) {
                SaveManager.SetPrefBool(SaveManager.PREF_KEY_ACV_ITEMS[27], true);
                isCheckAcv = true;
            }
		}

        // if checked new acv
        if (isCheckAcv) {

            // load Tost
            if (mToast == null) {
                // The toast is found on first need and kept for later calls; only one toast and
                // one jingle play, however many achievements unlocked in this call.
                mToast = GameObject.FindWithTag("Toast").GetComponent<Toast>();
            }
            // show toast
            mToast.ShowToast("TOAST_MSG_ACV");

            // SE
            SoundManager.Instance.playSE("se_jingle");

        }
	}

}
