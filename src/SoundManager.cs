/*
 * Plays looping background music and named sound effects from one Unity object that persists
 * across scene loads. Awake registers the shared instance, builds one AudioSource per effect clip
 * keyed by clip name, and applies the saved on/off preferences. Music uses a single AudioSource
 * whose clip is swapped by enum index, while effects are looked up by name and unknown names are
 * ignored. The music flag mutes through volume, whereas the effect flag only blocks new plays.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// サウンド関連を管理
/// </summary>
public class SoundManager : MonoBehaviour
{

	/// <summary>
	/// The order must match mAudioClipBGMs because playBGM casts the value to an array index, so
	/// DESERT selects element 2.
	/// </summary>
	public enum BGM_INDEX	{
		MENU,			/* メニュー */
		COUNTRY,		/* country */
		DESERT,			/* desert */
		ICE,			/* ice */
		HALLOWEEN,		/* halloween */
		GAMEOVER,		/* ゲームオーバー */
		GAMECLEAR,		/* ゲームクリア */
		TITLE			/* タイトル */
	}

	/// <summary>
	/// BGM用AudioClip
	/// </summary>
	public AudioClip[] mAudioClipBGMs;
	/// <summary>
	/// BGM用AudioSource
	/// </summary>
	public AudioSource mAudioSourceBGM;		/* BGM用 */
	private bool mOnBGM;


	/// <summary>
	/// SE用AudioClip
	/// </summary>
	public AudioClip[] mAudioClipSEs;
	
	private Hashtable mHashAudioSourceSE;	/* SE用Audio */
	private bool mOnSE;

	private static SoundManager instance = null;
	
	/// <summary>
	/// If accessed before any Awake has run, the instance is found by a scene search; each Awake
	/// then overwrites it with the newest manager.
	/// </summary>
	public static SoundManager Instance {
		get {
			if(instance == null){
				instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
			}
			return instance;
		}
	}
		

	void Awake () {
		instance = this;

		DontDestroyOnLoad (this);
		// The table must exist before setAudioClipSE, which clears and fills it.
		mHashAudioSourceSE = new Hashtable ();
		setAudioClipSE ();

		mOnBGM = SaveManager.GetPrefBool("pref_key_bgm",true);
		mOnSE = SaveManager.GetPrefBool("pref_key_se",true);
		// Only music volume is applied here; the effect flag is checked later, in playSE.
		setVolumeBGM(mOnBGM);
	}

	/// <summary>
	/// 指定のBGMを再生する
	/// </summary>
	/// <param name="bgmIndex">BGM.</param>
	public void playBGM(BGM_INDEX bgmIndex){
		// 再生されているbgmの指定と同じであれば、何もしない
		if (mAudioSourceBGM.clip != null && mAudioSourceBGM.isPlaying &&
		    mAudioSourceBGM.clip == mAudioClipBGMs [(byte)bgmIndex]) {
			// Requesting the playing track again neither restarts it nor resets loop; a stopped one plays.
			return;		
		}
		mAudioSourceBGM.clip = mAudioClipBGMs [(byte)bgmIndex];
		mAudioSourceBGM.loop = true;
		mAudioSourceBGM.Play ();
	}

	/// <summary>
	/// BGMを止める
	/// </summary>
	public void stopBGM(){
		mAudioSourceBGM.Stop ();
	}

	/// <summary>
	/// BGMを一時停止する
	/// </summary>
	public void pauseBGM(){
		mAudioSourceBGM.Pause ();
	}

	/// <summary>
	/// BGMを一時停止から再開する
	/// </summary>
	public void resumeBGM(){
		mAudioSourceBGM.Play ();
	}
	
	/// <summary>
	/// Setvolume
	/// </summary>
	/// <param name="on">If set to <c>true</c> on, otherwise off.</param>
	public void setVolumeBGM(bool on){
		mOnBGM = on;
		// Off sets volume to 0 rather than stopping, so the track keeps playing silently and is
		// heard again when the flag is turned back on.
		if(mOnBGM){
			mAudioSourceBGM.volume = 0.7f;
		}else{
			mAudioSourceBGM.volume = 0;
		}
	}



	/// -----------------------------------------------
	/// SE
	/// -----------------------------------------------
	private void setAudioClipSE(){

		// 取得するコンポーネントの型を指定する
		AudioSource[] audios = gameObject.GetComponents<AudioSource> ();
		if(audios != null) {	
			// foreach文でコンポーネントを保持する配列を１つずつ処理する
			foreach( AudioSource audio in audios ) {
				// Every AudioSource except the music one is destroyed, so only the sources
				// generated below remain for effects.
				if(audio == mAudioSourceBGM){
					continue;		
				}
				Destroy(audio);
			}
		}

		mHashAudioSourceSE.Clear ();
		for(int index = 0 ; index < mAudioClipSEs.Length ; index++){

			AudioSource audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
			audioSource.clip = mAudioClipSEs[index];
			// These four named clips play at 0.3 volume and all others at full volume.
			if(mAudioClipSEs[index].name == "se_bom" ||
				mAudioClipSEs[index].name == "se_gun" ||
			   mAudioClipSEs[index].name == "se_hit" || 
			   mAudioClipSEs[index].name == "se_pan" ){
				audioSource.volume = 0.3f;
			}else{
				audioSource.volume = 1.0f;

			}
			// Hashtable.Add throws on a duplicate name, so the first clip keeps the key and the
			// later source stays on the object but cannot be reached.
			try {
				mHashAudioSourceSE.Add( mAudioClipSEs[index].name , audioSource );
			}catch {
				// 同名のキーが登録済みの場合はエラーを出力する
				Debug.LogError( "Add Err!! This key is already. : " + mAudioClipSEs[index].name );
			}

		}
	}
	public void playSE(string key){

		playSE (key, false);
	}

	public void playSE(string key,bool loop){

		// SEがOFFの場合は、何もしない
		if(!mOnSE){
			return;
		}
		if(!mHashAudioSourceSE.ContainsKey( key) ) {
			return;
		}
		AudioSource audioSource = (AudioSource)mHashAudioSourceSE [key];	
		// The loop flag is set on every play, so a plain playSE call ends looping left by an
		// earlier looping call.
		audioSource.loop = loop;
		audioSource.Play ();
	}

	public void stopSE(string key){
				
		if(!mHashAudioSourceSE.ContainsKey( key) ) {
			return;
		}
		AudioSource audioSource = (AudioSource)mHashAudioSourceSE [key];	
		audioSource.Stop ();
	}

	public void allStopSE(){
		foreach (AudioSource source in mHashAudioSourceSE.Values) {
			source.Stop();
		}
	}

	public void pauseSE(string key){
		if(!mHashAudioSourceSE.ContainsKey( key) ) {
			return;
		}
		AudioSource audioSource = (AudioSource)mHashAudioSourceSE [key];	
		audioSource.Pause ();
	}

	/// <summary>
	/// Returns the effect's playback position in seconds, or 0 when the name is not registered.
	/// </summary>
	public float getSecondsSE(string key){
		if(!mHashAudioSourceSE.ContainsKey( key) ) {
			return 0;
		}
		AudioSource audioSource = (AudioSource)mHashAudioSourceSE [key];	
		return audioSource.time;
	}

	public void setVolumeSE(bool on){
		// Effects that are already playing keep playing; only later playSE calls are blocked.
		mOnSE = on;
	}


}
