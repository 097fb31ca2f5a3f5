/*
 * Runs the coin shop for four player styles. Awake finds the scene objects by name or tag, and
 * Start hides the confirm dialog and marks owned styles. A buy button is ignored while a purchase
 * is open or the style is owned; otherwise it opens the purchase through ShopController, records
 * the selection and checks the coins. checkCoin shows either a failure dialog or the OK/NG confirm
 * dialog. OK runs buyItem, which spends the coins and saves the style and achievement flags. Both
 * dialog buttons hide the dialog, end the purchase and clear the selection.
 */
using UnityEngine;

public class ShopInAppController : MonoBehaviour
{
	private ShopController mShopCtrl;
	private CoinController mCoinCtrl;
	
	private GameObject mBoughtJack;
	private GameObject mBoughtSkeleton;
	private GameObject mBoughtNinja;
	private GameObject mBoughtCrazy;
	
	private GameObject mLblJack;
	private GameObject mLblSkeleton;
	private GameObject mLblNinja;
	private GameObject mLblCrazy;
	
	private GameObject mLblJackCoin;
	private GameObject mLblSkeletonCoin;
	private GameObject mLblNinjaCoin;
	private GameObject mLblCrazyCoin;
	
	private GameObject mDlgOkNg;
	private GameObject mLblOkNgMsg;
	
	/// <summary>
	/// ITEM_UNSELECT means no purchase is in progress. The others map in order to style prefs 01 to
	/// 04 and achievement slots 0 to 3.
	/// </summary>
	private enum ITEMS
	{
		ITEM_UNSELECT,
		ITEM_JACK,
		ITEM_SKELETON,
		ITEM_NINJA,
		ITEM_CRAZY
	}
	private ITEMS mSelectedItem;
	
	/// <summary>
	/// Each price is checked in checkCoin and deducted in buyItem through the same constant, so
	/// changing one line changes both.
	/// </summary>
	private const int COIN_JACK = 20;
	private const int COIN_SKELETON = 30;
	private const int COIN_NINJA = 30;
	private const int COIN_CRAZY = 30;
	
	/// <summary>
	/// Shown behind the confirm dialog and hidden again by either dialog button.
	/// </summary>
	public GameObject mMask;
	public Toast mToast;
	
	void Awake ()
	{
		mShopCtrl = GameObject.FindWithTag ("ShopController").GetComponent<ShopController> ();
		mCoinCtrl = GameObject.FindWithTag ("CoinController").GetComponent<CoinController> ();
		
		mBoughtJack = GameObject.Find ("Bought Jack");
		mBoughtSkeleton = GameObject.Find ("Bought Skeleton");
		mBoughtNinja = GameObject.Find ("Bought Ninja");
		mBoughtCrazy = GameObject.Find ("Bought Crazy");
		
		mLblJack = GameObject.Find ("Label Jack");
		mLblSkeleton = GameObject.Find ("Label Skeleton");
		mLblNinja = GameObject.Find ("Label Ninja");
		mLblCrazy = GameObject.Find ("Label Crazy");
		
		mLblJackCoin = GameObject.Find ("Label NeedCoin Jack");
		mLblSkeletonCoin = GameObject.Find ("Label NeedCoin Skeleton");
		mLblNinjaCoin = GameObject.Find ("Label NeedCoin Ninja");
		mLblCrazyCoin = GameObject.Find ("Label NeedCoin Crazy");
		
		// GameObject.Find only returns active objects, so the dialog must be active when Awake
		// runs; Start hides it afterwards.
		mDlgOkNg = GameObject.Find ("OkNgDialog");
		mLblOkNgMsg = GameObject.Find ("Label OkNgMsg");
	}
	
