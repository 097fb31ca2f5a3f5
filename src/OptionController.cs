/*
 * Shows and toggles the BGM and sound-effect switches. Each is read from preferences and is on by
 * default. Every click updates the checkbox sprite, the sound manager and the saved preference.
 */
using UnityEngine;

public class OptionController : MonoBehaviour
{
	public UISlicedSprite mBtnBgmSpr = null;
	public UISlicedSprite mBtnSeSpr = null;

	private bool mBgmOn = false;
	private bool mSeOn = false;

	// Use this for initialization
	void Awake()
	{
		// Overwrites the inspector field with the sprite found under the named button.
		mBtnBgmSpr = GameObject.Find( "Button BGM" ).GetComponentInChildren<UISlicedSprite>( );
		this.mBtnSeSpr = GameObject.Find( "Button SE" ).GetComponentInChildren<UISlicedSprite>( );
	}
	void Start( )
	{
		mBgmOn = SaveManager.GetPrefBool( "pref_key_bgm", true );
		mSeOn = SaveManager.GetPrefBool( "pref_key_se", true );

		this.updateChk( mBtnBgmSpr, mBgmOn );
		this.updateChk( this.mBtnSeSpr, this.mSeOn );
	}

	private void OnBtnChkBgmClicked( )
	{
		// Flips the flag; the checkbox, the sound manager and the preference all take the new
		// value.
		this.mBgmOn = ( this.mBgmOn ) ? false : true;
		this.updateChk( this.mBtnBgmSpr, this.mBgmOn );

		SoundManager.Instance.setVolumeBGM( this.mBgmOn );
		SoundManager.Instance.playSE( "se_btn" );

		SaveManager.SetPrefBool( "pref_key_bgm", this.mBgmOn );
	}

	private void OnBtnChkSeClicked( )
	{
		this.mSeOn = ( this.mSeOn ) ? false : true;
		this.updateChk( this.mBtnSeSpr, this.mSeOn );

		SoundManager.Instance.setVolumeSE( this.mSeOn );
		SoundManager.Instance.playSE( "se_btn" );

		SaveManager.SetPrefBool( "pref_key_se", this.mSeOn );
	}

	private void updateChk( UISlicedSprite spr, bool isChecked )
	{
		// With no sprite the checkbox is left as it is, but the flag and preference still change.
		if( spr == null )
			return;

		spr.spriteName = ( isChecked ) ? "check_box_on" : "check_box";
	}


	public bool getBgmOn( )
	{
		return this.mBgmOn;
	}
	public bool getSeOn( )
	{
		return this.mSeOn;
	}
}
