using UnityEngine;

/// <summary>
/// リザルトの共有ボタン
/// </summary>
public class SnsTwitterController : MonoBehaviour
{
	// 共有ボタン（表示するまで非表示）
	public GameObject mBtnShare;

	// ボタンを表示
	public void setActiveBtn ()
	{
		mBtnShare.SetActive (true);
	}
}
