/*
 * Keeps a fixed pool of inactive bullet objects and hands one out per fire request, instead of
 * creating objects during play. The prefab is chosen once, from the style the StyleController
 * reports when Start runs. An inactive object counts as free, and fire reuses the first free one
 * it finds.
 */
using UnityEngine;
using System.Collections;

public class BulletGenerator : MonoBehaviour
{	
	// 弾スタイル
	public static class BULLET_STYLE
	{
		public const int NORMAL = 0;
		public const int SPREAD = 1;
		public const int BLAST = 2;
		public const int SHURIKEN = 3;
		public const int NICHIVSAVVA = 4;
	}
	
	private StyleController mStyleCtrl;
	private GameObject mGameObjRoot;
	private ArrayList mBullets;

	void Awake()
	{
		mStyleCtrl = GameObject.FindWithTag("StyleController").GetComponent<StyleController>();
		mGameObjRoot = GameObject.FindWithTag("GameObjectRoot");
	}
	
	void Start ()
	{
		createBullet();
	}
	
	void Update ()
	{	
	}
	
	void createBullet()
	{
		string path;
		// NORMAL and SPREAD share the default prefab; only BLAST, SHURIKEN and NICHIVSAVVA have
		// their own.
		switch(mStyleCtrl.getNowStyle()) {
		case BulletGenerator.BULLET_STYLE.BLAST:
			path = "Prefab/GameObject/Bullet03";
			break;
		case BulletGenerator.BULLET_STYLE.SHURIKEN:
			path = "Prefab/GameObject/Bullet04";
			break;
		case BulletGenerator.BULLET_STYLE.NICHIVSAVVA:
			path = "Prefab/GameObject/Bullet05";
			break;
		default:
			path = "Prefab/GameObject/Bullet01";
			break;
		}
		mBullets = new ArrayList();
		for(int i = 0; i < Const.MAX_CNT_BULLET; i++) {
			// インスタンスの生成及び、パーツのセット
			GameObject clone = Prefab.Create(path, Const.DEF_POSITION, Quaternion.Euler(0, 0, 0));
			// 親に設定（管理しやすいように纏める）
			clone.transform.parent = mGameObjRoot.transform;
			// Pooled clones start inactive, which is what marks them as available to fire.
			clone.SetActive(false);
			mBullets.Add(clone);
		}
	}
	
	public void fire(Vector3 pos, Quaternion rot)
	{
		// If every pooled bullet is active, the request is dropped silently, so
		// Const.MAX_CNT_BULLET caps how many shots can be live at once.
		foreach (GameObject bullet in mBullets) {
			if(bullet.activeInHierarchy) continue;
			bullet.transform.rotation = rot;
			bullet.transform.position = pos;
			// Rotation and position are set before SetActive so that OnEnable handlers read the
			// new pose, such as Shuriken's launch along transform.up.
			bullet.SetActive(true);
			break;
		}
	}
}
