/*
 * Shows one achievement row: it localizes the row text from a key, then marks the row earned with
 * a star and white text, or unearned with a gray look.
 */
using UnityEngine;

public class AcvListItem : MonoBehaviour
{
	public UILabel mLabelAcvTxt;
	public UILocalize mLocalAcvTxt;
	
	public UISprite mSpriteAcv;
	
	public void SetValue (string acvTxtlocalKey, bool acvValue)
	{
		mLocalAcvTxt.key = acvTxtlocalKey;
		mLocalAcvTxt.Localize ();
		
		if (acvValue) {
			mSpriteAcv.spriteName = "star";
			mLabelAcvTxt.color = Color.white;
		} else {
			mSpriteAcv.spriteName = "acv_not";
			mLabelAcvTxt.color = Color.gray;
		}
	}
}
