// Stand-in for the Game Center plug-in: keeps the reported scores and prints them as the leaderboard.
using System.Collections.Generic;

/// <summary>
/// Scores live only while the program runs.
/// </summary>
public class GameCenterManager
{
	private static GameCenterManager mInstance = null;

	public static GameCenterManager Instance {
		get {
			if (mInstance == null) {
				mInstance = new GameCenterManager ();
			}
			return mInstance;
		}
	}

	// 送られたスコア
	private List<int> mScores = new List<int> ();

	public void ReportScore (int score)
	{
		mScores.Add (score);
	}

	// 高い順に標準出力へ
	public void ShowLeaderBoard ()
	{
		List<int> scores = new List<int> (mScores);
		scores.Sort ();
		scores.Reverse ();

		System.Console.WriteLine ("Leaderboard:");
		foreach (int score in scores) {
			System.Console.WriteLine (score);
		}
	}
}
