using UnityEngine;

public class RootController : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
		// Survives scene loads; GameMenuController destroys it by tag before going back to the
		// main menu.
		DontDestroyOnLoad( this );
	}

	void OnApplicationPause( )
	{
	}
}
