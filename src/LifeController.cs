using UnityEngine;

/// <summary>
/// Tracks lives as hearts; the style chosen sets how many hearts are used.
/// </summary>
public class LifeController : MonoBehaviour
{
	public SpriteHeart[] mHearts = null;

	private StyleController		mStyleCtrl = null;
	private GameController		mGameCtrl = null;

	// ライフ
	private int mMaxLife = 0;
	private int mNowLife = 0;

	// Use this for initialization
	void Awake( )
	{
		mStyleCtrl = GameObject.FindWithTag( "StyleController" ).GetComponent<StyleController>( );
		mGameCtrl = GameObject.FindWithTag( "GameController" ).GetComponent<GameController>( );
	}
	private void Start( )
	{
		if( mHearts == null )
			return;

		switch( mStyleCtrl.getNowStyle( ) )
		{
			case BulletGenerator.BULLET_STYLE.BLAST:
				// Style 2 uses every heart, style 4 uses 2 and every other style uses 3, with the
				// unused heart sprites hidden.
				this.mMaxLife = mHearts.Length;
				break;
			case BulletGenerator.BULLET_STYLE.NICHIVSAVVA:
				this.mMaxLife = 2;
				GameObject.Find( "Sprite Heart3" ).SetActive( false );
				GameObject.Find( "Sprite Heart4" ).SetActive( false );
				break;
			default:
				this.mMaxLife = 3;
				GameObject.Find( "Sprite Heart4" ).SetActive( false );
				break;
		}

		mNowLife = mMaxLife;
	}

	// Update is called once per frame
	void Update( )
	{
	}


	public bool isNoDamage( )
	{
		return ( mMaxLife == mNowLife );
	}

	public bool damage( )
	{
		// Can go below zero if damage comes in after game over, and then gameOver is called again.
		mNowLife --;
		this.updateLife( true );

		if( mNowLife <= 0 )
		{
			mGameCtrl.gameOver( );
			return true;
		}

		return false;
	}
	public void repair( )
	{
		if( mMaxLife <= mNowLife )
			return;

		this.updateLife( false );
		mNowLife ++;
	}

	private void updateLife( bool isDmg )
	{
		// mNowLife points at the heart just lost, or at the heart won back before repair counts it;
		// e.g. 3 lives dropping to 2 changes mHearts[2], and repair relights mHearts[2].
		if( mHearts == null || mHearts.Length <= mNowLife )
			return;

		mHearts[ mNowLife ].changeSprite( isDmg );
	}
}