	void Start ()
	{
		mSelectedItem = ITEMS.ITEM_UNSELECT;
		
		NGUITools.SetActive (mDlgOkNg, false);
		
		updateBought ();
	}
	
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Reads each style's saved purchase flag. Owned styles show their Bought marker and hide their
	/// name and price labels; unowned ones only hide the marker and leave the labels as they are.
	/// </summary>
	private void updateBought ()
	{
		if (SaveManager.GetPrefBool ("pref_key_style_01", false)) {
			mBoughtJack.SetActive (true);
			NGUITools.SetActive (mLblJack, false);
			NGUITools.SetActive (mLblJackCoin, false);
		} else {
			mBoughtJack.SetActive (false);
		}
		if (SaveManager.GetPrefBool ("pref_key_style_02", false)) {
			mBoughtSkeleton.SetActive (true);
			NGUITools.SetActive (mLblSkeleton, false);
			NGUITools.SetActive (mLblSkeletonCoin, false);
		} else {
			mBoughtSkeleton.SetActive (false);
		}
		if (SaveManager.GetPrefBool ("pref_key_style_03", false)) {
			mBoughtNinja.SetActive (true);
			NGUITools.SetActive (mLblNinja, false);
			NGUITools.SetActive (mLblNinjaCoin, false);
		} else {
			mBoughtNinja.SetActive (false);
		}
		if (SaveManager.GetPrefBool ("pref_key_style_04", false)) {
			mBoughtCrazy.SetActive (true);
			NGUITools.SetActive (mLblCrazy, false);
			NGUITools.SetActive (mLblCrazyCoin, false);
		} else {
			mBoughtCrazy.SetActive (false);
		}
	}
	
	// Call from Button
	private void OnBtnJackClicked ()
	{
		// startShopping marks the purchase as open until a dialog button calls endShopping, so
		// further buy clicks are ignored meanwhile.
		if (mShopCtrl.isShopping () || SaveManager.GetPrefBool ("pref_key_style_01", false)) {
			return;
		}
		
		mShopCtrl.startShopping ();
		SoundManager.Instance.playSE ("se_btn");
		mSelectedItem = ITEMS.ITEM_JACK;
		
		checkCoin (COIN_JACK);
	}
	
	// Call from Button
	private void OnBtnSkeletonClicked ()
	{
		if (mShopCtrl.isShopping () || SaveManager.GetPrefBool ("pref_key_style_02", false)) {
			return;
		}
		
		mShopCtrl.startShopping ();
		SoundManager.Instance.playSE ("se_btn");
		mSelectedItem = ITEMS.ITEM_SKELETON;
		
		checkCoin (COIN_SKELETON);
	}
	
	// Call from Button
	private void OnBtnNinjaClicked ()
	{
		if (mShopCtrl.isShopping () || SaveManager.GetPrefBool ("pref_key_style_03", false)) {
			return;
		}
		
		mShopCtrl.startShopping ();
		SoundManager.Instance.playSE ("se_btn");
		mSelectedItem = ITEMS.ITEM_NINJA;
		
		checkCoin (COIN_NINJA);
	}
	
	// Call from Button
	private void OnBtnCrazyClicked ()
	{
		if (mShopCtrl.isShopping () || SaveManager.GetPrefBool ("pref_key_style_04", false)) {
			return;
		}
		
		mShopCtrl.startShopping ();
		SoundManager.Instance.playSE ("se_btn");
		mSelectedItem = ITEMS.ITEM_CRAZY;
		
		checkCoin (COIN_CRAZY);
	}
	
	/// <summary>
	/// If the total is below the price, only the failure dialog is shown. Otherwise the confirm
	/// dialog shows the selected item's message. An unselected item ends the purchase without any
	/// dialog.
	/// </summary>
	private void checkCoin (int val)
	{
		if (mCoinCtrl.getTotalCoin () < val) {
			mShopCtrl.showSimpleDlg ("DLG_MSG_COIN_FAILURE");
		} else {
			string localKey;
			switch (mSelectedItem) {
			case ITEMS.ITEM_JACK:
				localKey = "DLG_MSG_BUY_JACK";
				break;
			case ITEMS.ITEM_SKELETON:
				localKey = "DLG_MSG_BUY_SKELETON";
				break;
			case ITEMS.ITEM_NINJA:
				localKey = "DLG_MSG_BUY_NINJA";
				break;
			case ITEMS.ITEM_CRAZY:
				localKey = "DLG_MSG_BUY_CRAZY";
				break;
			default:
				mShopCtrl.endShopping ();
				mSelectedItem = ITEMS.ITEM_UNSELECT;
				return;
			}
			showOkNgDialog (localKey);
		}
	}
	
