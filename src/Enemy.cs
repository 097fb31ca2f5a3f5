/*
 * Drives a pooled enemy that drops in and stays airborne until its first collision with something
 * other than an enemy. After that it turns toward and walks at the player, switching to an attack
 * animation within 5 units. Damage messages lower its life until it dies; death counts the kill,
 * may drop a coin, splits a big enemy into two, sinks the body and parks it at Const.DEF_POSITION.
 * Every frame it also hides itself and its shadow outside the player's view. Life, speed and scale
 * come only from setNormal or setBig.
 */
using UnityEngine;
using System.Collections;

/**
 * @class Enemy
 * @note  敵クラス
 */
public class Enemy : MonoBehaviour
{
	//------------------------------------------------------------
	// Constant
	//------------------------------------------------------------
	// 移動開始遅延
	private const float MOVE_START_DELAY = 1.0f;
	// 回転速度
	private const float MAX_ROTATE_SPEED = 100f;
	// 回転到達時間
	private const float MIN_TIME_TO_REACH_TARGET = 0.25f;

	//------------------------------------------------------------
	// Variable
	//------------------------------------------------------------
	// 実体のオブジェクト
	public GameObject
		mShadow;
	// 死亡時パーティクル
	public ParticleSystem
		mParticleDeth;
	// デフォルト速度
	private float 
		mDefSpeed = 2.5f;
	/// <summary>
	/// Base life. A normal enemy falls to three 1-point hits or one 3-point hit; setBig doubles the
	/// life, so a big enemy needs twice that.
	/// </summary>
	private int mDefLife = 3;
	// 移動速度
	private float 
		mVelocity;
	// 位置管理
	private Transform 
		mTransform;
	// 自キャラ位置
	private Transform 
		mPlayerTransform;
	// 移動速度
	private float 
		mSpeed;
	// ライフ
	private int 
		mLife;
	// 空中フラグ
	// 初期生成から到達するまでは移動処理や当たり判定などを停止するために利用
	private bool 
		mIsAir;
	// 死亡フラグ
	private bool 
		mIsDead;
	// ダメージフラグ
	private bool 
		mIsDmg;
	// ビッグフラグ
	private bool 
		mIsBig;
	// 死亡オブジェクト消滅用フラグ
	private bool 
		mIsDown;
	// ダメージエフェクター
	private DamageEffector
		mDmgEffect;
	// 胴体ラインダー
	private Renderer
		mRendererBody;
	// シーン制御
	GameController 
		mGameCtrl;
	// 敵生成管理
	EnemyGenerator 
		mEnemyGenerator;
	// コイン生成管理
	CoinGenerator
		mCoinGenerator;
	// デフォルスケール
	Vector3
		mDefScale;
	// ビッグスケール
	Vector3 
		mBigScale;

	// Use this for initialization
	void Awake ()
	{
		mTransform = transform;
		mPlayerTransform = GameObject.FindWithTag ("Player").transform;
		mDmgEffect = GetComponent<DamageEffector> ();
		mRendererBody = GetComponent<Body> ().getRendererBody ();
		mGameCtrl = GameObject.FindWithTag ("GameController").GetComponent<GameController> (); 
		mEnemyGenerator = GameObject.FindWithTag ("EnemyGenerator").GetComponent<EnemyGenerator> (); 
		mCoinGenerator = GameObject.FindWithTag ("CoinGenerator").GetComponent<CoinGenerator> ();

		// Captured once from the prefab's scale so setNormal and setBig can switch between them on
		// every reuse. The big scale is exactly double on each axis.
		mDefScale = new Vector3(mTransform.localScale.x, mTransform.localScale.y, mTransform.localScale.z);
		mBigScale = new Vector3(mDefScale.x * 2, mDefScale.y * 2, mDefScale.z * 2);

		animation ["zombie_walk"].speed = 2.5f;
		animation ["zombie_attack"].speed = 2.5f;
		animation ["getting_hit"].speed = 3.5f;
	}

	void OnEnable ()
	{
		// Resets per-spawn state for reuse: the enemy starts airborne, hidden and without a shadow
		// in the jump animation, with physics active, and any leftover damage tint is cleared.
		// Life and speed are not touched here.
		rigidbody.isKinematic = false;
		mIsDead = false;
		mIsDmg = false;
		mIsDown = false;
		mIsAir = true;
		animation.Play ("jump");
		mShadow.SetActive (false);
		mRendererBody.enabled = false;
		mDmgEffect.endDamage ();
	}

