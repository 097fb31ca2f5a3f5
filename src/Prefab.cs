/*
 * Loads a GameObject asset from Resources by path and instantiates a copy, optionally placed at a
 * given position and rotation.
 */
using UnityEngine;

public static class Prefab
{
	public static GameObject Create(string name)
    {
        return (GameObject)GameObject.Instantiate(Resources.Load(name, typeof(GameObject)));
    }
    public static GameObject Create(string name, Vector3 position, Quaternion quaterinon)
    {
        return (GameObject)GameObject.Instantiate(Resources.Load(name, typeof(GameObject)), position, quaterinon);
    }
}
