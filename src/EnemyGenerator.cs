/*
 * Spawns enemies from a pool on a random timer while the game is PLAYING. Each enemy is placed at
 * a random point of a square around the world origin, far enough from the player. The pool is
 * sized for the stage's highest level. The level rises every ten kills and selects the concurrency
 * cap from the stage's row of Const.MAX_ENEMY_CNT_ONE_TIME. killedEnemy counts kills and refreshes
 * the label, and allDead tells every active enemy to die.
 */
using UnityEngine;
using System.Collections;

public class EnemyGenerator : MonoBehaviour
{
	private const float DISTANCE = 45.0f;
	private const float MIN_DISTANCE = 30.0f;
	
	// 出現感覚最小
	private float mIntervalMin = 0.5f;
	// 出現感覚最大
	private float mIntervalMax = 2.5f;
	
	private int mStageNo;
	private int mKilledEnemyCnt;
	private int mLevel;
	
	// UI
	private UILabel mLblKillCnt;
	
	private GameController mGameCtrl;
	private StageController mStageCtrl;
	private GameObject mGameObjRoot;
	private Transform mPlayerTransform;
	
	// enemy
	private ArrayList mEnemies;
	
	void Awake()
	{
		mLblKillCnt = GameObject.Find("Label KillCount").GetComponent<UILabel>();
		mGameCtrl = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		mStageCtrl = GameObject.FindWithTag("StageController").GetComponent<StageController>();
		mGameObjRoot = GameObject.FindWithTag("GameObjectRoot");
		mPlayerTransform = GameObject.FindWithTag("Player").transform;
	}
	
	IEnumerator Start()
	{
		mStageNo = mStageCtrl.getStageNo();
		mKilledEnemyCnt = 0;
		mLevel = 0;
		updateKillCnt();
		mEnemies = new ArrayList();
		// The pool size is the last entry of this stage's row, which is the cap used at the
		// highest level.
		for(int i = 0; i < Const.MAX_ENEMY_CNT_ONE_TIME[mStageNo][Const.MAX_ENEMY_CNT_ONE_TIME[mStageNo].Length - 1]; i++) {
			// インスタンスの生成及び、パーツのセット
			GameObject clone = Prefab.Create("Prefab/GameObject/Enemy01", Const.DEF_POSITION, Quaternion.Euler(0, 0, 0));
			// テクスチャ
			setTexture(clone);
			// 親に設定（管理しやすいように纏める）
			clone.transform.parent = mGameObjRoot.transform;
			clone.SetActive(false);
			mEnemies.Add(clone);
		}
		
		// 出現処理
		while (true) {
			// Waits are uniform between 0.5 and 2.5 seconds. The timer keeps running when the
			// state is not PLAYING, but nothing spawns then.
			yield return new WaitForSeconds(Random.Range(mIntervalMin, mIntervalMax));
			// プレイ中かチェック
			if(mGameCtrl.getGameState() == GameController.GAME_STATE.PLAYING) {
				Vector3 pos;
				// Retries until the point is more than MIN_DISTANCE (30) from the player. The
				// check compares squared lengths (900) to avoid a square root.
				while(true) {
					// 指定範囲に出現させる
					float rx = Random.Range(-DISTANCE, DISTANCE);
					float rz = Random.Range(-DISTANCE, DISTANCE);
					// Every enemy appears at height 25, whatever x and z are drawn.
					float ry = 25.0f;
					pos = new Vector3(rx, ry, rz);
					// プレイヤー位置からx メートル以上は飛ばしておく
					if(MIN_DISTANCE * MIN_DISTANCE < (pos - mPlayerTransform.position).sqrMagnitude) {
						break;
					}
				}
				adventEnemy(pos);
			}
			// Adds one extra frame after every attempt, spawned or not.
			yield return null;
		}
	}
	void Update ()
	{	
	}
	
	// テクスチャセット
	void setTexture(GameObject clone)
	{
		string texPath = "Textures/Game/032 copy";
		// Multiples of 4 are tested first, then 3, then 2. Stage 12 gets 047, stage 6 gets 060 and
		// stage 10 gets 036. Stage 0 fails every test because 0 / n is not above 0, so it keeps
		// the default, as do stages 1, 5 and 7.
		if(0 < mStageNo / 4 && mStageNo % 4 == 0) {
			texPath = "Textures/Game/047 copy";
		} else if(0 < mStageNo / 3 && mStageNo % 3 == 0) {
			texPath = "Textures/Game/060";
		} else if(0 < mStageNo / 2 && mStageNo % 2 == 0) {
			texPath = "Textures/Game/036 copy";
		}
		
		Renderer body = clone.GetComponent<Body>().getRendererBody();
		// A null renderer leaves the prefab's own texture in place.
		if(body != null) {
			body.material.mainTexture = Resources.Load(texPath) as Texture;
		}
	}
	
	// UI更新
	void updateKillCnt()
	{
		mLblKillCnt.text = "Killed : " + mKilledEnemyCnt;
	}
	
	// 敵出現関数
	public void adventEnemy(Vector3 pos)
	{
		// 同一時間に出現する数について
		int activeCnt = 0;
		foreach (GameObject enemy in mEnemies) {
			if(enemy.activeInHierarchy) {
				activeCnt++;
			}
		}
		// If the active count already reaches this level's cap for the stage, this spawn is
		// skipped rather than queued.
		if(Const.MAX_ENEMY_CNT_ONE_TIME[mStageNo][mLevel] <= activeCnt) {
			return;
		}
		
		foreach (GameObject enemy in mEnemies) {
			if(enemy.activeInHierarchy) continue;
			enemy.transform.position = pos;
			enemy.SetActive(true);
			// Random.Range(0, 100) yields 0 to 99, so the rate is a percentage: a rate of 20 makes
			// 20 of the 100 values big.
			if(Random.Range(0, 100) < Const.ADVENT_BIG_ENEMY_RATE[mStageNo]) {
				enemy.GetComponent<Enemy>().setBig();
			} else {
				enemy.GetComponent<Enemy>().setNormal();
			}
			break;
		}
	}
	
	// 殺したとき
	public void killedEnemy()
	{
		mKilledEnemyCnt++;
		updateKillCnt();
		// レベルアップ
		if(0 < mKilledEnemyCnt && mKilledEnemyCnt % 10 == 0 && mLevel + 1 < Const.MAX_ENEMY_CNT_ONE_TIME[0].Length) {
			mLevel++;
			Debug.Log("Level up" + mLevel);
		}
	}
	
	public int getKilledEnemy()
	{
		return mKilledEnemyCnt;
	}
	// 敵一掃
	public void allDead()
	{
		foreach (GameObject enemy in mEnemies) {
			if(enemy.activeInHierarchy) {
				// DontRequireReceiver keeps an enemy without ApplyDead from raising an error.
				enemy.SendMessage("ApplyDead", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
