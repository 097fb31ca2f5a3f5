using UnityEngine;

/**
 * @class SpriteHeart
 * @note  ハートスプライト
 *
 *        <動作仕様>
 *        changeSprite(isDmg)で、消灯、点灯を切替える
 */
public class SpriteHeart : MonoBehaviour
{
	//------------------------------------------------------------
	// Variable
	//------------------------------------------------------------
	private UISprite mSprite;

	//------------------------------------------------------------
	// GameLogic
	//------------------------------------------------------------
	// Use this for initialization
	void Awake ()
	{
		// This is cached here, so changeSprite must not run before Awake.
		mSprite = GetComponent<UISprite> ();
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	//------------------------------------------------------------
	// Public
	//------------------------------------------------------------
	// メインスプライト切替処理
	public void changeSprite(bool isDmg) {
		// true shows "heart_off" for a lost life, and false shows "heart_on".
		mSprite.spriteName = isDmg ? "heart_off":"heart_on";
	}
}
