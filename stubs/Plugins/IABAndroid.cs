// Stand-in for the Google Play in-app billing plug-in: answers unpaid; only a test may make it answer paid.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call answers about one second of real time later through the static events; purchases and
/// restores fail until init has answered Ready.
/// </summary>
public static class IABAndroid
{
	// 応答までの実時間（秒）
	private const float ANSWER_DELAY = 1.0f;

	public static event Action Ready;
	public static event Action<string> PurchaseSucceeded;
	public static event Action<string> PurchaseFailed;
	public static event Action<string[]> RestoreFinished;
	public static event Action<string> RestoreFailed;

	// true の間は購入が成功する（テストだけが設定する）
	public static bool answerPaid = false;

	// 支払い済みで購入された ID
	private static List<string> mPaidIds = new List<string> ();
	// init が済んだか
	private static bool mIsReady = false;

	// 起動ごとに、購入なし・未初期化・未払いから始める
	internal static void Reset ()
	{
		answerPaid = false;
		mPaidIds.Clear ();
		mIsReady = false;
	}

	public static void init (string key)
	{
		answerLater (delegate {
			mIsReady = true;
			if (Ready != null) {
				Ready ();
			}
		});
	}

	public static void purchaseProduct (string productId)
	{
		// 結果は呼び出し時点で決める
		bool paid = answerPaid;
		answerLater (delegate {
			if (!mIsReady || !paid) {
				if (PurchaseFailed != null) {
					PurchaseFailed (mIsReady ? "not paid" : "billing not initialised");
				}
				return;
			}
			if (!mPaidIds.Contains (productId)) {
				mPaidIds.Add (productId);
			}
			if (PurchaseSucceeded != null) {
				PurchaseSucceeded (productId);
			}
		});
	}

	public static void restoreTransactions ()
	{
		answerLater (delegate {
			if (!mIsReady) {
				if (RestoreFailed != null) {
					RestoreFailed ("billing not initialised");
				}
				return;
			}
			if (RestoreFinished != null) {
				RestoreFinished (mPaidIds.ToArray ());
			}
		});
	}

	// 応答を後のフレームで返す
	private static void answerLater (Action answer)
	{
		GameObject obj = new GameObject ("IABAndroid");
		obj.AddComponent<DelayedAnswer> ().setAnswer (Time.realtimeSinceStartup + ANSWER_DELAY, answer);
	}

	private class DelayedAnswer : MonoBehaviour
	{
		private float mAnswerTime;
		private Action mAnswer;

		public void setAnswer (float answerTime, Action answer)
		{
			mAnswerTime = answerTime;
			mAnswer = answer;
		}

		void Update ()
		{
			if (mAnswer == null || Time.realtimeSinceStartup < mAnswerTime) {
				return;
			}
			// 一度だけ応答する
			Action answer = mAnswer;
			mAnswer = null;
			Destroy (gameObject);
			answer ();
		}
	}
}
