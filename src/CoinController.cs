/*
 * Keeps the saved coin total and a per-stage coin count, and shows one or the other on the same
 * label as "x" plus the number. Any change to the total is capped at 999 and written to
 * preferences at once. Stage coins stay in memory until saveStageCoin adds them to the total and
 * saves it.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
	private int mTotalCoin = 0;
	private int mStageCoin = 0;

	private UILabel mLblCoin = null;

	// Use this for initialization
	void Awake()
	{
		// Kept across scene loads, so the total read in Start stays in memory between stages.
		DontDestroyOnLoad( this );

		mLblCoin = GameObject.Find( "Label CoinCount" ).GetComponent<UILabel>( );
	}
	private void Start( )
	{
		this.loadCoin( );
		this.updateTotalCoin( );
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void loadCoin( )
	{
		mTotalCoin = SaveManager.GetPrefInt( "pref_key_coin", 0 );
	}

	public void saveCoin( )
	{
		SaveManager.SetPrefInt( "pref_key_coin", mTotalCoin );
	}

	public void updateTotalCoin( )
	{
		if( mLblCoin == null )
			mLblCoin = GameObject.Find( "Label CoinCount" ).GetComponent<UILabel>( );

		mLblCoin.text = "x" + mTotalCoin;
	}


	public void addTotalCoin( int val )
	{
		mTotalCoin += val;
		// Caps the total at 999; e.g. a total of 990 plus 20 is stored as 999.
		mTotalCoin = ( 999 < mTotalCoin ) ? 999 : mTotalCoin;
		this.updateTotalCoin( );

		this.saveCoin( );
	}
	public bool subTotalCoin( int val )
	{
		// A spend larger than the balance returns false and changes neither the total nor the
		// label.
		if( mTotalCoin < val )
			return false;

		mTotalCoin -= val;
		mTotalCoin = ( mTotalCoin < 0 ) ? 0 : mTotalCoin;
		this.updateTotalCoin( );
		this.saveCoin( );

		return true;
	}

	public int getTotalCoin( )
	{
		return mTotalCoin;
	}







	public void initStageCoin( )
	{
		mStageCoin = 0;

		this.updateStageCoin( );
	}

	private void updateStageCoin( )
	{
		if( mLblCoin == null )
			mLblCoin = GameObject.Find( "Label CoinCount" ).GetComponent<UILabel>( );

		mLblCoin.text = "x" + mStageCoin;
	}

	public void addStageCoin( int val )
	{
		mStageCoin += val;
		mStageCoin = ( 999 < mStageCoin ) ? 999 : mStageCoin;

		this.updateStageCoin( );
	}

	public int getStageCoin( )
	{
		return mStageCoin;
	}

	public void saveStageCoin( )
	{
		// Adds the stage coins to the total with the same 999 cap and saves it; the label keeps
		// showing the stage count.
		mTotalCoin += mStageCoin;
		mTotalCoin = ( 999 < mTotalCoin ) ? 999 : mTotalCoin;

		this.saveCoin( );
	}
}
