/*
 * Drives the main menu scene: it switches between five menu panels, moves the camera for the style
 * panel, and leaves the scene through a blackout to either the title or the game. Awake caches the
 * panel objects and their MenuUI components, Start hides every panel except the stage panel, and
 * each menu button hides the current panel and then shows the chosen one. mIsChangePanel blocks
 * further presses while a change or exit runs. mIsReturn is set only on the return path and
 * decides which scene finishedBlackOut loads.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    // ============ Define Valuables ============
    // for UI
	private GameObject mLblStyleName;
	/// <summary>
	/// Panel currently shown; invisibleNowPanel reads it to choose what to hide, so it must still
	/// hold the old panel when that method runs.
	/// </summary>
	private GameObject mNowPanel;
	private GameObject mUIStage;
	private GameObject mUIStyle;
	private GameObject mUIShop;
	private GameObject mUIAcv;
	private GameObject mUIOption;
	private GameObject mPanelOpen;
    /// <summary>
    /// Activating this object starts the blackout; Start turns it off first so the menu opens
    /// without it.
    /// </summary>
    public GameObject mPanelBlackOut;
	/// <summary>
	/// While this mask is active in the hierarchy, Update ignores the Escape key.
	/// </summary>
	public GameObject mMask;

    // for Camera
	private TweenPosition mCameraAnimPos;
	private TweenRotation mCameraAnimRot;

    // for each MenuUI
	private MenuUI mMenuStage;
	private MenuUI mMenuStyle;
	private MenuUI mMenuShop;
	private MenuUI mMenuAcv;
	private MenuUI mMenuOption;

    // extra
	private StageController mStageCtrl;
	private StyleController mStyleCtrl;
    public HelpController mHelpCtrl;

    // Panel
	private bool mIsChangePanel;
    /// <summary>
    /// True only after returnTitle; finishedBlackOut then destroys the root object and loads Title
    /// instead of GameBase.
    /// </summary>
    private bool mIsReturn;


    // ============ Define Method ============

    // ---------- Unity Method ----------
    void Awake () {
		// UI	
		mLblStyleName = GameObject.Find ("Label StyleName");
		mUIStage = GameObject.Find ("UI Stage");
		mUIStyle = GameObject.Find ("UI Style");
		mUIShop = GameObject.Find ("UI Shop");
		mUIAcv = GameObject.Find ("UI Acv");
		mUIOption = GameObject.Find ("UI Option");
		mPanelOpen = GameObject.Find ("Panel Open");

		// Camera
		mCameraAnimPos = GameObject.FindWithTag("MainCamera").GetComponent<TweenPosition>();
		mCameraAnimRot = GameObject.FindWithTag("MainCamera").GetComponent<TweenRotation>();

		// other
		mMenuStage = mUIStage.GetComponent<MenuUI>();
		mMenuStyle = mUIStyle.GetComponent<MenuUI>();
		mMenuShop = mUIShop.GetComponent<MenuUI>();
		mMenuAcv = mUIAcv.GetComponent<MenuUI>();
		mMenuOption = mUIOption.GetComponent<MenuUI>();
		mStageCtrl = GameObject.FindWithTag ("StageController").GetComponent<StageController>();
		mStyleCtrl = GameObject.FindWithTag ("StyleController").GetComponent<StyleController>();
	}

	void Start () {
		// panel
        mNowPanel = mUIStage;

		// UI
		NGUITools.SetActive (mPanelBlackOut, false);
		NGUITools.SetActive (mUIStyle, false);
		NGUITools.SetActive (mUIShop, false);
		NGUITools.SetActive (mUIAcv, false);
		NGUITools.SetActive (mUIOption, false);

        // blackout
        GameObject.Find("Sprite (blackout) Open").GetComponent<TweenScale>().Play(true);

        SoundManager.Instance.playBGM(SoundManager.BGM_INDEX.MENU);
	}

    void Update() {
        // Escape works like the return button unless the mask is up, and returnTitle's lock stops
        // it from repeating.
        if (Input.GetKeyUp(KeyCode.Escape) && !mMask.activeInHierarchy) {
            returnTitle();
        }
    }

    // ---------- other ----------
	private void finishedOpen (){
		NGUITools.SetActive (mPanelOpen, false);
	}

    // ------------- OnClickBtn -------------

    private void returnTitle() {
        // not change panel
        if (mIsChangePanel) {
            return;
        }

        // change flag
        mIsChangePanel = true;
        mIsReturn = true;

        // start blackout
        startBlackOut();

    }

    // ==== normal button ====
    private void OnReturnBtnClicked (){
		SoundManager.Instance.playSE("se_dmg");
        returnTitle();
	}

    private void OnStartBtnClicked() {
        // not change panel
        if (mIsChangePanel) {
            return;
        }

        // change flag
        mIsChangePanel = true;

        // se
        SoundManager.Instance.playSE("se_decide");

        // save stage(local)
        mStageCtrl.saveLastStage();
        mStyleCtrl.saveLastStyle();

        // start blackout
        if (SaveManager.GetPrefBool("pref_help", false)) {
            startBlackOut();
        }
        // show help UI
        else {
            mHelpCtrl.showHelp(true);
        }
    }

	public void startBlackOut (){
		mPanelBlackOut.SetActive (true);
	}

	/// <summary>
	/// Stops the menu music, then leaves the scene: the return path destroys the
	/// RootController-tagged object before it loads Title, while the start path keeps that object
	/// and loads GameBase.
	/// </summary>
	private void finishedBlackOut(){
        SoundManager.Instance.stopBGM();

        // Go to Title
        if (mIsReturn) {
            //Destroy GameObject
            Destroy(GameObject.FindWithTag("RootController"));
            // Load Level
            Application.LoadLevel("Title");
        } 
        // Start Game
        else {
            // Load Level (start Game)
            Application.LoadLevel("GameBase");
        }
	}

    // ==== menu button ====
    private void OnStageBtnClicked (){
		// not change panel
		if (mIsChangePanel || mNowPanel == mUIStage) {
            return;
		}
		
		// change flag
		mIsChangePanel = true;

		// play UI animation.
		invisibleNowPanel();
		visibleNextPanel(mUIStage);
	}

	private void OnStyleBtnClicked (){
		// not change panel
		if (mIsChangePanel || mNowPanel == mUIStyle) {
			return;
		}
		
		// change flag
		mIsChangePanel = true;

		// play UI animation.
		invisibleNowPanel();
		visibleNextPanel(mUIStyle);

		// camera animation
		mStyleCtrl.loadEnableStyles();
		// invisibleNowPanel plays these tweens backward when the style panel is left.
		mCameraAnimPos.Play(true);
		mCameraAnimRot.Play(true);
	}

	private void OnShopBtnClicked (){
		// not change panel
		if (mIsChangePanel || mNowPanel == mUIShop) {
			return;
		}
		
		// change flag
		mIsChangePanel = true;

		// play UI animation.
		invisibleNowPanel();
		// The style name label is hidden only after invisibleNowPanel, because that method turns
		// it back on.
		visibleNextPanel(mUIShop);

        // other
        NGUITools.SetActive(mLblStyleName, false);
	}

    private void OnAcvBtnClicked()
    {
        // not change panel
        if (mIsChangePanel || mNowPanel == mUIAcv)
        {
            return;
        }

        // change flag
        mIsChangePanel = true;

        // play UI animation.
        invisibleNowPanel();
        visibleNextPanel(mUIAcv);

        // other
        NGUITools.SetActive(mLblStyleName, false);
    }

    private void OnOptionBtnClicked() {
		// not change panel
		if (mIsChangePanel || mNowPanel == mUIOption) {
			return;
		}
		
		// change flag
		mIsChangePanel = true;
		
		// play UI animation.
		invisibleNowPanel();
		visibleNextPanel(mUIOption);
	}

	// on finished btn panel animation
	private void finishedChangePanel(){
		// Unlocks the menu buttons once a panel change has finished.
		mIsChangePanel = false;
	}

    // ==== common ====
    private void visibleNextPanel(GameObject nextPanel) {
		// Each check compares GameObject references, so at most one branch runs; any other object
		// starts no animation but still becomes mNowPanel.
		if (nextPanel == mUIStage) {
			mMenuStage.startVisible();
		}
		if (nextPanel == mUIStyle) {
			mMenuStyle.startVisible();
		}
		if (nextPanel == mUIShop) {
			mMenuShop.startVisible();
		}
		if (nextPanel == mUIAcv) {
			mMenuAcv.startVisible();
		}
		if (nextPanel == mUIOption) {
			mMenuOption.startVisible();
		}
		
		// change panel
		mNowPanel = nextPanel;		
	}

	private void invisibleNowPanel() {
		// The menu sound plays on every panel change, including changes away from the style panel.
		SoundManager.Instance.playSE("se_menu");

        if (mNowPanel == mUIStage)
        {
			mMenuStage.startInvisible();
		}
		if (mNowPanel == mUIStyle) {
			mMenuStyle.startInvisible();
		}
		if (mNowPanel == mUIShop) {
			mMenuShop.startInvisible();
		}
        if (mNowPanel == mUIAcv) {
            mMenuAcv.startInvisible();
        }
        if (mNowPanel == mUIOption) {
			mMenuOption.startInvisible();
		}

		// when close UIStyle
		if (mNowPanel == mUIStyle) {
			// Played backward, undoing the forward camera move from OnStyleBtnClicked.
			mCameraAnimPos.Play(false);
			mCameraAnimRot.Play(false);
		}

		// Shows the style name label on every change; the shop and achievement buttons hide it
		// again straight after.
		NGUITools.SetActive (mLblStyleName, true);
	}
}
