/*
 * Switches the achievements screen between its two tabs. Each click handler plays the button
 * sound, colours its own label white and the other gray, hides its own filter button while showing
 * the other one, and shows only its own list.
 */
using UnityEngine;

/**
 * @class UIAchievement
 * @note  実績・戦歴画面クラス
 */
public class UIAchievement : MonoBehaviour
{
	//------------------------------------------------------------
	// variable
	//------------------------------------------------------------
	// 一覧オブジェクト
	public GameObject
		mObjListAcv;
	public GameObject
		mObjListHistory;
	// フィルタボタン
	public GameObject
		mFilterBtnAcv;
	public GameObject
		mFilterBtnHistory;
	// ボタンラベル
	public UILabel
		mLblBtnAcv;
	public UILabel
		mLblBtnHistory;

	//------------------------------------------------------------
	// GameLogic
	//------------------------------------------------------------
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	//------------------------------------------------------------
	// Callback
	//------------------------------------------------------------
	// 実績ボタン押下時
	void OnBtnAcvClicked ()
	{
		SoundManager.Instance.playSE ("se_btn");
		
		// These settings mirror OnBtnHistoryClicked exactly, so either handler leaves exactly one
		// tab in the white, shown state.
		mLblBtnAcv.color = Color.white;
		mLblBtnHistory.color = Color.gray;
		
		mFilterBtnAcv.SetActive (false);
		mFilterBtnHistory.SetActive (true);
		
		mObjListAcv.SetActive (true);
		mObjListHistory.SetActive (false);
	}
	
	// 戦歴ボタン押下時
	void OnBtnHistoryClicked ()
	{
		SoundManager.Instance.playSE ("se_btn");
		
		mLblBtnAcv.color = Color.gray;
		mLblBtnHistory.color = Color.white;
		
		mFilterBtnAcv.SetActive (true);
		mFilterBtnHistory.SetActive (false);

		mObjListAcv.SetActive (false);
		mObjListHistory.SetActive (true);
	}
}
