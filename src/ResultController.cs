/*
 * Runs the result screen. Start fills the labels from the ResultGameValue object kept from the
 * game and sets up the player model. OnFinishedOpen plays the label tweens with sounds, and after
 * 2.5 s it either runs the high score effects or enables the buttons directly. Retry and return
 * both start the same blackout, and OnfinishedBlackOut loads the game again or the main menu
 * depending on which flag is set.
 */
using UnityEngine;
using System.Collections;

public class ResultController : MonoBehaviour
{

    // ================= Define Value =================	
    // label
    public UILabel mLblStageName;
    public UILabel mLblKillCount;
    public UILabel mLblLiveTime;
    public UILabel mLblGetCoin;
    public UILabel mLblThisScore;

    // animation
    public TweenPosition[] mAnimLbls;
    public TweenColor mAnimColor;

    // high score panel
    public PnlHighScore mPnlHighScore;

    // blackout
    public GameObject mObjBlackOut;

    // nowscore
    public GameObject mObjNowScore;

    // mask
    public GameObject mObjMask;

    // btns
    public GameObject[] mBtns;

    // game center
    public GameObject mGameCenterBtn;

    // twitter
    public SnsTwitterController mTwitterCtrl;

    // player
    public ResultPlayer mResultPlayer;

    // value
    private ResultGameValue mResultGameValue;
    /// <summary>
    /// Both flags lock the buttons; whichever is set first decides the scene loaded after the
    /// blackout.
    /// </summary>
    private bool mIsRetry;
    private bool mIsReturn;


    // ================= Define Method =================	
    void Awake()
    {
        // object
        mResultGameValue = GameObject.FindWithTag("ResultGameValue").GetComponent<ResultGameValue>();
    }

	void Start () {
        // set message
        mLblStageName.text = Const.STAGE_NAME[mResultGameValue.getStageNo()] + " Stage";
        mLblKillCount.text = mResultGameValue.getKillCount().ToString();
        mLblLiveTime.text = mResultGameValue.getLiveTime().ToString();
        mLblGetCoin.text = mResultGameValue.getGetCoin().ToString();
        mLblThisScore.text = mResultGameValue.getThisScore().ToString();

        // set player
        int styleId = mResultGameValue.getStyleId();        
        mResultPlayer.setStyle(styleId);
        // Slow celebration speed; StartHighScoreEffects raises it to 2.0 when a new high score is
        // shown.
        mResultPlayer.setAnimSpeed(0.5f);

        // play BGM
        SoundManager.Instance.playBGM(SoundManager.BGM_INDEX.MENU);
	}

    void Update() {
        // mBtns[0] becomes active only once setActiveBtn runs, so Escape does nothing during the
        // opening animations or while the mask is up.
        if (Input.GetKeyUp(KeyCode.Escape) && !mObjMask.activeInHierarchy && mBtns[0].activeInHierarchy) {
            OnReturnBtnClicked();
        }
    }

    // ------------- other -------------
    private void OnFinishedOpen() {
        foreach (TweenPosition tp in mAnimLbls) {
            tp.Play(true);
        }

        // The last of these sounds, at 2.0 s, comes before the 2.5 s wait that each coroutine
        // below starts with.
        Invoke("startLblAnimSE", 0.5f);
        Invoke("startLblAnimSE", 1.0f);
        Invoke("startLblAnimSE", 1.5f);
        Invoke("startLblAnimSE", 2.0f);

        // start effects
        if (mResultGameValue.getUpdateHighScore()) {
            StartCoroutine(StartHighScoreEffects());
        } else {
            StartCoroutine(StartActiveBtn());
        }
    }

    private void startLblAnimSE() {
        SoundManager.Instance.playSE("se_menu");
    }

    private IEnumerator StartActiveBtn() {
        yield return new WaitForSeconds(2.5f);

        setActiveBtn();
    }

    private IEnumerator StartHighScoreEffects() {
        yield return new WaitForSeconds(2.5f);

        // HighScore Effects
        mPnlHighScore.startEffects();

        // NowScore Effects
        mAnimColor.Play(true);
        mResultPlayer.setAnimSpeed(2.0f);

        // On the high score path the buttons appear 4.5 s after OnFinishedOpen: 2.5 s, then the
        // effects, then 2 s more, then the current score object is hidden.
        yield return new WaitForSeconds(2.0f);

        mObjNowScore.SetActive(false);

        setActiveBtn();
    }

    private void setActiveBtn() {
        foreach (GameObject btn in mBtns) {
            btn.SetActive(true);
        }
        mTwitterCtrl.setActiveBtn();

        // only iOS
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // The Game Center button is enabled only on iPhone players, while the other buttons
            // and the Twitter button are enabled on every platform.
            mGameCenterBtn.SetActive(true);
        }
    }

    // ------------- OnClickBtn -------------
    // retry
    private void OnRetryBtnClicked() {
        // flag
        if (mIsRetry || mIsReturn) {
            return;
        }
        // With this flag set, the end of the blackout loads GameBase and keeps the RootController
        // object.
        mIsRetry = true;

        // se
        SoundManager.Instance.playSE("se_decide");

        // start blackout
        mObjBlackOut.SetActive(true);
    }

    // return mainmenu
    private void OnReturnBtnClicked() {
        // flag
        if (mIsRetry || mIsReturn) {
            return;
        }
        // With this flag set, the end of the blackout destroys the RootController-tagged object
        // and loads MainMenu.
        mIsReturn = true;

        // se
        SoundManager.Instance.playSE("se_dmg");

        // start blackout
        mObjBlackOut.SetActive(true);
    }

    // after blackout
    void OnfinishedBlackOut() {

        // retry
        if (mIsRetry) {

            // load game
            Application.LoadLevel("GameBase");

        }
        // return main menu
        else {

            // Destroy RootController
            Destroy(GameObject.FindWithTag("RootController"));

            // load main menu
            Application.LoadLevel("MainMenu");

        }
    }

    // ----- for unity button event from unity script -----
    private void OnGameCenterBtnClicked() {
        GameCenterManager.Instance.ShowLeaderBoard();
    }

}
