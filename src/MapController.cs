using UnityEngine;

public class MapController : MonoBehaviour
{
	// Use this for initialization
	private void Start( )
	{
		// Lets the map scene also be opened alone without GameController, for which nothing is
		// done.
		GameObject tmpGm = GameObject.FindWithTag( "GameController" );
		if( tmpGm == null )
			return;

		GameController tmpCtrl = tmpGm.GetComponent<GameController>( );
		tmpCtrl.finishedLoadMap( );
	}
	
	// Update is called once per frame
	private void Update( )
	{
	}
}