	void OnDisable ()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 移動処理
		move ();

		// 画面外の場合非表示処理
		if ((mPlayerTransform.position - mTransform.position).sqrMagnitude <= 1600f 
            && (Vector3.Angle(mTransform.position - mPlayerTransform.position, mPlayerTransform.forward) <= 90f || (mPlayerTransform.position - mTransform.position).sqrMagnitude <= 56.25f)
        ) {
			// Shown when within 40 units (1600 is 40 squared) and either within 90 degrees of the
			// player's forward direction or within 7.5 units (56.25 squared). For example, an
			// enemy 10 units directly behind the player stays hidden.
			mRendererBody.enabled = true;

			// 影の表示非表示
			if (mShadow.activeInHierarchy) {
				// Opposite checks against Const.SHADOW_ADVENT_Y call SetActive only when the
				// height crosses it: the shadow shows at or below that height and hides above it.
				if (Const.SHADOW_ADVENT_Y < mTransform.position.y) {
					mShadow.SetActive (false);
				}
			} else {
				if (mTransform.position.y <= Const.SHADOW_ADVENT_Y) {
					mShadow.SetActive (true);
				}
			}
		} else {
			mRendererBody.enabled = false;
			mShadow.SetActive (false);
		}
	}

	//------------------------------------------------------------
	// Callback
	//------------------------------------------------------------
	// 衝突時処理
	IEnumerator OnCollisionEnter (Collision col) {
		// ゲーム開始前または出現管理場合
		if (!mIsAir || mIsDead || mIsDmg) {
			// Only the first landing matters. Once mIsAir is false, later collisions exit here,
			// and dead or stunned enemies ignore contact.
			yield break;
		}

		// Landing on another enemy does not count, so an enemy resting on one stays airborne and
		// immune to ApplyDamage.
		if (col.gameObject.tag == "Enemy") {
			yield break;
		}
		
		// 停止状態に
		if (!mIsDead && !mIsDmg) {
			animation.CrossFade("zombie_idle", 0.1f);
		}

		// 出現管理終了
		mIsAir = false;
		// mIsAir is cleared before this wait, so move starts turning and walking on the next
		// frame; the wait only delays this walk crossfade.
		yield return new WaitForSeconds(MOVE_START_DELAY);

		// 移動開始
		if (!mIsDead && !mIsDmg) {
			animation.CrossFade("zombie_walk");
		}
	}

	//------------------------------------------------------------
	// PrivateMethod
	//------------------------------------------------------------
	void move ()
	{
		// 消滅処理
		if (mIsDown) {
			// During the sinking phase set by die, the body moves straight down at half its speed.
			// A normal speed of 2.5 gives 1.25 units per second, about 1.6 units over the 1.3 s
			// wait.
			mTransform.Translate (0, -(mSpeed / 2f * Time.deltaTime), 0);
			return;
		}
		
		// 死亡時、ダメージ時、出現管理の状態の場合は移動しない
		if (mIsDead || mIsDmg || mIsAir) {
			return;
		}

		// 滑らかにPlayerの方向に回転
		Vector3 _vtarget = Quaternion.LookRotation (mPlayerTransform.position - mTransform.position).eulerAngles;
		Vector3 _vrot = mTransform.rotation.eulerAngles;
		// Only the yaw is smoothed toward the player, taking about 0.25 s and capped at 100
		// degrees per second, while pitch and roll are kept. mVelocity carries the angular speed
		// between frames.
		mTransform.rotation = Quaternion.Euler (_vrot.x, Mathf.SmoothDampAngle (_vrot.y, _vtarget.y, ref mVelocity, MIN_TIME_TO_REACH_TARGET, MAX_ROTATE_SPEED), _vrot.z);
		
		// 自分のポジションから加速度で移動
		mTransform.Translate (0, 0, mSpeed * Time.deltaTime);

		// 一定距離内に入ったら攻撃モーションに変える
		if (25f >= (mPlayerTransform.position - mTransform.position).sqrMagnitude) {
			// Within 5 units (25 is 5 squared) the enemy plays the attack animation; otherwise it
			// walks.
			animation.CrossFade("zombie_attack");
		} else {
			animation.CrossFade("zombie_walk");
		}
	}

	// 生成済み敵の初期化処理
	void ApplyDestroy ()
	{
		gameObject.SetActive (false);
		
		// トランスポームにアクセスして、座標を再定義
		mTransform.position = Const.DEF_POSITION;
	}

	// ダメージ判定時に処理
	void ApplyDamage (int val)
	{
		// Hits are ignored before landing and after death, but not during a stun. SendMessage
		// reaches every component on the object, so DamageEffector still flashes for the same hit.
		if (mIsDead || mIsAir) {
			return;
		}

		SoundManager.Instance.playSE ("se_hit");

		// ダメージ数分ダメージ判定
		mLife -= val;
		
		// ダメージ数がライフ以上の場合は死亡処理
		if (mLife <= 0) {
			// For example, a life of 3 hit by 3 drops to 0 and dies, while a hit of 1 leaves 2 and
			// only stuns.
			StartCoroutine ("die");
		} else {
			dmg ();
		}
	}

	/// <summary>
	/// Kills regardless of life or airborne state, guarded only against dying twice.
	/// </summary>
	void ApplyDead ()
	{
		if (mIsDead) {
			return;
		}

		StartCoroutine ("die");
	}

	// 死亡判定処理
	IEnumerator die ()
	{
		// Set first so the collision, damage, stun and movement code stop acting on this enemy for
		// the rest of the sequence.
		mIsDead = true;
		animation.CrossFade ("dying");
		
		if (mParticleDeth != null) {
			mParticleDeth.Play ();
		}

		// ゲーム中の場合はスコア加算処理
		if (mGameCtrl.getGameState () == GameController.GAME_STATE.PLAYING) {
			// Kill counting, coin drops and splitting happen only while the game state is PLAYING.
			mEnemyGenerator.killedEnemy ();

			// コインドロップ
			if (Random.Range (0, 100) <= 20) {
				// Random.Range with ints excludes 100, so values 0 to 20 out of 0 to 99 give a 21
				// percent drop. The coin appears 0.5 local units up, which is twice as high on a
				// big enemy.
				mCoinGenerator.drop (mTransform.TransformPoint (0, 0.5f, 0), Quaternion.Euler (Vector3.zero));
			}

			// ビッグの場合以下を出現させる処理
			if (mIsBig) {
				// A dying big enemy spawns two enemies 2 units to each side on x, at height 3.5.
				mEnemyGenerator.adventEnemy (new Vector3 (mTransform.position.x + 2f, 3.5f, mTransform.position.z));
				mEnemyGenerator.adventEnemy (new Vector3 (mTransform.position.x - 2f, 3.5f, mTransform.position.z));
			}
		}
		
		yield return new WaitForSeconds (0.2f);
		// Making the body kinematic lets move push it down through the ground without physics
		// pushing back.
		rigidbody.isKinematic = true;
		mIsDown = true;
		yield return new WaitForSeconds (1.3f);
		
		if (mParticleDeth != null) {
			mParticleDeth.Stop ();
		}
		
		gameObject.SetActive (false);
		mTransform.position = Const.DEF_POSITION;
	}

	// ダメージ処理
	void dmg ()
	{
		// Any earlier stun wait is stopped first, so repeated hits restart the full getting_hit
		// timing instead of an older wait clearing mIsDmg early.
		StopCoroutine ("WaitForAnimation");
		mIsDmg = true;
		animation.CrossFade ("getting_hit", 0.1f);
		StartCoroutine ("WaitForAnimation", animation);
	}

	IEnumerator WaitForAnimation (Animation animation)
	{
		// Waits until the Animation component reports nothing playing. The parameter is the same
		// component that dmg passes in.
		while (animation.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		// A death during the stun keeps the dying animation instead of returning to walk.
		if (mIsDead) {
			yield break;
		}

		mIsDmg = false;
		animation.CrossFade("zombie_walk");
	}

	//------------------------------------------------------------
	// Public
	//------------------------------------------------------------
	// 通常設定
	public void setNormal() {
		mIsBig = false;
		mTransform.localScale = mDefScale;
		// Life and speed are assigned only here and in setBig; OnEnable leaves them as they were.
		mLife = mDefLife;
		mSpeed = mDefSpeed;
	}
	
	// ビッグ設定
	public void setBig() {
		mIsBig = true;
		mTransform.localScale = mBigScale;
		// A big enemy gets 6 life and 2.75 speed at double scale.
		mLife = mDefLife * 2;
		mSpeed = mDefSpeed * 1.1f;
	}

	public bool isDead() {
		return mIsDead;
	}
	
	public bool isAir() {
		return mIsAir;
	}
}
