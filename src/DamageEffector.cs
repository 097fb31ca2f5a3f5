/*
 * Flashes a renderer red and plays a blood particle when an ApplyDamage message arrives, then
 * restores the colour captured in Start after 0.2 s. While the flag is set, Update scales red by
 * the absolute value of sin(15t), a pulse that repeats about every 0.21 s, so each hit shows
 * roughly one pulse. endDamage can also be called from outside to cancel the tint.
 */
using UnityEngine;
using System.Collections;

/**
 * @class DamageEffector
 * @note  ダメージエフェクトクラス
 */
public class DamageEffector : MonoBehaviour
{
	//------------------------------------------------------------
	// Variable
	//------------------------------------------------------------
	// エフェクトフラグ
	private bool 	mEffectFlg;
	// 色
	private Color 	mOriginalColor;
	// 体
	public Renderer mRendererBody;
	//パーティクル
	public ParticleSystem
		mParticleBlood;

	void Awake() {
	}

	// Use this for initialization
	void Start ()
	{
		if(mRendererBody == null){
			return;
		}

		// Captured once, so endDamage always returns to this startup colour.
		mOriginalColor = mRendererBody.material.color;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// エフェクト設定なし場合はなにもしない
		if (!mEffectFlg || mRendererBody == null) {
			return;
		}

		// エフェクト中の場合は点滅
		mRendererBody.material.color = Color.red * Mathf.Abs (Mathf.Sin (15.0f * Time.time));
	}

	//------------------------------------------------------------
	// Callback
	//------------------------------------------------------------
	// ダメージ時の処理
	void ApplyDamage (int val)
	{
		// ダメージエフェクト表示
		mEffectFlg = true;

		// 待機
		StartCoroutine(WaitForDamage ());

		if (mParticleBlood != null) {
			mParticleBlood.Stop ();
			mParticleBlood.Play ();
		}
	}
	
	//------------------------------------------------------------
	// PrivateMethod
	//------------------------------------------------------------
	// ダメージ時の待機処理
	IEnumerator WaitForDamage() {
		// Each hit starts its own wait, so after quick repeated hits the first wait to finish ends
		// the flash.
		yield return new WaitForSeconds (0.2f);
		endDamage ();
	}

	//------------------------------------------------------------
	// Public
	//------------------------------------------------------------
	// ダメージ取り消し処理
	public void endDamage() {
		// ダメージエフェクト解除
		if (mEffectFlg) {
			mEffectFlg = false;
			
			// いずれ元の色に戻す
			if (mRendererBody != null) {
				mRendererBody.material.color = mOriginalColor;
			}
		}
	}
}
