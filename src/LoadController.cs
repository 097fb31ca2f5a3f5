/*
 * Picks a random loading character from 1 to 8, with bubble 1 for 1–5 and bubble 2 for 6–8, and a
 * random localized line from keys 1 to 21.
 */
using UnityEngine;

public class LoadController : MonoBehaviour
{
	public UISprite mSprCharacter = null;
	public UISprite mSprFukidasi = null;
	public UILocalize mLocalMeigen = null;

	// Use this for initialization
	void Awake()
	{
		int rnd1 = Random.Range( 1, 9 );
		mSprCharacter.spriteName = "load_" + rnd1;
		mSprFukidasi.spriteName = ( rnd1 <= 5 ) ? "fukidasi_1" : "fukidasi_2";

		int rnd2 = Random.Range( 1, 22 );
		mLocalMeigen.key = "LOAD_" + rnd2;
		mLocalMeigen.Localize( );
	}
}
