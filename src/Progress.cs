/*
 * Spins the object at -400 degrees per second about Z.
 */
using UnityEngine;

public class Progress : MonoBehaviour {

	private const float SPEED = -400f;

	void Start () {
	
	}

	void Update () {
		transform.Rotate(new Vector3(0, 0, SPEED * Time.deltaTime));
	}
}
