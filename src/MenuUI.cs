using UnityEngine;

/// <summary>
/// Panel that slides in and out; tween 0 shows it and tween 1 hides it.
/// </summary>
public class MenuUI : MonoBehaviour
{
	private const int ANIM_VISIBLE = 0;
	private const int ANIM_INVISIBLE = 1;

	public bool isDynamicStatic;
	
	private UIPanel scrPanel;
	private TweenPosition[] anims;

	void Awake ()
	{
		anims = GetComponents<TweenPosition> ();
		scrPanel = GetComponent<UIPanel> ();
	}
	
	void OnEnable ()
	{
	}

	void OnDisable ()
	{
	}
	
	/// <summary>
	/// Does nothing if already visible, so the tween is not restarted.
	/// </summary>
	public void startVisible () 
	{
		if (gameObject.activeInHierarchy) {
			return;
		}
		
		gameObject.SetActive (true);
		
		if (isDynamicStatic) {
			// Widgets must not be static while moving, or the slide would not redraw; they are
			// made static again once hidden.
			scrPanel.widgetsAreStatic = false;
		}
		
		anims[ANIM_VISIBLE].Reset ();
		anims[ANIM_VISIBLE].Play (true);
	}
	
	public void startInvisible () 
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}
		
		anims[ANIM_INVISIBLE].Reset ();
		anims[ANIM_INVISIBLE].Play (true);
	}

	// Call from TweenListener
	private void finishedInvisible ()
	{
		if (isDynamicStatic) {
			scrPanel.widgetsAreStatic = true;
		}
		
		gameObject.SetActive (false);
	}
}
