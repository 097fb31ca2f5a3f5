/*
 * Launches a pooled bullet through its Rigidbody at 50 units per second along the direction it
 * faces at the moment it is activated, so its rotation has to be set before SetActive(true). On a
 * trigger contact with anything not tagged Bullet it hides and stops, then sends ApplyDamage with
 * 1. After the hit particle ends, it deactivates and parks at Const.DEF_POSITION.
 */
using UnityEngine;
using System.Collections;

/**
 * @class Bullet
 * @note  弾クラス
 */
public class Bullet : MonoBehaviour
{
	//------------------------------------------------------------
	// Variable
	//------------------------------------------------------------
	// 移動速度
	private float
		mSpeed = 50f;
	// 破壊フラグ
	private bool
		mIsDestroy;
	// 描画
	private Renderer
		mRendererBody;
	// 位置管理
	private Transform
		mTransform;
	// パーティクル
	public ParticleSystem
		mParticleHit;

	// Use this for initialization
	void Awake ()
	{
		mRendererBody = GetComponent<Renderer> ();
		mTransform = transform;
	}

	void OnEnable() {
		rigidbody.velocity = mTransform.forward * mSpeed;
		mIsDestroy = false;
		// Shown again on reuse, because a hit hides the renderer.
		mRendererBody.enabled = true;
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
	// Callback
	//------------------------------------------------------------
	// 衝突時処理
	void OnTriggerEnter(Collider other) {
		// Bulletタグのものは除外
		if (mIsDestroy || other.gameObject.tag == "Bullet") {
			return;
		}
			
		mIsDestroy = true;
		mRendererBody.enabled = false;
		rigidbody.velocity = Vector3.zero;

		StartCoroutine ("ApplyDestroy");

		// 衝突判定してき側のApplyDamageを呼び出し
		other.gameObject.SendMessage ("ApplyDamage", 1,  SendMessageOptions.DontRequireReceiver);
	}
		
	//------------------------------------------------------------
	// PrivateMethod
	//------------------------------------------------------------
	// 無効化及び位置初期化処理
	IEnumerator ApplyDestroy() {
		if (mParticleHit != null) {
			mParticleHit.Stop ();
			mParticleHit.Play ();
		}
		
		// With no particle assigned the loop is skipped and the bullet is released in the same
		// frame as the hit.
		while (mParticleHit != null && mParticleHit.isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		
		// The position reset below still runs, because deactivation only stops a coroutine at its
		// next yield.
		gameObject.SetActive (false);
		
		// トランスポームにアクセスして、座標を再定義
		mTransform.position = Const.DEF_POSITION;
	}
}
