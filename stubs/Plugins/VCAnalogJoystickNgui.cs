// Stand-in for the virtual-controls kit's on-screen analogue stick: mouse button 0 is the touch.
using UnityEngine;

/// <summary>
/// Each axis is the touch's offset from the stick's origin over the radius, from -1 to 1.
/// </summary>
public class VCAnalogJoystickNgui : MonoBehaviour
{
	// true: タッチした位置を中心にする
	public bool positionAtTouchLocation = false;
	// 固定の中心（画面ピクセル）
	public Vector3 centre = new Vector3 (120f, 120f, 0f);
	// 最大まで倒れる距離（ピクセル）
	public float radius = 60f;

	private Vector3 mOrigin;
	private float mAxisX;
	private float mAxisY;

	public float AxisX {
		get { return mAxisX; }
	}

	public float AxisY {
		get { return mAxisY; }
	}

	void Awake ()
	{
		mOrigin = centre;
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			mOrigin = positionAtTouchLocation ? Input.mousePosition : centre;
		}

		if (Input.GetMouseButton (0)) {
			Vector3 touch = Input.mousePosition;
			mAxisX = Mathf.Clamp ((touch.x - mOrigin.x) / radius, -1f, 1f);
			mAxisY = Mathf.Clamp ((touch.y - mOrigin.y) / radius, -1f, 1f);
		} else {
			// タッチなし
			mAxisX = 0f;
			mAxisY = 0f;
		}
	}
}
