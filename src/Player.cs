/*
 * Drives the player character each frame. Keyboard axes and the on-screen joystick both move it,
 * and the space key fires through PlayerStatus and the pooled BulletGenerator. While standing
 * still, it locks on to the nearest grounded enemy and turns toward it. The style read in Start
 * selects the stats and the animation clip names used everywhere else. Damage arrives as the
 * ApplyDamage message and passes through LifeController, ending in a hit reaction or death.
 * mShooting, mIsDmg and mIsDead block animation changes while their clips play.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof (PlayerStatus))]
public class Player : MonoBehaviour
{
	const float LOCK_ON_RANGE = 5.5f;
	const float MAX_ROTATE_SPEED = 40.0f;
	const float MIN_TIME_TO_REACH_TARGET = 0.25f;
	
	public GameObject mShadow;
	public GameObject mCoinEffect;
	public GameObject mDmgFilter;
	
	private float mVelocity;
	
	private float mFireTimer;
	private VCAnalogJoystickNgui mJoystick;
	private GameController mGameCtrl;
	private LifeController mLifeCtrl;
	private StyleController mStyleCtrl;
	private BulletGenerator mBulletGenerator;
	private GameObject mTarget;
	
	private Transform mTransform;
	private Transform mLockOnPointTransform;
	
	private bool mShooting;
	private bool mIsDead;
	private bool mIsDmg;
	private bool mIsLockOn;
	
	// Anim
	private string mAnmIdle;
	private string mAnmWalk;
	private string mAnmRun;
	private string mAnmAtk;
	private string mAnmDmg;
	private string mAnmDie;
	
	private Vector3 mDefPosition;
	
	// ステータス
	private PlayerStatus mStatus;
	
	void Awake()
	{
		mGameCtrl = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		mLifeCtrl = GameObject.FindWithTag("LifeController").GetComponent<LifeController>();
		mStyleCtrl = GameObject.FindWithTag("StyleController").GetComponent<StyleController>();
		mBulletGenerator = GameObject.FindWithTag("BulletGenerator").GetComponent<BulletGenerator>();
		mStatus = GetComponent<PlayerStatus>();
		mTransform = transform;
		mLockOnPointTransform = GameObject.Find("LockOnPoint").transform;
	}
	
	void Start ()
	{
		mDefPosition = mTransform.position;
		chnageStyle();
	}
	
	void Update ()
	{
		// Both inputs are applied every frame, so using keys and the joystick together moves the
		// player twice.
		bool isMovingHardKey = moveOnHardKey();
		bool isMovingJoystick = moveOnJoystick();
		
		shootOnHardKey();
		
		// Lock-on runs only on frames when neither input moved the player, and any movement drops
		// the current target.
		if(!isMovingHardKey && !isMovingJoystick) {
			lockOn();
		} else {
			mIsLockOn = false;
			mTarget = null;
		}
		// Clamps the local height to at most 1.
		if(1.0f < mTransform.localPosition.y) {
			mTransform.localPosition = new Vector3(mTransform.localPosition.x, 1.0f , mTransform.localPosition.z);
		}
		// 影
		if(mShadow.activeInHierarchy) {
			if(Const.SHADOW_ADVENT_Y < mTransform.localPosition.y) {
				mShadow.SetActive(false);
			}
		} else {
			if(mTransform.localPosition.y <= Const.SHADOW_ADVENT_Y) {
				mShadow.SetActive(true);
			}
		}
	}
	
	void chnageStyle()
	{
		// updateStyle runs first so that getNowStyle returns the refreshed style. The clip names
		// chosen below must match the ones PlayerStatus.updateStatus adjusts.
		mStyleCtrl.updateStyle();
		mStatus.updateStatus(mStyleCtrl.getNowStyle());
		switch(mStyleCtrl.getNowStyle()) {
		case BulletGenerator.BULLET_STYLE.SHURIKEN:
			mAnmIdle = "idle";
			mAnmWalk = "walk";
			mAnmRun = "run";
			mAnmAtk = "throwing";
			mAnmDmg = "getting_hit";
			mAnmDie = "dying";
			break;
		case BulletGenerator.BULLET_STYLE.NICHIVSAVVA:
			mAnmIdle = "fighting_idle";
			mAnmWalk = "fighting_moving_front";
			mAnmRun = "run";
			mAnmAtk = "combo_punch_1";
			mAnmDmg = "fighting_getting_hit";
			mAnmDie = "fighting_dying";
			break;
		default:
			mAnmIdle = "gun_idle";
			mAnmWalk = "gun_walk";
			mAnmRun = "gun_run";
			mAnmAtk = "shooting_gun";
			mAnmDmg = "getting_hit";
			mAnmDie = "dying";
			break;
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "Enemy") {
			// Touching an enemy that reports dead does no harm.
			if(col.gameObject.GetComponent<Enemy>().isDead()) return;
			BroadcastMessage("ApplyDamage", 1);
		}
	}
	// キー操作
	private bool moveOnHardKey()
	{
		float vertical = Input.GetAxis("Vertical");
		float horizontal = Input.GetAxis("Horizontal");
		return move(vertical, horizontal);
	}
	
	// バーチャルパッド
	private bool moveOnJoystick()
	{
		// The joystick is looked up lazily on the first PLAYING frame, so it need not exist at
		// Awake.
		if(mGameCtrl.getGameState() != GameController.GAME_STATE.PLAYING) {
			return false;
		}
		if(mJoystick == null) {
			mJoystick = GameObject.FindWithTag("AnalogJoystick").GetComponent<VCAnalogJoystickNgui>();
		}
		float vertical = mJoystick.AxisY;
		float horizontal = mJoystick.AxisX;
		return move(vertical, horizontal);
	}
	
	// シュリケン発射
	private void shootOnHardKey()
	{
		if(Input.GetKey("space")) {
			bulletFire();
		}
	}
	
	// 移動
	private bool move(float vertical, float horizontal)
	{
		if(mIsDead) return false;
		
		// While the attack clip plays, forward and back input is zeroed, so the player can turn
		// but not advance.
		if(mShooting) vertical = 0;
		// 入力しきい値(左右無効ゾーン)
		if(0 < horizontal && horizontal < 0.2f) horizontal = 0; 
		if(horizontal < 0 && -0.2f < horizontal) horizontal = 0; 
		
		// アニメーション
		if(vertical == 0 && horizontal == 0) {
			changeAnimation(mAnmIdle, 0.3f);
			return false;
		}
		else if(vertical < 0.8f) {
			if(!mShooting) changeAnimation(mAnmWalk, 0.3f);
		} else {
			if(!mShooting) changeAnimation(mAnmRun, 0.3f);
		}
		
		// 移動量
		float moveVelocity = (0 < vertical)? vertical * mStatus.mFrontSpeed : vertical * mStatus.mBackSpeed;
		// 回転量
		float rotateVelocity = horizontal * mStatus.mRotSpeed;
		
		// 座標
		mTransform.Translate(0, 0, moveVelocity * Time.deltaTime);
		// 向き
		mTransform.Rotate(new Vector3(0, rotateVelocity * Time.deltaTime,0));
		
		return true;
	}
	
	// 弾発射
	public void bulletFire()
	{
		if(mIsDead) return;
		
		// The timer counts down only on frames that ask to fire, and it starts at zero. So the
		// first press fires at once, and holding fire gives one shot per mFireInterval.
		mFireTimer -= Time.deltaTime;
		if(mFireTimer <= 0.0f) {
			// This call comes before mShooting is set, because changeAnimation refuses to play
			// while shooting.
			changeAnimation(mAnmAtk, 0.1f);
			mShooting = true;
			StartCoroutine(WaitForShootingAnimation(animation));
			mFireTimer = mStatus.mFireInterval;
			mStatus.fire(mBulletGenerator, mStyleCtrl.getNowStyle());
		}
	}
	// アニメーション
	private void changeAnimation(string animName, float speed)
	{
		if(mShooting || mIsDmg || mIsDead) return;
		animation.CrossFade(animName, speed);
	}
	
	IEnumerator WaitForShootingAnimation(Animation animation)
	{
		while (animation.isPlaying) {
			yield return null;
		}
		// Cleared only once the Animation component reports no clip playing at all.
		mShooting = false;
	}
	
	// ダメージ
	void ApplyDamage(int val)
	{
		// Outside PLAYING, damage is ignored entirely. During PLAYING the sound and the filter
		// flash happen even when the hit is then ignored because the player is dead or mid-hit,
		// which makes the player invulnerable while the hit clip plays.
		if(mGameCtrl.getGameState() != GameController.GAME_STATE.PLAYING) return;
		SoundManager.Instance.playSE("se_dmg");
		StartCoroutine(showDmgFilter());
		if(mIsDead || mIsDmg) return;
		// damage returns true when life reaches zero, and the player then dies instead of
		// flinching.
		bool isZero = mLifeCtrl.damage();
		if(isZero) {
			die();
		} else {
			dmg();
		}
	}
	
	IEnumerator showDmgFilter()
	{
		NGUITools.SetActive(mDmgFilter, true);
		yield return new WaitForSeconds(0.1f);
		NGUITools.SetActive(mDmgFilter, false);
	}
	
	// 死
	private void die()
	{
		mIsDead = true;
		animation.CrossFade(mAnmDie);
		// A kinematic rigidbody stops physics from moving the dead body.
		mTransform.rigidbody.isKinematic = true;
		
		// エフェクト魂
		Prefab.Create("Prefab/Particle/CFXM2_SoulsEscape", mTransform.TransformPoint(0, 0.75f, 0), Quaternion.Euler(270, 0, 0));
		
		// The spiral comes from a MainCamera component that must sit on a child of the player.
		GetComponentInChildren<MainCamera>().startSpiral();
	}
	
	// ダメージ
	private void dmg()
	{
		mIsDmg = true;
		animation.CrossFade(mAnmDmg, 0.1f);
		StartCoroutine(WaitForDmgAnimation(animation));
	}
	
	IEnumerator WaitForDmgAnimation(Animation animation)
	{
		while (animation.isPlaying) {
			yield return null;
		}
		mIsDmg = false;
	}
	
	// エネミーロックオンビルボード
	private void lockOn()
	{
		// A locked target is kept until it is destroyed or reports dead, even if it leaves
		// LOCK_ON_RANGE.
		if(mIsLockOn) {
			if(mTarget == null || mTarget.GetComponent<Enemy>().isDead()) {
				mIsLockOn = false;
				mTarget = null;
				return;
			}
			//=====移動平均でよさげに回転させる=====smoothDampAngle
			Vector3 rot_target = Quaternion.LookRotation( (mTarget.transform.TransformPoint(0.5f, 0, 0) - mTransform.position) ).eulerAngles;
			Vector3 rot_my = mTransform.rotation.eulerAngles;

			mTransform.rotation = Quaternion.Euler (rot_my.x, 
		        Mathf.SmoothDampAngle (rot_my.y, rot_target.y, ref mVelocity, MIN_TIME_TO_REACH_TARGET, MAX_ROTATE_SPEED), 
		        rot_my.z);
			//=====移動平均でよさげに回転させる=====smoothDampAngle
		} else {
			GameObject near_obj = null;
			// The search sphere has radius 5.5 around LockOnPoint, but candidates are ranked by
			// squared distance to the player.
			Collider[] col = Physics.OverlapSphere(mLockOnPointTransform.position, LOCK_ON_RANGE);
			foreach(Collider other in col) {
				GameObject targetObj = other.gameObject;
				if(targetObj.tag == "Enemy") {
					Enemy enemy = targetObj.GetComponent<Enemy>();
					// Dead and airborne enemies are skipped.
					if(enemy.isDead() || enemy.isAir()) continue;
					// 距離を求める
					// 空を飛んでいる敵は対象外
					float distance = (mTransform.position - targetObj.transform.position).sqrMagnitude;
					// 1e10 acts as infinity, so the first valid enemy always becomes the nearest.
					float near_distance = (near_obj == null)?1e10f:(mTransform.position - near_obj.transform.position).sqrMagnitude;
					if(distance < near_distance) {
						near_obj = targetObj;
					}
				}
			}
			if(near_obj == null) {
				return;
			}
			mTarget = near_obj;
			mIsLockOn = true;
		}
	}
	
	void ApplyDestroy()
	{
		// Puts the player back at its starting position and costs one life.
		mTransform.position = mDefPosition;
		SendMessage("ApplyDamage", 1, SendMessageOptions.DontRequireReceiver);
	}
	// コインに触ったとき
	void GetCoin()
	{
		SoundManager.Instance.playSE("se_coin");
		// The coroutine is started by name.
		StartCoroutine("coinEffect");
	}
	
	// コインエフェクト
	IEnumerator coinEffect()
	{
		// Without a coin effect assigned, only the sound plays.
		if(mCoinEffect == null) yield break;
		mCoinEffect.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		mCoinEffect.SetActive(false);
	}
}
