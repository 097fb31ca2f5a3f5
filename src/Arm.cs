/*
 * Moves a pooled projectile forward at 10 units per second. If it hits nothing, it deactivates
 * after 0.25 s (about 2.5 units of travel) and parks at Const.DEF_POSITION. A trigger contact with
 * anything not tagged Bullet stops it, sends ApplyDamage with 3 to the object hit, and releases it
 * once the hit particle finishes.
 */
using UnityEngine;
using System.Collections;

/**
 * @class Arm
 * @note  自キャラの左右の銃身クラス.
 */
public class Arm : MonoBehaviour
{
	//------------------------------------------------------------
	// Variable
	//------------------------------------------------------------
	// 無効化管理用タイマー
	private float	mTimer;
	// 破壊フラグ
	private bool	mIsDestroy;
	// 移動速度
	private float	mTranslation = 10f;
	// 位置管理
	private Transform	mTransform;
	// 着弾時パーティクル
	public ParticleSystem
		mParticleHit;

	// Use this for initialization
	void Awake ()
	{
		mTransform = transform;
	}

	void OnEnable ()
	{
		// Reset on every activation so a reused object gets its full 0.25 s lifetime again.
		mTimer = 0.25f;
		mIsDestroy = false;
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (mIsDestroy) {
			return;
		}

		// 移動
		mTransform.Translate (0, 0, mTranslation * Time.deltaTime);

		// 一定時間経過後初期化
		mTimer -= Time.deltaTime;
		if (mTimer <= 0f) {
			gameObject.SetActive (false);
			// トランスポームにアクセスして、座標を再定義
			mTransform.position = Const.DEF_POSITION;
		}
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

		// Set first so later contacts are ignored and Update's movement and timer stop while the
		// hit effect plays.
		mIsDestroy = true;
		StartCoroutine ("ApplyDestroy");

		// 衝突判定してき側のApplyDamageを呼び出し
		other.gameObject.SendMessage ("ApplyDamage", 3,  SendMessageOptions.DontRequireReceiver);
	}

	//------------------------------------------------------------
	// PrivateMethod
	//------------------------------------------------------------
	// 無効化及び位置初期化処理
	IEnumerator ApplyDestroy() {
		if (mParticleHit != null) {
			// Stop before Play restarts the particle from its beginning, even if it is still
			// running from an earlier hit.
			mParticleHit.Stop ();
			mParticleHit.Play ();
		}

		while (mParticleHit != null && mParticleHit.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		gameObject.SetActive (false);
		
		// トランスポームにアクセスして、座標を再定義
		mTransform.position = Const.DEF_POSITION;
	}	
}
