/*
 * Flies a grenade forward while it climbs and then falls. It detonates when it drops below local
 * height -1 or touches anything not tagged "Bullet". Detonation hides the body, plays the
 * particles and sound, and sends ApplyDamage 3 to every "Enemy" collider within DMG_RANGE. It then
 * waits for the particles to finish before deactivating and repositioning the object. OnEnable
 * resets the flags so the object can be reused.
 */
using UnityEngine;
using System.Collections;

public class Grenade : MonoBehaviour {

	private const float DMG_RANGE = 4f;

	private bool mIsUp;
	private bool mIsDestroy;

	private Renderer mRendererBody;
	private Transform mTransform;

	private float mTranslationZ = 9f;
	private float mTranslationY = 10f;

	public ParticleSystem mParticleBom;

	/** 初期化 */
	void Awake () {
		mRendererBody = GetComponent<Renderer>();
		mTransform = transform;
	}
	
	/** 表示時初期化 */
	void OnEnable () {
		mIsUp = true;
		mIsDestroy = false;
		mRendererBody.enabled = true;
	}

	void Start () {
	
	}

	void Update () {

		// Set on detonation, so later frames and triggers never start a second ApplyDestroy.
		if (mIsDestroy) return;
		
		if (mTransform.localPosition.y < -1f) {
			StartCoroutine("ApplyDestroy");
			return;
		}

		// With mTranslationY 10, the climb ends once local y exceeds 5, and the grenade then
		// descends at 10 per second.
		if (mTranslationY / 2f < mTransform.localPosition.y) {
			mIsUp = false;
		}
		
		float vertical = mIsUp ? mTranslationY : -mTranslationY;

		mTransform.Translate(0,
							 vertical * Time.deltaTime,
							 mTranslationZ * Time.deltaTime);

	}

	/** 接触時 */
	void OnTriggerEnter (Collider other) {
		if (mIsDestroy || other.gameObject.tag == "Bullet") return;
		StartCoroutine("ApplyDestroy");
	}

	/** 消滅時処理 */
	IEnumerator ApplyDestroy () {

		mIsDestroy = true;
		mRendererBody.enabled = false;
		
		if (mParticleBom != null) {
			mParticleBom.Stop();
			mParticleBom.Play();
		}
		
		SoundManager.Instance.playSE("se_bom");

		// 範囲内の敵を抽出し、ダメージを与える
		Collider[] colliders = Physics.OverlapSphere(mTransform.position, DMG_RANGE);
		foreach (Collider col in colliders) {
			if (col.gameObject.tag == "Enemy") {
				col.gameObject.SendMessage("ApplyDamage", 3, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		while (mParticleBom != null && mParticleBom.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		gameObject.SetActive(false);
		mTransform.position = Const.DEF_POSITION;
	}
}
