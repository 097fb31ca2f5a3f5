/*
 * Pools three coin objects and activates a free one at each drop position. The first drop also
 * schedules a one-time coin help panel, unless the saved preference says the player has already
 * dismissed it.
 */
using UnityEngine;
using System.Collections;

public class CoinGenerator : MonoBehaviour
{	
	public HelpCoinController mHelpCoinCtrl;
	
	private GameObject mGameObjRoot;
	private ArrayList mCoins;
	private bool mIsCoinHelped;
	
	void Awake()
	{
		mGameObjRoot = GameObject.FindWithTag("GameObjectRoot");
		// Read only once here. The true value is saved by HelpCoinController when the player
		// presses OK.
		mIsCoinHelped = SaveManager.GetPrefBool("pref_help_coin", false);
	}
	
	void Start ()
	{
		createCoins();
	}
	
	void Update ()
	{	
	}
	
	void createCoins()
	{
		mCoins = new ArrayList();
		for(int i = 0; i < 3; i++) {
			// インスタンスの生成及び、パーツのセット
			GameObject clone = Prefab.Create("Prefab/GameObject/Coin", Const.DEF_POSITION, Quaternion.Euler(0, 0, 0));
			// 親に設定（管理しやすいように纏める）
			clone.transform.parent = mGameObjRoot.transform;
			clone.SetActive(false);
			mCoins.Add(clone);
		}
	}
	
	// ドロップコイン
	public void drop(Vector3 pos, Quaternion rot)
	{
		// With all three coins active the drop is skipped, but the help check below still runs.
		foreach (GameObject coin in mCoins) {
			if(coin.activeInHierarchy) continue;
			coin.transform.rotation = rot;
			coin.transform.position = pos;
			coin.SetActive(true);
			break;
		}
		// コインヘルプを初めて表示
		if(!mIsCoinHelped) {
			// The flag is set before the delayed call, so further drops within that second cannot
			// schedule the help twice.
			mIsCoinHelped = true;
			Invoke("showCoinHelp", 1);
		}
	}
	
	// ヘルプ show
	void showCoinHelp()
	{
		mHelpCoinCtrl.showHelpCoin();
	}
}
