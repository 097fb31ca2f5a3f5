/*
 * Drives the in-app store screen, where each button sets a busy flag, shows a connecting panel and
 * asks the shop manager and the Android billing plugin to buy or restore. If billing is not yet
 * initialized, the click only starts initialization. The public showDialog methods show a
 * localized message dialog and call endShopping, which clears the busy flag, hides the panel and
 * refreshes the ad-removal display from preferences.
 */
using UnityEngine;

public class ShopController : MonoBehaviour
{
	private ShopManager mShopManager = null;
	private CoinController mCoinCtrl = null;

	private GameObject mDlgSimple   = null;
	private GameObject mPnlConnect  = null;
	private GameObject mBoughtAd    = null;
	private GameObject mLblAd       = null;

	public GameObject mMask         = null;

	/// <summary>
	/// Guards every store button so only one request runs at a time; only endShopping clears it.
	/// </summary>
	private bool mIsShopping = false;

	// Use this for initialization
	private void Awake()
	{
		this.mShopManager	= GameObject.Find( "ShopManager" ).GetComponent<ShopManager>( );
		this.mCoinCtrl		= GameObject.FindWithTag( "CoinController" ).GetComponent<CoinController>( );
		
		this.mDlgSimple  = GameObject.Find( "SimpleDialog" );
		this.mPnlConnect = GameObject.Find( "Panel Connect" );
		this.mBoughtAd = GameObject.Find( "Bought Ad" );
		this.mLblAd = GameObject.Find( "Label Ad" );
	}
	private void Start( )
	{
		/// 起動後アクセス不可のオブジェクトは動作無効に
		NGUITools.SetActive( mDlgSimple, false );

		/// 広告の購入済みかの確認
		updateBought( );

		/// 暗転用を無効に
		NGUITools.SetActive( mPnlConnect, false );
	}

	/// <summary>
	/// 動的にボタンの状態を更新
	/// </summary>
	private void updateBought( )
	{
		// The ad-removal preference controls the bought marker; the ad label is hidden when the
		// item is owned and is not shown again here otherwise.
		if( SaveManager.GetPrefBool( "pref_key_remove_ad", false ) )
		{
			this.mBoughtAd.SetActive( true );
			NGUITools.SetActive( this.mLblAd, false );
		}
		else
		{
			this.mBoughtAd.SetActive( false );
		}

	}


	/// <summary>
	/// Menu
	/// </summary>
	private void OnBtnRestoreClicked( )
	{
		if( this.mIsShopping )
			return;

		/// 初期化後購入処理
		this.mIsShopping = true;

		/// SEを鳴らす
		SoundManager.Instance.playSE( "se_btn" );

		NGUITools.SetActive( this.mPnlConnect, true );
		// Marks the request as a restore before billing starts, while the buy buttons set an item
		// ID instead.
		this.mShopManager.setRestore( );
		this.startRestoreAndroid( );
	}
	private void OnBtnAdClicked( )
	{
		if( this.mIsShopping )
			return;

		// すでに購入しているなら
		if( SaveManager.GetPrefBool( "pref_key_remove_ad", false ) )
			return;

		// Reached only when no request is running and ad removal is not yet owned.
		this.mIsShopping = true;
		SoundManager.Instance.playSE( "se_btn" );

		NGUITools.SetActive( this.mPnlConnect, true );
		this.mShopManager.setItemID( "org.normerix.scarrush.remove_ad" );
		this.startBuyAndroid( );
	}
	private void OnBtnCoin5Clicked( )
	{
		if( this.mIsShopping )
			return;

		this.mIsShopping = true;
		SoundManager.Instance.playSE( "se_btn" );

		NGUITools.SetActive( this.mPnlConnect, true );
		this.mShopManager.setItemID( "org.normerix.scarrush.coin_5" );
		this.startBuyAndroid( );
	}

	private void OnBtnCoin20Clicked( )
	{
		if( this.mIsShopping )
			return;

		this.mIsShopping = true;
		SoundManager.Instance.playSE( "se_btn" );

		NGUITools.SetActive( this.mPnlConnect, true );
		this.mShopManager.setItemID( "org.normerix.scarrush.coin_20" );
		this.startBuyAndroid( );
	}


	/// <summary>
	/// ソレゾレのアイテム購入処理
	/// </summary>
	private void startRestoreAndroid( )
	{
		// If billing is not ready, the click only initializes it and no restore request is sent.
		if( this.mShopManager.getIABInitEnd( ) )
			IABAndroid.restoreTransactions( );
		else
			IABAndroid.init( "YOUR_GOOGLE_PLAY_LICENSE_KEY" );
	}


	private void startBuyAndroid( )
	{
		// まずは初期化がすんでいるかどうか
		if( this.mShopManager.getIABInitEnd( ) )
			IABAndroid.purchaseProduct( this.mShopManager.getItemID( ) );
		else
			IABAndroid.init( "YOUR_GOOGLE_PLAY_LICENSE_KEY" );
	}

	/// <summary>
	/// 購入ダイアログを出す際の動作停止
	/// </summary>
	public void startShopping( )
	{
		// Lets other code mark the screen busy, for example while a purchase dialog is open, which
		// blocks the buttons until endShopping runs.
		this.mIsShopping = true;
	}
	/// <summary>
	/// 現在購入動作がされているかの判定
	/// </summary>
	/// <returns><c>true</c>, if shopping is in progress, <c>false</c> otherwise.</returns>
	public bool isShopping( )
	{
		return this.mIsShopping;
	}
	/// <summary>
	/// 購入処理終了
	/// </summary>
	public void endShopping( )
	{
		this.mIsShopping = false;
		NGUITools.SetActive( this.mPnlConnect, false );
		this.updateBought( );
	}

	public void showDialogBuySucceed( )
	{
		this.showSimpleDlg( "DLG_MSG_BUY_SUCCEED" );

		this.endShopping( );
	}

	public void showDialogBuyFailed( )
	{
		this.showSimpleDlg( "DLG_MSG_BUY_FAILED" );

		this.endShopping( );
	}

	public void showDialogRestoreSucceed( )
	{
		this.showSimpleDlg( "DLG_MSG_RESTORE_SUCCEED" );
		
		this.endShopping( );
	}

	public void showDialogRestoreFailed( )
	{
		this.showSimpleDlg( "DLG_MSG_RESTORE_FAILED" );
		
		this.endShopping( );
	}

	public void showSimpleDlg( string localizeKey )
	{
		// The mask blocks input behind the dialog; the first TweenPosition slides it in and the
		// second, in OnSimpleDlgBtnClicked, slides it out.
		this.mMask.SetActive( true );
		NGUITools.SetActive( this.mDlgSimple, true );
		UILocalize localizer = this.mDlgSimple.GetComponentInChildren<UILocalize>( );
		localizer.key = localizeKey;
		localizer.Localize( );
		TweenPosition[] tps = this.mDlgSimple.GetComponents<TweenPosition>( );
		tps[ 0 ].Reset( );
		tps[ 0 ].Play( true );
	}

	private void OnSimpleDlgBtnClicked( )
	{
		SoundManager.Instance.playSE( "se_btn" );

		this.mMask.SetActive( false );
		TweenPosition[] tps = mDlgSimple.GetComponents<TweenPosition>( );
		tps[ 1 ].Reset( );
		tps[ 1 ].Play( true );

		// The showDialog methods have already called endShopping, so this call repeats the same
		// reset.
		this.endShopping( );
	}
}
