/*
 * Writes frames per second to the attached label, averaged over windows of at least 0.5 seconds of
 * real time.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	private const float INTERVAL = 0.5f;
	
	private float oldTime;
	private int frame;
	private float frameRate = 0;

	UILabel mLbl;
	
	void Awake ()
	{
		mLbl = GetComponent<UILabel> ();
	}

	void Start ()
	{
		oldTime = Time.realtimeSinceStartup;
	}

	void Update ()
	{
		frame++;
		float time = Time.realtimeSinceStartup - oldTime;
 
		if (time >= INTERVAL) {
			// For example, 31 frames over 0.52 s gives about 59.6.
			frameRate = frame / time;
			mLbl.text = "FPS : " + frameRate;
			oldTime = Time.realtimeSinceStartup;
			frame = 0;
		}
	}
}