	/// <summary>
	/// Spends the price through subTotalCoin and uses its result as success. The style flag and its
	/// achievement flag are saved only on success, and the display and success dialog follow; a
	/// false result shows the failure dialog.
	/// </summary>
	private void buyItem ()
	{
		bool subTotalCheck;
		switch (mSelectedItem) {
		case ITEMS.ITEM_JACK:
			subTotalCheck = mCoinCtrl.subTotalCoin (COIN_JACK);
			if (subTotalCheck) {
				SaveManager.SetPrefBool ("pref_key_style_01", true);
				SaveManager.SetPrefBool (SaveManager.PREF_KEY_ACV_ITEMS [0], true);
			}
			break;
		case ITEMS.ITEM_SKELETON:
			subTotalCheck = mCoinCtrl.subTotalCoin (COIN_SKELETON);
			if (subTotalCheck) {
				SaveManager.SetPrefBool ("pref_key_style_02", true);
				SaveManager.SetPrefBool (SaveManager.PREF_KEY_ACV_ITEMS [1], true);
			}
			break;
		case ITEMS.ITEM_NINJA:
			subTotalCheck = mCoinCtrl.subTotalCoin (COIN_NINJA);
			if (subTotalCheck) {
				SaveManager.SetPrefBool ("pref_key_style_03", true);
				SaveManager.SetPrefBool (SaveManager.PREF_KEY_ACV_ITEMS [2], true);
			}
			break;
		case ITEMS.ITEM_CRAZY:
			subTotalCheck = mCoinCtrl.subTotalCoin (COIN_CRAZY);
			if (subTotalCheck) {
				SaveManager.SetPrefBool ("pref_key_style_04", true);
				SaveManager.SetPrefBool (SaveManager.PREF_KEY_ACV_ITEMS [3], true);
			}
			break;
		// With no selection this returns before any dialog or sound, and the selection stays
		// unset.
		default:
			return;
		}
		if (subTotalCheck) {
			updateBought ();
			mShopCtrl.showDialogBuySucceed ();
			mToast.ShowToast ("TOAST_MSG_ACV");
			SoundManager.Instance.playSE ("se_jingle");
		} else {
			mShopCtrl.showDialogBuyFailed ();
		}
		
		mSelectedItem = ITEMS.ITEM_UNSELECT;
	}
	
	/// <summary>
	/// TweenPosition index 0 on the dialog is the show animation used here; index 1 is the hide
	/// animation used by both buttons.
	/// </summary>
	private void showOkNgDialog (string localizeKey)
	{
		mMask.SetActive (true);
		NGUITools.SetActive (mDlgOkNg, true);
		
		UILocalize local = mLblOkNgMsg.GetComponent<UILocalize> ();
		local.key = localizeKey;
		local.Localize ();
		
		TweenPosition[] anims = mDlgOkNg.GetComponents<TweenPosition> ();
		anims [0].Reset ();
		anims [0].Play (true);
	}
	
	// Call from Button
	private void OnDlgNgBtnClicked ()
	{
		SoundManager.Instance.playSE ("se_btn");
		mMask.SetActive (false);
		
		TweenPosition[] anims = mDlgOkNg.GetComponents<TweenPosition> ();
		anims [1].Reset ();
		anims [1].Play (true);
		
		mShopCtrl.endShopping ();
		mSelectedItem = ITEMS.ITEM_UNSELECT;
	}
	
	// Call from Button
	private void OnDlgOkBtnClicked ()
	{
		// buyItem must run before the selection is cleared below, because it reads the selection
		// to pick the price and flags.
		buyItem ();
		SoundManager.Instance.playSE ("se_btn");
		mMask.SetActive (false);
		
		TweenPosition[] anims = mDlgOkNg.GetComponents<TweenPosition> ();
		anims [1].Reset ();
		anims [1].Play (true);
		
		mShopCtrl.endShopping ();
		mSelectedItem = ITEMS.ITEM_UNSELECT;
	}
}
