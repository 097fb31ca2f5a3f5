/*
 * Once startSpiral is called, the camera alternates each frame between climbing and descending
 * while facing the player. It climbs by moving right, up and back in its own space, and descends
 * by moving right, down and forward. It switches direction at local y 15 and 2.5.
 */
using UnityEngine;

/**
  * メインカメラ
  */
 public class MainCamera : MonoBehaviour {
	
 	#region ### メンバー変数 ###

	private bool mSpiral;
	private bool mUp;

	private Transform mTransform;
	private Transform mPlayerTransform;
	
	private float mSpeed = 1;

	#endregion ### メンバー ###

 	#region ### ライフサイクル ###

	/** 初期化 */
	void Awake() {
		mTransform		= transform;
		// An object tagged "Player" must exist when Awake runs.
		mPlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Start () {
	}
 	
 	/** スクロール */
 	void Update () {

 		if (!mSpiral) return;

 		float speed = mSpeed * Time.deltaTime;

 		if (mUp) {
 			mTransform.LookAt (mPlayerTransform.position);
 			mTransform.Translate(new Vector3(speed, speed, -speed));
 			if (15f <= mTransform.localPosition.y) {
 				mUp = false;
 			}
 		} else {
 			mTransform.Translate(new Vector3(speed, -speed, speed));
 			mTransform.LookAt (mPlayerTransform.position);
 			if (mTransform.localPosition.y <= 2.5f) {
 				mUp = true;
 			}
 		}
 	}
 	#endregion ### ライフサイクル ###
 	
 	#region ### パブリック =-==-==-=
 	public void startSpiral () {
 		mUp = true;
 		mSpiral = true;
 	}
 	#endregion ### パブリック =-==-==-=
 }
