/*
 * Runs the in-game overlay for a pause, a game over and a stage end, and reads GameController's
 * state to pick the message and buttons. A pause freezes time and offers help, resume and return,
 * and return asks for confirmation in a tweened dialog. Both endings hide the buttons and start a
 * coroutine that fades to black and moves to the Result scene after a delay or a touch. Every exit
 * goes through startBlackOut, and finishedBlackOut uses mIsResult to choose between the Result and
 * MainMenu scenes.
 */
using UnityEngine;
using System.Collections;
 
public class GameMenuController : MonoBehaviour {
	private const string MSG_PAUSE = "Pause";
	private const string MSG_GAME_OVER = "Game Over";
	private const string MSG_GAME_END = "Finish!!";
	

	private GameController mGameController = null;

	private GameObject mPanelMsg = null;
	private GameObject mOkNgDialog = null;
	private GameObject mSprFilter = null;
	private GameObject mBtnHelp = null;
	private GameObject mBtnPlay = null;
	private GameObject mBtnReturn = null;
	public GameObject mPnlBlackOut = null;
	private GameObject mObjLblMsg = null;
	private UILabel mLblMsg = null;

	/// <summary>
	/// Set once return is confirmed; after that the play, return and OK clicks and the dialog close
	/// are ignored.
	/// </summary>
	private bool mIsReturn = false;
	private bool mIsResult = false;
	/// <summary>
	/// Set three seconds into MoveResultScene; from then on, a held touch or mouse button skips the
	/// rest of the wait.
	/// </summary>
	private bool mIsTouchMove = false;

	public GameObject mMask = null;
	public TweenPosition mLblAnim = null;
	public HelpController mHelpCtrl = null;

	// Use this for initialization
	void Awake( )
	{
		this.mGameController = GameObject.FindGameObjectWithTag( "GameController" ).GetComponent<GameController>( );
		this.mPanelMsg = GameObject.Find( "Panel Msg" );
		this.mOkNgDialog = GameObject.Find( "OkNgDialog" );
		this.mSprFilter = GameObject.Find( "SlicedSprite Filter" );
		this.mBtnHelp = GameObject.Find( "Button Help" );
		this.mBtnPlay = GameObject.Find( "Button Play" );
		this.mBtnReturn = GameObject.Find( "Button Return" );

		this.mObjLblMsg = GameObject.Find( "Label Msg" );
		this.mLblMsg = mObjLblMsg.GetComponent<UILabel>( );
	}
	void Start ()
	{
		NGUITools.SetActive( mPanelMsg, false );
		mOkNgDialog.SetActive( false );
	}

	// Update is called once per frame
	void Update ()
	{
		// The coroutine can be stopped by name because it was started with the string overload;
		// without the stop it would call startBlackOut a second time.
		if( this.mIsTouchMove && Input.GetMouseButton( 0 ) )
		{
			this.mIsTouchMove = false;

			StopCoroutine( "MoveResultScene" );
			this.mIsResult = true;
			this.startBlackOut( );
		}
	}

