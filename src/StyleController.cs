/*
 * Chooses and applies the player's style, numbered 0 to 4, on the menu. Start loads the last
 * chosen style and the unlocked set: style 0 always, and 1 to 4 from the purchase flags the shop
 * saves. updateStyle swaps the player texture and style name. Only in the MainMenu scene, it also
 * refreshes the heart, reload and speed markers and the weapon name, and returns the menu player
 * to idle. The arrow buttons move to another unlocked style with wraparound, and saveLastStyle
 * stores the choice.
 */
using UnityEngine;

public class StyleController : MonoBehaviour
{
	/// <summary>
	/// Index into Const.TEX_PLAYER and Const.STYLE_NAME, and compared with the BULLET_STYLE
	/// constants in updateStatusView.
	/// </summary>
	private int mStyle;
	private bool[] mEnableStyles;
	
	private GameObject mSprHeart3;
	private GameObject mSprHeart4;
	private GameObject mSprReload2;
	private GameObject mSprReload3;
	private GameObject mSprReload4;
	private GameObject mSprSpeed2;
	private GameObject mSprSpeed3;
	private GameObject mSprSpeed4;
	private GameObject mPlayer;
	private GameObject mLblStyle;
	private UILocalize mWeaponLocalize;

	public Toast mToast;
	
	void Awake ()
	{
		DontDestroyOnLoad (this);
		
		mSprHeart3 = GameObject.Find ("Sprite Heart3");
		mSprHeart4 = GameObject.Find ("Sprite Heart4");
		
		mSprReload2 = GameObject.Find ("Sprite Reload Star2");
		mSprReload3 = GameObject.Find ("Sprite Reload Star3");
		mSprReload4 = GameObject.Find ("Sprite Reload Star4");
		
		mSprSpeed2 = GameObject.Find ("Sprite Speed Star2");
		mSprSpeed3 = GameObject.Find ("Sprite Speed Star3");
		mSprSpeed4 = GameObject.Find ("Sprite Speed Star4");
		
		mPlayer = GameObject.FindWithTag ("Player");
		mLblStyle = GameObject.Find ("Label StyleName");
		mWeaponLocalize = GameObject.Find ("Label Weapon Name").GetComponent<UILocalize> ();
	
	}
	
	void Start ()
	{
		mStyle = SaveManager.GetPrefInt ("pref_key_last_style", 0);
		loadEnableStyles ();
		updateStyle ();
	}
	
	// Call from Button
	private void OnStyleLeftBtnClicked ()
	{
		SoundManager.Instance.playSE ("se_btn");
		
		// Searches downward for the nearest unlocked style below the current one; for example,
		// style 3 with styles 1 and 3 unlocked moves to 1.
		if (0 < mStyle) {
			for (int i=mStyle; 0 <= i; i--) {
				if (i != mStyle && mEnableStyles [i]) {
					mStyle = i;
					updateStyle ();
					return;
				}
			}
		}
		
		// Wraparound scans from 4 downward and takes the highest unlocked style other than the
		// current one. If there is none, the toast is shown.
		for (int i=4; 0 <= i; i--) {
			if (i != mStyle && mEnableStyles [i]) {
				mStyle = i;
				updateStyle ();
				return;
			}
		}
		
		if (mToast != null) {
			mToast.ShowToast ("TOAST_MSG_NOT_STYLE");
		}
	}
	
	// Call from Button
	private void OnStyleRightBtnClicked ()
	{
		SoundManager.Instance.playSE ("se_btn");
		
		if (mStyle < 4) {
			// Searches upward for the nearest unlocked style; if none is found, the loop below
			// wraps around from 0.
			for (int i=mStyle; i < 5; i++) {
				if (i != mStyle && mEnableStyles [i]) {
					mStyle = i;
					updateStyle ();
					return;
				}
			}
		}
		
		for (int i=0; i < 5; i++) {
			if (i != mStyle && mEnableStyles [i]) {
				mStyle = i;
				updateStyle ();
				return;
			}
		}
		
		if (mToast != null) {
			mToast.ShowToast ("TOAST_MSG_NOT_STYLE");
		}
	}
	
	public void loadEnableStyles ()
	{
		// Rebuilt from prefs on every call, so calling it again picks up newly bought styles.
		mEnableStyles = null;
		mEnableStyles = new bool[5];
		// Style 0 is unlocked without any purchase.
		mEnableStyles [0] = true;
		mEnableStyles [1] = SaveManager.GetPrefBool ("pref_key_style_01", false);
		mEnableStyles [2] = SaveManager.GetPrefBool ("pref_key_style_02", false);
		mEnableStyles [3] = SaveManager.GetPrefBool ("pref_key_style_03", false);
		mEnableStyles [4] = SaveManager.GetPrefBool ("pref_key_style_04", false);
	}
	
