/*
 * Controls a pooled projectile. Each activation relaunches it along the object's local up at 40
 * units per second. The first trigger contact with anything not tagged Bullet stops it, hides it
 * and sends ApplyDamage with 2. Once the hit particles finish, it deactivates the object and parks
 * it at Const.DEF_POSITION, which returns it to the pool.
 */
using UnityEngine;
using System.Collections;

public class Shuriken : MonoBehaviour
{
	private bool mIsDestroy;
	private Renderer mRendererBody;
	private Transform mTransform;
	
	public ParticleSystem mParticleHit;
	
	private float mSpeed = 40f;
	
	void Awake()
	{
		mRendererBody = GetComponent<Renderer>();
		mTransform = transform;
	}
	
	/// <summary>
	/// Reset here, not in Start, because a pooled object is enabled many times, and the previous
	/// hit hid the renderer and set mIsDestroy.
	/// </summary>
	void OnEnable()
	{
		mIsDestroy = false;
		mRendererBody.enabled = true;
		rigidbody.velocity = mTransform.up * mSpeed;
	}
	void Start ()
	{
	}
	
	void Update ()
	{
	}	
	
	// いろんなものにぶつかったとき
    // あたり判定はTRIGGERのみ
    void OnTriggerEnter(Collider other)
    {
		// mIsDestroy makes only the first contact count until the next activation.
		if(mIsDestroy || other.gameObject.tag == "Bullet") return;
		
		mIsDestroy = true;
		// 描画無効
		mRendererBody.enabled = false;
		
		rigidbody.velocity = Vector3.zero;
		StartCoroutine("ApplyDestroy");
		other.gameObject.SendMessage("ApplyDamage", 2, SendMessageOptions.DontRequireReceiver);
	}
	
	// 爆破エフェクト
	IEnumerator ApplyDestroy()
	{
		if(mParticleHit != null) {
			// Stop then Play restarts the effect even if it is still running.
			mParticleHit.Stop();
			mParticleHit.Play();
		}
		// With no particle system assigned, the object is deactivated at once.
		while (mParticleHit != null && mParticleHit.isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		gameObject.SetActive(false);
		mTransform.position = Const.DEF_POSITION;
	}
}
