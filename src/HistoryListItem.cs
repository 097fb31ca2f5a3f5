/*
 * Shows one history row: a caption localized from the key, then the value, with a localized
 * seconds unit added for the two keys whose values are times.
 */
using UnityEngine;

public class HistoryListItem : MonoBehaviour
{	
	public UILocalize mLocalHistoryTxt;
	
	public UILabel mLabelHistoryValue;
	
	public void SetValue (string historyTxtlocalKey, int historyValue)
	{
		mLocalHistoryTxt.key = historyTxtlocalKey;
		mLocalHistoryTxt.Localize ();
		
		if (historyTxtlocalKey == "HISTORY_6" || historyTxtlocalKey == "HISTORY_7") {
			// 秒
			mLabelHistoryValue.text = historyValue.ToString () + " " + Localization.instance.Get ("SECONDS");
		} else {
			mLabelHistoryValue.text = historyValue.ToString ();
		}
	}
}
