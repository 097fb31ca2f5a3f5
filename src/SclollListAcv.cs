/*
 * Rebuilds the achievement list under an NGUI grid on Awake or on demand. It destroys the grid's
 * children and creates one item per key in SaveManager.PREF_KEY_ACV_ITEMS with its saved cleared
 * flag. The new items are then attached to the grid and the draggable panel, and the grid is laid
 * out.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * @class SclollListAcv
 * @note  実績スプライト一覧スクロールビュー管理クラス
 *
 *        <動作仕様>
 *        ドラッグスクロール
 */
public class SclollListAcv : MonoBehaviour
{
	// スクロールリストアイテム
	public GameObject mObjScrollListItemAcv;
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
		if (mObjScrollListItemAcv == null) {
			return;
		}

		// アイテム削除
		foreach (Transform child in mObjGrid.GetComponentsInChildren<Transform>()) {
			// GetComponentsInChildren includes the grid's own Transform, so it is skipped to keep
			// the grid itself alive.
			if (child.gameObject == mObjGrid) {
				continue;
			}

			Destroy (child.gameObject);
		}

		mListItems = null;
		mListItems = new List<GameObject> ();

		bool isAcv = true;

		for (int idx = 0; idx < SaveManager.PREF_KEY_ACV_ITEMS.Length; ++idx) {
			GameObject ins = (GameObject)Instantiate (mObjScrollListItemAcv);

			// isAcv stays true only while every earlier item is cleared. In that case the last key
			// is saved as cleared before it is read; for example, with five keys and the first
			// four cleared, the fifth shows as cleared.
			if (idx == SaveManager.PREF_KEY_ACV_ITEMS.Length - 1 && isAcv) {
				SaveManager.SetPrefBool (SaveManager.PREF_KEY_ACV_ITEMS [SaveManager.PREF_KEY_ACV_ITEMS.Length - 1], true);
			}

			string strNo = "ACV_" + (idx + 1);
			bool isCleared = SaveManager.GetPrefBool (SaveManager.PREF_KEY_ACV_ITEMS [idx], false);

			ins.GetComponent<AcvListItem> ().SetValue (strNo, isCleared);
	
			mListItems.Add (ins);

			if (!isCleared) {
				isAcv = false;
			}
		}

		foreach (GameObject ins in mListItems) {
			// Setting parent keeps the world scale, so the local scale is reset to one to match
			// the grid.
			ins.transform.parent = mObjGrid.transform;
			ins.transform.localScale = Vector3.one;
			ins.GetComponent<UIDragPanelContents> ().draggablePanel = mDragPnl;
		}

		mObjGrid.GetComponent<UIGrid> ().Reposition ();
	}
}
