/*
 * Keeps the NGUI root at a fixed 960x640 design size, recomputed on start and whenever the app
 * regains focus. Screens taller than 3:2 get a larger manual height, so the full design width
 * still fits on screen.
 */
using UnityEngine;

[ExecuteInEditMode] // for Edit debug

public class NGUIUtilScalableUIRoot : MonoBehaviour
{
    private UIRoot uiRoot_;
    
    // sample width & height 3:2
    private int manualWidth = 960;
    private int manualHeight = 640;
 
	void Awake()
	{
		uiRoot_ = gameObject.GetComponent<UIRoot>();
	}

	// Use this for initialization
	void Start () 
	{
		fixScalable();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnApplicationFocus(bool focus) 
	{
		if (focus) 
		{
			fixScalable();
		}
	}
	
	private void fixScalable()
	{
		if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0) 
		{ 
			return;
		}

		int useHeight = manualHeight;
	
		// The ratio compares the screen's height-to-width with 640/960. For example, 1024x768
		// gives 768*960/(1024*640)=1.125, so the height becomes 720; 1136x640 gives about 0.85 and
		// keeps 640.
		float ratio = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);
		if (ratio > 1) 
		{
			useHeight = (int)(useHeight * ratio);
		}
	
		if (uiRoot_.automatic) 
		{
			uiRoot_.automatic = false;
		}
		
		if (uiRoot_.manualHeight != useHeight) 
		{
			uiRoot_.manualHeight = useHeight;
		}
		
		// Removing the minimum and maximum limits lets the computed manual height apply without
		// clamping.
		if (uiRoot_.minimumHeight > 1) 
		{
			uiRoot_.minimumHeight = 1;
		}
		
		if(uiRoot_.maximumHeight < int.MaxValue)
		{    
			uiRoot_.maximumHeight = int.MaxValue;
		}
	}
}
