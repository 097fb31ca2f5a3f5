/*
 * Runs one play session by finding the scene's controllers by tag or name, hiding the HUD, loading
 * the stage map additively and moving a state through READY, PLAYING, PAUSE, GAMEOVER and GAMEEND.
 * When the map has loaded, finishedLoadMap starts the timer countdown and the stage music, and
 * play shows the HUD and enters PLAYING. A pause from the button, the Escape key or the app, and
 * both endings, hide the HUD and hand off to the game menu, which reads this state to pick its
 * layout. Both endings also score the run, save a per-stage high score and add the stage coins to
 * the saved total.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	// ゲームステート
	public enum GAME_STATE
	{
		READY = 0,
		PLAYING,
		GAMEOVER,
		GAMEEND,
		PAUSE
	}

	// 各コントローラ
	private GAME_STATE mGameState = GAME_STATE.READY;
	private StageController		mStageCtrl = null;
	private StyleController		mStyleCtrl = null;
	private CoinController		mCoinCtrl = null;
	private TimerController		mTimerCtrl = null;
	private LifeController		mLifeCtrl = null;
	private VCAnalogJoystickNgui mJoystic = null;
	private TweenPosition		mPanelUIHeadTween = null;
	private TweenPosition		mPanelUIBottomTween = null;
	private GameMenuController	mGameMenuCtrl = null;

	/// ゲームリザルト用
	private EnemyGenerator		mEnemyGenerator = null;
	private ResultGameValue		mResultGameValue = null;


	// Use this for initialization
	void Awake()
	{
		// Each lookup throws if its object is absent, so every tagged or named object must exist
		// when this Awake runs.
		mStageCtrl = GameObject.FindWithTag( "StageController" ).GetComponent<StageController>( );
		mStyleCtrl = GameObject.FindWithTag( "StyleController" ).GetComponent<StyleController>( );
		mCoinCtrl = GameObject.FindWithTag( "CoinController" ).GetComponent<CoinController>( );
		mTimerCtrl = GameObject.FindWithTag( "TimerController" ).GetComponent<TimerController>( );
		mLifeCtrl = GameObject.FindWithTag( "LifeController" ).GetComponent<LifeController>( );
		mJoystic = GameObject.FindWithTag( "AnalogJoystick" ).GetComponent<VCAnalogJoystickNgui>( );
		mPanelUIHeadTween = GameObject.Find( "UI Top" ).GetComponent<TweenPosition>( );
		mPanelUIBottomTween = GameObject.Find( "UI Bottom" ).GetComponent<TweenPosition>( );
		mGameMenuCtrl = GetComponentInChildren<GameMenuController>( );

		this.mEnemyGenerator = GameObject.FindWithTag( "EnemyGenerator" ).GetComponent<EnemyGenerator>( );
		this.mResultGameValue = GameObject.FindWithTag( "ResultGameValue" ).GetComponent<ResultGameValue>( );
		
	}
	private void Start( )
	{
		// ステージ毎のコインをクリア
		mCoinCtrl.initStageCoin( );

		// ＵＩを非表示し、ステージマップを読み込む
		this.hideUIs( );
		// Loads the stage's map scene on top of this one; finishedLoadMap continues the start-up
		// once the map is in place.
		Application.LoadLevelAdditive( mStageCtrl.getMapSceneName( ) );

		// 未使用のアセットをクリア
		Resources.UnloadUnusedAssets( );
	}

	// Update is called once per frame
	void Update()
	{
		this.checkEsc( );

		switch( mGameState )
		{
			case GAME_STATE.READY:
				break;
			case GAME_STATE.PLAYING:
				break;
			case GAME_STATE.GAMEOVER:
				break;
			case GAME_STATE.GAMEEND:
				break;
		}
	}

	private void OnApplicationPause( )
	{
		this.pause( );
	}

	private void OnPauseBtnClicked( )
	{
		SoundManager.Instance.playSE( "se_btn" );

		this.pause( );
	}

	public void finishedLoadMap( )
	{
		mTimerCtrl.hideLoadPanelAndStartCount( );

		mStageCtrl.playStageBGM( );
	}



	public void play( )
	{
		this.showUIs( );

		mGameState = GAME_STATE.PLAYING;
	}
	public void pause( )
	{
		// Only a running game can pause, so a pause during READY, the menu or an ending cannot
		// overwrite GAMEOVER or GAMEEND.
		if( mGameState != GAME_STATE.PLAYING )
			return;

		mGameState = GAME_STATE.PAUSE;

		SoundManager.Instance.pauseBGM( );

		this.hideUIs( );
		mGameMenuCtrl.startGameMenu( );
	}

	private void showUIs( )
	{
		mPanelUIHeadTween.Play( true );
		mPanelUIBottomTween.Play( true );

		// The joystick is turned back on half a second after the panels start sliding in, while
		// hideUIs turns it off at once.
		Invoke( "activeJoystick", 0.5f );
	}
	private void activeJoystick( )
	{
		mJoystic.positionAtTouchLocation = true;
	}


	private void hideUIs( )
	{
		mJoystic.positionAtTouchLocation = false;
		mPanelUIHeadTween.Play( false );
		mPanelUIBottomTween.Play( false );
	}

	private void setResultGameValueAndSaveHighScore( bool stageClear )
	{
		int stageNo = mStageCtrl.getStageNo( );
		int styleIndex = mStyleCtrl.getNowStyle( );
		int killCount = mEnemyGenerator.getKilledEnemy( );
		int liveTime = mTimerCtrl.getLiveTime( );
		int coinCount = mCoinCtrl.getStageCoin( );


		// e.g. 12 kills, 60 seconds alive and 3 coins give 600 + 600 + 300 = 1500.
		int score = ( killCount * 50 ) + ( liveTime * 10 ) + ( coinCount * 100 );
		bool nodmg = mLifeCtrl.isNoDamage( );
		bool isHighScore = this.saveHighScore( score );


		mResultGameValue.SetGameValue( nodmg, stageClear, isHighScore,
		                               stageNo, styleIndex, score, killCount, liveTime, coinCount );
	}
	// 最高得点保存
	private bool saveHighScore( int thisScore )
	{
		int highScore = getHighScore( );
		// Only a strictly higher score is stored; a tie returns false.
		if( highScore < thisScore )
		{
			string key = getHighScorePrefKey( );
			if( string.IsNullOrEmpty( key ) )
				return false;

			SaveManager.SetPrefInt( key, thisScore );
			return true;
		}
		else
		{
			return false;
		}
	}
	private int getHighScore( )
	{
		string key = getHighScorePrefKey( );
		if( string.IsNullOrEmpty( key ) )
			return 0;

		return SaveManager.GetPrefInt( key, 0 );
	}
	private string getHighScorePrefKey( )
	{
		// Only stages 1 to 4 have a key; any other stage number reads a high score of 0 and never
		// saves one.
		switch( mStageCtrl.getStageNo( ) )
		{
			case 1: 	return "pref_key_high_score_01";
			case 2: 	return "pref_key_high_score_02";
			case 3: 	return "pref_key_high_score_03";
			case 4: 	return "pref_key_high_score_04";
			default: 	return null;
		}
	}

	public void gameOver( )
	{
		// The state is set first because startGameMenu reads it to choose the Game Over layout.
		mGameState = GAME_STATE.GAMEOVER;
		SoundManager.Instance.playBGM( SoundManager.BGM_INDEX.GAMEOVER );
		this.hideUIs( );

		// Results are set before the menu starts, because the menu's countdown leads to the Result
		// scene.
		this.setResultGameValueAndSaveHighScore( false );

		mCoinCtrl.saveStageCoin( );

		mGameMenuCtrl.startGameMenu( );
	}
	public void gameEnd( )
	{
		mGameState = GAME_STATE.GAMEEND;
		SoundManager.Instance.playBGM( SoundManager.BGM_INDEX.GAMECLEAR );
		this.hideUIs( );

		// 敵を全滅させる
		mEnemyGenerator.allDead( );

		// ステージ更新
		mStageCtrl.saveNextStage( );

		this.setResultGameValueAndSaveHighScore( true );

		mCoinCtrl.saveStageCoin( );

		mGameMenuCtrl.startGameMenu( );
	}

	public GAME_STATE getGameState( )
	{
		return mGameState;
	}

	private void checkEsc( )
	{
		// Fires when Escape is released; pause ignores it outside PLAYING.
		if( Input.GetKeyUp( KeyCode.Escape ) )
			this.pause( );
	}
}