	public void updateStyle ()
	{
		string texName = Const.TEX_PLAYER [mStyle];
		string styleName = Const.STYLE_NAME [mStyle] + " Style";
		
		// Any null reference is looked up again, since this object persists across scenes and the
		// objects found in Awake may be gone.
		if (mPlayer == null) {
			mPlayer = GameObject.FindWithTag ("Player");
		}
		
		// The player must carry a Body component; the texture is swapped only when it returns a
		// renderer.
		Renderer rend = mPlayer.GetComponent<Body> ().getRendererBody ();
		if (rend != null) {
			rend.material.mainTexture = Resources.Load (texName) as Texture;
		}
			
		if (mLblStyle == null) {
			mLblStyle = GameObject.Find ("Label StyleName");
		}
			
		if (mLblStyle != null) {
			mLblStyle.GetComponent<UILabel> ().text = styleName;
		}
			
		updateStatusView ();
		
		// Outside the main menu only the texture and name change.
		if (Application.loadedLevelName != "MainMenu") {
			return;
		}
			
		GameObject player = GameObject.FindWithTag ("Player");
		PlayerMainManu pmm = player.GetComponent<PlayerMainManu> ();
		pmm.changeIdle ();
	}
	
	private void updateStatusView ()
	{
		if (Application.loadedLevelName != "MainMenu") {
			return;
		}
		
		// Each style number matching a BULLET_STYLE constant gets its own weapon and marker set;
		// any other value gets the default gun setup.
		switch (mStyle) {
		case BulletGenerator.BULLET_STYLE.SPREAD:
			mSprHeart3.SetActive (true);
			mSprHeart4.SetActive (false);
			
			mWeaponLocalize.key = "WP_SHOT";
			
			mSprReload2.SetActive (true);
			mSprReload3.SetActive (false);
			mSprReload4.SetActive (false);
			
			mSprSpeed2.SetActive (true);
			mSprSpeed3.SetActive (false);
			mSprSpeed4.SetActive (false);
			break;
		case BulletGenerator.BULLET_STYLE.BLAST:
			mSprHeart3.SetActive (true);
			mSprHeart4.SetActive (true);
			mWeaponLocalize.key = "WP_GRENADE";
			
			mSprReload2.SetActive (false);
			mSprReload3.SetActive (false);
			mSprReload4.SetActive (false);
			
			mSprSpeed2.SetActive (false);
			mSprSpeed3.SetActive (false);
			mSprSpeed4.SetActive (false);
			break;
		case BulletGenerator.BULLET_STYLE.SHURIKEN:
			mSprHeart3.SetActive (true);
			mSprHeart4.SetActive (false);
			mWeaponLocalize.key = "WP_SHURIKEN";
			
			mSprReload2.SetActive (true);
			mSprReload3.SetActive (true);
			mSprReload4.SetActive (false);
			
			mSprSpeed2.SetActive (true);
			mSprSpeed3.SetActive (true);
			mSprSpeed4.SetActive (true);
			break;
		case BulletGenerator.BULLET_STYLE.NICHIVSAVVA:
			mSprHeart3.SetActive (false);
			mSprHeart4.SetActive (false);
			mWeaponLocalize.key = "WP_PUNCH";
			
			mSprReload2.SetActive (true);
			mSprReload3.SetActive (true);
			mSprReload4.SetActive (false);
			
			mSprSpeed2.SetActive (true);
			mSprSpeed3.SetActive (true);
			mSprSpeed4.SetActive (false);
			break;
		default:
			mSprHeart3.SetActive (true);
			mSprHeart4.SetActive (false);
			
			mWeaponLocalize.key = "WP_GUN";
			
			mSprReload2.SetActive (true);
			mSprReload3.SetActive (true);
			mSprReload4.SetActive (true);
			
			mSprSpeed2.SetActive (true);
			mSprSpeed3.SetActive (false);
			mSprSpeed4.SetActive (false);
			break;
		}
		
		// Localize applies the key chosen above to the label's text.
		mWeaponLocalize.Localize ();
	}
	
	public void saveLastStyle ()
	{
		SaveManager.SetPrefInt ("pref_key_last_style", mStyle);
	}
	
	public int getNowStyle ()
	{
		return mStyle;
	}
}
