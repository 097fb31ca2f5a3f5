/*
 * Sends ApplyDestroy to anything except the player that collides with this wall; a receiver
 * without that method is ignored.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "Player") return;
		// 弾破壊
		col.gameObject.SendMessage("ApplyDestroy", SendMessageOptions.DontRequireReceiver);
	}
}
