/*
 * After half a second, shows each magic effect in turn with a sound and destroys it half a second
 * later, then reveals the sheet with a jingle.
 */
using UnityEngine;
using System.Collections;

public class PnlHighScore : MonoBehaviour {

	public GameObject[] mMagicEffects;
	public GameObject mSheet;

	void Awake () {
	
	}

	public void startEffects () {
		StartCoroutine(effectCoroutine());
	}

	private IEnumerator effectCoroutine () {

		yield return new WaitForSeconds(0.5f);
		
		foreach (GameObject magicEffect in mMagicEffects) {
			magicEffect.SetActive(true);
			SoundManager.Instance.playSE("se_pan");
			yield return new WaitForSeconds(0.5f);
			Destroy(magicEffect);
		}
		
		NGUITools.SetActive(mSheet, true);
		SoundManager.Instance.playSE("se_jingle");
	}

}
