/*
 * Connects the billing plug-in's static events to the game: OnEnable subscribes five handlers and
 * OnDisable removes them, so results arrive only while this component is enabled. A caller first
 * picks a purchase with setItemID or a restore with setRestore. When the plug-in raises Ready,
 * billingReady starts whichever was picked. Each result either adds coins or sets the saved
 * remove-ad flag, then opens the matching dialog on the ShopController; that controller and the
 * CoinController are each looked up by tag on first use and cached.
 */
using UnityEngine;

/// <summary>
/// 課金プラグインの応答を受けて、購入・リストアの結果を反映しダイアログを出す。
/// </summary>
public class ShopManager : MonoBehaviour
{
	private ShopController mShopCtrl = null;
	private CoinController mCoinCtrl = null;

	private string mItemID = null;
	private bool mIsRestore = false;
	private bool mIABInitEnd = false;

	private void OnEnable( )
	{
		IABAndroid.Ready				+= this.billingReady;
		IABAndroid.PurchaseSucceeded	+= this.purchaseSucceeded;
		IABAndroid.PurchaseFailed		+= this.purchaseFailed;
		IABAndroid.RestoreFinished		+= this.restoreFinished;
		IABAndroid.RestoreFailed		+= this.restoreFailed;
	}
	private void OnDisable( )
	{
		IABAndroid.Ready				-= this.billingReady;
		IABAndroid.PurchaseSucceeded	-= this.purchaseSucceeded;
		IABAndroid.PurchaseFailed		-= this.purchaseFailed;
		IABAndroid.RestoreFinished		-= this.restoreFinished;
		IABAndroid.RestoreFailed		-= this.restoreFailed;
	}

	public void setItemID( string itemID )
	{
		this.mItemID = itemID;
		// Picking an item cancels any pending restore, so billingReady will purchase this item;
		// call setRestore after this to restore instead.
		this.mIsRestore = false;
	}
	public string getItemID( )
	{
		return this.mItemID;
	}

	public void setRestore( )
	{
		this.mIsRestore = true;
	}

	public bool getIABInitEnd( )
	{
		return this.mIABInitEnd;
	}

	private ShopController getShopCtrl( )
	{
		if( this.mShopCtrl == null )
			this.mShopCtrl = GameObject.FindWithTag( "ShopController" ).GetComponent<ShopController>( );

		return this.mShopCtrl;
	}
	private CoinController getCoinCtrl( )
	{
		if( this.mCoinCtrl == null )
			this.mCoinCtrl = GameObject.FindWithTag( "CoinController" ).GetComponent<CoinController>( );

		return this.mCoinCtrl;
	}


	/// <summary>
	/// 初期化完了：待っていた購入かリストアを続ける
	/// </summary>
	private void billingReady( )
	{
		this.mIABInitEnd = true;

		if( this.mIsRestore )
			IABAndroid.restoreTransactions( );
		else
			IABAndroid.purchaseProduct( this.getItemID( ) );
	}

	/// <summary>
	/// 購入成功：アイテムを付与
	/// </summary>
	private void purchaseSucceeded( string productId )
	{
		// Products are matched by suffix, so any ID ending in coin_5 gives 5 coins; an ID that
		// matches none of the three still shows the success dialog.
		if( productId.EndsWith( "coin_5" ) )
			this.getCoinCtrl( ).addTotalCoin( 5 );
		else if( productId.EndsWith( "coin_20" ) )
			this.getCoinCtrl( ).addTotalCoin( 20 );
		else if( productId.EndsWith( "remove_ad" ) )
			SaveManager.SetPrefBool( "pref_key_remove_ad", true );

		this.getShopCtrl( ).showDialogBuySucceed( );
	}
	private void purchaseFailed( string error )
	{
		Debug.Log( "purchase failed: " + error );

		this.getShopCtrl( ).showDialogBuyFailed( );
	}

	/// <summary>
	/// リストア完了：広告削除だけ付与し直す
	/// </summary>
	private void restoreFinished( string[] productIds )
	{
		if( productIds != null )
		{
			foreach( string id in productIds )
			{
				// Only remove_ad is granted again; coin products are skipped here, so a restore
				// never changes the coin total.
				if( id.EndsWith( "remove_ad" ) )
					SaveManager.SetPrefBool( "pref_key_remove_ad", true );
			}
		}

		this.getShopCtrl( ).showDialogRestoreSucceed( );
	}
	private void restoreFailed( string error )
	{
		Debug.Log( "restore failed: " + error );

		this.getShopCtrl( ).showDialogRestoreFailed( );
	}
}
