/*
 * Holds per-style stat tables indexed by the BULLET_STYLE constant. updateStatus copies one
 * style's values into the public speed and fire-interval fields that Player reads, sets the clip
 * playback speeds, and shows the gun or the shuriken model. fire plays the style's sound and
 * requests that style's shot pattern from BulletGenerator, from a point in front of the player.
 * Player calls updateStatus once in Start and fire on each shot.
 */
using UnityEngine;

public class PlayerStatus : MonoBehaviour
{
	// 定数 Start---------------------
	private const float BASE_FRONT_SPEED = 7.0f;
	private const float BASE_BACK_SPEED = 5.0f;
	private const float BASE_FIRE_INTERVAL = 0.25f;
	private const float BASE_ANIM = 1.0f;
	// 定数 End-----------------------
	
	// 子！
	public GameObject mGun;
	public GameObject mShuriken;
	
	[HideInInspector]
	public float mFrontSpeed;
	[HideInInspector]
	public float mBackSpeed;
	[HideInInspector]
	public float mRotSpeed = 90.0f;
	[HideInInspector]
	public float mFireInterval = BASE_FIRE_INTERVAL;
	
	private Transform mTransform;
	
	/// <summary>
	/// Each table has one entry per style in BULLET_STYLE order: NORMAL, SPREAD, BLAST, SHURIKEN,
	/// NICHIVSAVVA. A style outside 0 to 4 throws IndexOutOfRangeException in updateStatus. Forward
	/// speeds work out to 7, 7, 5.95, 10.5 and 8.75.
	/// </summary>
	private static float[] FRONT_SPEED = {
		BASE_FRONT_SPEED,
		BASE_FRONT_SPEED,
		BASE_FRONT_SPEED * 0.85f,
		(float)(BASE_FRONT_SPEED * 1.5),
		(float)(BASE_FRONT_SPEED * 1.25),
	};
	
	private static float[] BACK_SPEED = {
		BASE_BACK_SPEED,
		BASE_BACK_SPEED,
		(float)(BASE_BACK_SPEED * 0.85),
		(float)(BASE_BACK_SPEED * 1.5),
		(float)(BASE_BACK_SPEED * 1.25)
	};
	
	private static float[] MOVE_ANIM_SPEED = {
		BASE_ANIM,
		BASE_ANIM,
		(float)(BASE_ANIM * 0.85),
		(float)(BASE_ANIM * 1.5),
		(float)(BASE_ANIM * 1.25)
	};
	
	/// <summary>
	/// Intervals are 0.2 seconds for NORMAL (5 shots a second), about 0.333 for SPREAD (3 a
	/// second), 0.5 for BLAST (2 a second), and 0.25 for SHURIKEN and NICHIVSAVVA (4 a second).
	/// </summary>
	private static float[] FIRE_INTERVAL = {
		(float)(BASE_FIRE_INTERVAL * 0.8),
		(float)(BASE_FIRE_INTERVAL * 4 / 3),
		(float)(BASE_FIRE_INTERVAL * 2),
		BASE_FIRE_INTERVAL,
		BASE_FIRE_INTERVAL
	};
	
	/// <summary>
	/// Playback rates for the attack clip. A faster clip ends sooner, and Player blocks movement
	/// until it ends, so these also set how long the player is held in place.
	/// </summary>
	private static float[] FIRE_ANIM_SPEED = {
		(float)(BASE_ANIM * 5),
		(float)(BASE_ANIM * 3),
		(float)(BASE_ANIM * 2),
		(float)(BASE_ANIM * 2.5),
		(float)(BASE_ANIM * 2)
	};
	
	void Awake()
	{
		mTransform = transform;
	}
	
	// ステータス更新
	public void updateStatus(int style)
	{
		mFrontSpeed = FRONT_SPEED[style];
		mBackSpeed = BACK_SPEED[style];
		mFireInterval = FIRE_INTERVAL[style];
		// The clip names here must match those Player.chnageStyle picks for the same style.
		// NORMAL, SPREAD and BLAST share the gun clips through the default branch.
		switch(style) {
		case BulletGenerator.BULLET_STYLE.SHURIKEN:
			animation["walk"].speed = MOVE_ANIM_SPEED[style];
			animation["run"].speed = MOVE_ANIM_SPEED[style];
			animation["throwing"].speed = FIRE_ANIM_SPEED[style];
			mGun.SetActive(false);
			mShuriken.SetActive(true);
			break;
		case BulletGenerator.BULLET_STYLE.NICHIVSAVVA:
			animation["fighting_moving_front"].speed = MOVE_ANIM_SPEED[style];
			animation["run"].speed = MOVE_ANIM_SPEED[style];
			animation["combo_punch_1"].speed = FIRE_ANIM_SPEED[style];
			mGun.SetActive(false);
			mShuriken.SetActive(false);
			break;
		default:
			animation["gun_walk"].speed = MOVE_ANIM_SPEED[style];
			animation["gun_run"].speed = MOVE_ANIM_SPEED[style];
			animation["shooting_gun"].speed = FIRE_ANIM_SPEED[style];
			mGun.SetActive(true);
			mShuriken.SetActive(false);
			break;
		}
	}
	
	// 弾発射
	public void fire(BulletGenerator bulletGenerator, int style)
	{
		// Every shot spawns at local (0.5, 0.75, 1): half a unit right, 0.75 up and one unit
		// forward of the player.
		Quaternion rot = mTransform.rotation;
		switch(style) {
		case BulletGenerator.BULLET_STYLE.SPREAD:
			SoundManager.Instance.playSE("se_gun");
			bulletGenerator.fire(mTransform.TransformPoint(0.5f, 0.75f, 1), rot);
			// SPREAD asks the pool for three bullets, one straight and two at 10 degrees either
			// side in yaw. A nearly full pool can leave the later ones unfired.
			bulletGenerator.fire(mTransform.TransformPoint(0.5f, 0.75f, 1), Quaternion.Euler(rot.eulerAngles.x, rot.eulerAngles.y - 10, rot.eulerAngles.z));
			bulletGenerator.fire(mTransform.TransformPoint(0.5f, 0.75f, 1), Quaternion.Euler(rot.eulerAngles.x, rot.eulerAngles.y + 10, rot.eulerAngles.z));
			break;
		case BulletGenerator.BULLET_STYLE.BLAST:
			SoundManager.Instance.playSE("se_gun");
			bulletGenerator.fire(mTransform.TransformPoint(0.5f, 0.75f, 1), rot);
			break;
		case BulletGenerator.BULLET_STYLE.SHURIKEN:
			SoundManager.Instance.playSE("se_throw");
			// Pitching by 90 degrees turns the shuriken's local up, which Shuriken.OnEnable
			// launches along, toward the player's forward.
			rot = Quaternion.Euler(rot.eulerAngles.x + 90, rot.eulerAngles.y, rot.eulerAngles.z);
			bulletGenerator.fire(mTransform.TransformPoint(0.5f, 0.75f, 1), rot);
			break;
		case BulletGenerator.BULLET_STYLE.NICHIVSAVVA:
			SoundManager.Instance.playSE("se_punch");
			bulletGenerator.fire(mTransform.TransformPoint(0.5f, 0.75f, 1), rot);
			break;
		default:
			SoundManager.Instance.playSE("se_gun");
			bulletGenerator.fire(mTransform.TransformPoint(0.5f, 0.75f, 1), rot);
			break;
		}
	}
}