	public void startGameMenu( )
	{
		// Time stops only for a pause; endings keep time running, so the label tween and the
		// coroutine's scaled waits carry on.
		if( mGameController.getGameState( ) == GameController.GAME_STATE.PAUSE )
			Time.timeScale = 0;

		NGUITools.SetActive( mPanelMsg, true );

		switch( mGameController.getGameState( ) )
		{
			case GameController.GAME_STATE.GAMEOVER:
				this.mObjLblMsg.transform.position = new Vector3( 0, 640.0f, -1.0f );

				this.mLblMsg.text = MSG_GAME_OVER;
				this.mLblAnim.Reset( );
				this.mLblAnim.Play( true );

				NGUITools.SetActive( this.mBtnHelp, false );
				NGUITools.SetActive( this.mBtnPlay, false );
				NGUITools.SetActive( this.mBtnReturn, false );
				NGUITools.SetActive( this.mSprFilter, false );

				// Game over leaves on its own after 3 + 12 = 15 seconds, and stage end after 3 + 1
				// = 4.
				StartCoroutine( "MoveResultScene", 12.0f );
				break;

			case GameController.GAME_STATE.GAMEEND:
				this.mObjLblMsg.transform.position = new Vector3( 0, 640.0f, -1.0f );

				this.mLblMsg.text = MSG_GAME_END;
				this.mLblAnim.Reset( );
				this.mLblAnim.Play( true );

				NGUITools.SetActive( this.mBtnHelp, false );
				NGUITools.SetActive( this.mBtnPlay, false );
				NGUITools.SetActive( this.mBtnReturn, false );
				NGUITools.SetActive( this.mSprFilter, false );

				StartCoroutine( "MoveResultScene", 1.0f );
				break;

			default:
				this.mLblMsg.text = MSG_PAUSE;
				NGUITools.SetActive( this.mBtnHelp, true );
				NGUITools.SetActive( this.mBtnPlay, true );
				NGUITools.SetActive( this.mBtnReturn, true );
				NGUITools.SetActive( this.mSprFilter, true );
				break;
		}
	}


	private void OnHelpBtnClicked( )
	{
		SoundManager.Instance.playSE( "se_btn" );

		mHelpCtrl.showHelp( false );
	}

	private void OnPlayBtnClicked( )
	{
		if( mIsReturn )
			return;

		SoundManager.Instance.playSE( "se_btn" );

		switch( mGameController.getGameState( ) )
		{
			case GameController.GAME_STATE.PAUSE:
				NGUITools.SetActive( mPanelMsg, false );
				SoundManager.Instance.resumeBGM( );
				mGameController.play( );
				// Time restarts last, after the panel is hidden and play has resumed.
				Time.timeScale = 1;
				break;
		}
	}

	private void OnReturnBtnClicked( )
	{
		if( mIsReturn )
			return;

		SoundManager.Instance.playSE( "se_btn" );

		mMask.SetActive( true );
		mOkNgDialog.SetActive( true );

		TweenPosition[] tps = mOkNgDialog.GetComponents<TweenPosition>( );
		// The dialog's first TweenPosition opens it and the second closes it, so the order of
		// these components on the object matters.
		tps[0].Reset( );
		tps[0].Play( true );
	}

	private void OnDlgOkBtnClicked( )
	{
		if( mIsReturn )
			return;

		this.mIsReturn = true;

		SoundManager.Instance.playSE( "se_dmg" );
		this.startBlackOut( );
	}

	private IEnumerator MoveResultScene( float wait )
	{
		yield return new WaitForSeconds( 3.0f );
		this.mIsTouchMove = true;

		yield return new WaitForSeconds( wait );

		this.mIsResult = true;
		this.startBlackOut( );
	}

	private void startBlackOut( )
	{
		// Resets the time scale that a pause set to 0, because the scene loaded next would keep it
		// otherwise.
		Time.timeScale = 1;

		mPnlBlackOut.SetActive( true );
	}

	private void finishedBlackOut( )
	{
		SoundManager.Instance.stopBGM( );

		if( this.mIsResult )
			Application.LoadLevel( "Result" );
		else
		{
			// Going back to the main menu destroys the object tagged RootController, which is kept
			// across scene loads; the Result path leaves it in place.
			Destroy( GameObject.FindWithTag( "RootController" ) );
			Application.LoadLevel( "MainMenu" );
		}
	}

	private void OnDlgNgBtnClicked( )
	{
		SoundManager.Instance.playSE( "se_btn" );

		mMask.SetActive( false );
		TweenPosition[] tps = mOkNgDialog.GetComponents<TweenPosition>( );
		tps[ 1 ].Reset( );
		tps[ 1 ].Play( true );
	}

	private void OnDialogClosed( )
	{
		// Once return is confirmed, the dialog stays active under the blackout.
		if( mIsReturn )
			return;

		mOkNgDialog.SetActive( false );
	}
}
