/*
 * Turns this object around its vertical axis while mouse button 0 is held, by the horizontal
 * distance dragged since the press. On release it stores the resulting angles so the next drag
 * continues from there.
 */
using UnityEngine;

public class DragRotate : MonoBehaviour
{
	private const float SPEED_X = 2.0f;
	private const float SPEED_Y = 2.0f;
	
	// 変数
	float sx;
	float sy;
	float dx;
	float dy;
	float tx;
	float ty;
	
	// 動かす方向
	float rotateVectorX;
	float rotateVectorY;

	// ドラッグ終了時の回転キャッシュ
	float cashRotateVectorX;
	float cashRotateVectorY;
	
	// 回転させる対象
	Transform rotateTarget;
	
	void Start()
	{
		// 自身を回転するように設定
		rotateTarget = transform;
	}
	void Update ()
	{
		// ドラッグ開始
		if(Input.GetMouseButtonDown(0)) {
			sx = Input.mousePosition.x;
			sy = Input.mousePosition.y;
		}
		// ドラッグ中
		if(Input.GetMouseButton(0)) {
			dx = Input.mousePosition.x;
			dy = Input.mousePosition.y;
			
			// ドラッグ結果移動量
			tx = sx - dx;
			ty = sy - dy;
			// ドラッグ調整
			ty = 0;
			
			// 指、マウス移動量調整
			rotateVectorX = tx / SPEED_X;
			rotateVectorY = ty / SPEED_Y;
			
			// 実際の移動
			rotateTarget.eulerAngles = new Vector3(cashRotateVectorY + rotateVectorY, cashRotateVectorX + rotateVectorX, 0);
		}
		// ドラッグ終了
		if(Input.GetMouseButtonUp(0)) {
			// ドラッグ終了時の回転キャッシュ
			cashRotateVectorY = rotateTarget.eulerAngles.x;
			cashRotateVectorX = rotateTarget.eulerAngles.y;
		}
	}
}
