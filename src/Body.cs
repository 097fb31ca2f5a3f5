using UnityEngine;

/**
 * @class Body
 * @note  体クラス
 */
public class Body : MonoBehaviour {
	public Renderer mRendererBody;

	// 体格納用レンダラー取得用
	public Renderer getRendererBody() {
		// Enemy reads this in Awake to toggle its visibility.
		return mRendererBody;
	}
}
