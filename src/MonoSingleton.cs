/*
 * Lazily finds a T in the scene, or else creates a GameObject named after T to hold one, and marks
 * its GameObject to survive scene loads.
 */
using UnityEngine;

/// <summary>
/// 一つだけ存在するコンポーネント。無ければ作り、シーンをまたいで残す。
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance = null;

	public static T instance {
		get {
			// 破棄されていれば探し直す
			if (mInstance == null) {
				mInstance = (T)FindObjectOfType (typeof(T));
				if (mInstance == null) {
					mInstance = new GameObject (typeof(T).Name).AddComponent<T> ();
				}
				DontDestroyOnLoad (mInstance.gameObject);
			}
			return mInstance;
		}
	}
}
