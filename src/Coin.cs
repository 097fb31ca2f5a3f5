/*
 * Handles a pooled coin that counts down 3 seconds, then blinks its renderer every 0.1 s for 2.2 s
 * and deactivates, so an untouched coin lasts about 5.2 s. Throughout, including while blinking,
 * it turns toward the player and moves at 10 units per second whenever it is within 2.5 units.
 * Touching the Player ends the blink, sends GetCoin to the player, adds one to the
 * CoinController's stage count, and parks the coin at Const.DEF_POSITION. Awake finds the
 * CoinController and Player by tag, so both must exist when a coin is first created.
 */
using UnityEngine;
using System.Collections;

/**
 * @class Coin
 * @note  コインクラス
 */
public class Coin : MonoBehaviour
{
	//------------------------------------------------------------
	// Constant
	//------------------------------------------------------------
	// 移動速度
	private const float SPEED = 10f;
	// プレイヤーに向かう距離
	private const float MOVE_DISTANCE = 2.5f;
	
	//------------------------------------------------------------
	// Variable
	//------------------------------------------------------------
	// 消滅時間
	private float
		mDestroyTime = 3f;
	// 破壊フラグ
	private bool
		mIsDestroy;
	// 描画
	private Renderer
		mRendererBody;
	// コイン管理
	private CoinController
		mCoinCtrl;
	// 位置管理
	private Transform
		mTransform;
	// 自キャラ位置
	private Transform
		mPlayerTransform;

	// Use this for initialization
	void Awake ()
	{
		mRendererBody = GetComponent<Renderer> ();
		mCoinCtrl = GameObject.FindWithTag("CoinController").GetComponent<CoinController>();
		mTransform = transform;
		mPlayerTransform = GameObject.FindWithTag ("Player").transform;
	}

	void OnEnable() {
		// Reset on each activation. The renderer is re-enabled because a pickup in the middle of
		// the blink can leave it hidden.
		mDestroyTime = 3f;
		mIsDestroy = false;
		mRendererBody.enabled = true;
	}	

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// 自キャラに向かう移動
		if ((mPlayerTransform.position - mTransform.position).sqrMagnitude <= MOVE_DISTANCE * MOVE_DISTANCE) {
			// The squared distance is compared with 2.5 squared (6.25) to avoid a square root.
			// LookAt points the local z axis at the player, so Translate then moves straight
			// toward it.
			mTransform.LookAt (mPlayerTransform.position);
			mTransform.Translate (0f, 0f, SPEED * Time.deltaTime);
		}

		// This check comes after the attraction so that a fading coin can still be pulled in and
		// collected.
		if (mIsDestroy) {
			return;
		}

		mDestroyTime -= Time.deltaTime;

		// 消滅開始
		if (mDestroyTime <= 0f) {
			// The flag makes sure the blink coroutine is started only once per activation.
			mIsDestroy = true;
			StartCoroutine ("FadeOutCoroutine");
		}
	}

	//------------------------------------------------------------
	// Callback
	//------------------------------------------------------------
	// 衝突時処理
	void OnTriggerEnter(Collider col) {
		// Playerタグ以外は除外
		if (col.tag != "Player") {
			return;
		}
		
		// Stopping by name matches the blink coroutine, which was started with its name string.
		StopCoroutine ("FadeOutCoroutine");

		// 衝突判定してき側のGetCoinを呼び出し
		col.SendMessage ("GetCoin",  SendMessageOptions.DontRequireReceiver);
		mCoinCtrl.addStageCoin (1);

		// Code after SetActive(false) still runs here, so the coin is parked at Const.DEF_POSITION
		// for reuse.
		gameObject.SetActive (false);
		
		// トランスポームにアクセスして、座標を再定義
		mTransform.position = Const.DEF_POSITION;
	}

	//------------------------------------------------------------
	// PrivateMethod
	//------------------------------------------------------------
	// フェードアウト処理
	IEnumerator FadeOutCoroutine() {
		#region バグ回避のためだけの冗長処理
		// There are twenty-two 0.1 s waits with alternating renderer states, ending visible,
		// before release.
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = false;
		yield return new WaitForSeconds (0.1f);
		renderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		#endregion
		
		// 無効化及び位置初期化処理
		gameObject.SetActive (false);
		
		// トランスポームにアクセスして、座標を再定義
		mTransform.position = Const.DEF_POSITION;
	}
}
