/*
 * Rebuilds the history list under an NGUI grid on Awake or on demand. It destroys the grid's
 * children and creates one item per key in SaveManager.PREF_KEY_HISTORY_ITEMS. Each item gets a
 * 1-based HISTORY_n title and the saved integer, which defaults to 0. The items are then parented
 * to the grid, linked to the draggable panel and laid out.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * @class SclollListHistory
 * @note  戦歴スプライト一覧スクロールビュー管理クラス
 *
 *        <動作仕様>
 *        ドラッグスクロール
 */
public class SclollListHistory : MonoBehaviour
{
	// スクロールリストアイテム
	public GameObject mObjScrollListItemHistory;
	// グリッド
	public GameObject mObjGrid;
	// ドラッグスクロールパネル
	public UIDraggablePanel mDragPnl;

	// アイテム一覧
	private List<GameObject> mListItems;

	//------------------------------------------------------------
	// GameLogic
	//------------------------------------------------------------
	// Use this for initialization
	void Awake ()
	{
		// スクロールリストを更新
		UpdateScrollList ();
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
	// PublicMethod
	//------------------------------------------------------------
	// スクロールリストを更新
	public void UpdateScrollList() {
		if (mObjScrollListItemHistory == null) {
			return;
		}

		// アイテム削除
		foreach (Transform child in mObjGrid.GetComponentsInChildren<Transform>()) {
			// The grid itself appears in GetComponentsInChildren and must not be destroyed.
			if (child.gameObject == mObjGrid) {
				continue;
			}

			Destroy (child.gameObject);
		}

		mListItems = null;
		mListItems = new List<GameObject> ();
		
		for (int idx = 0; idx < SaveManager.PREF_KEY_HISTORY_ITEMS.Length; ++idx) {
			GameObject ins = (GameObject)Instantiate (mObjScrollListItemHistory);

			string title = "HISTORY_" + (idx + 1);
			int value = SaveManager.GetPrefInt (SaveManager.PREF_KEY_HISTORY_ITEMS [idx], 0);
			ins.GetComponent<HistoryListItem> ().SetValue (title, value);

			mListItems.Add (ins);
		}
	
		foreach (GameObject ins in mListItems) {
			// Reparenting keeps the world scale, hence the reset to one.
			ins.transform.parent = mObjGrid.transform;
			ins.transform.localScale = Vector3.one;
			// Linking each item to the panel lets a drag on the item scroll the list.
			ins.GetComponent<UIDragPanelContents> ().draggablePanel = mDragPnl;
		}

		mObjGrid.GetComponent<UIGrid> ().Reposition ();
	}
}
