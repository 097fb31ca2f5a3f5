// Stand-in for the NGUI kit: widgets, panels, the root, grids, drag panels, button messages and NGUITools.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UISlicedSprite : UISprite
{
}

public class UIPanel : MonoBehaviour
{
	public bool widgetsAreStatic;
}

public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 60f;

	// 子を順に縦に並べる
	public void Reposition ()
	{
		// This stub lays children out in one column spaced by cellHeight, whereas NGUI's UIGrid
		// also uses cell width and items per line.
		int i = 0;
		foreach (Transform child in transform.GetComponentsInChildren<Transform> ()) {
			if (child.parent == transform) {
				child.localPosition = new Vector3 (0f, -cellHeight * i++, 0f);
			}
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

// クリックで target に functionName を送る
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick ()
	{
		(target != null ? target : gameObject).SendMessage (functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUITools
{
	public static void SetActive (GameObject go, bool state)
	{
		if (go != null) {
			go.SetActive (state);
		}
	}
}
