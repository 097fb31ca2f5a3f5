using UnityEngine;

/// <summary>
/// ゲーム全体の定数。ステージ別の配列は添字 0 が「ステージなし」、1〜4 が各ステージ。
/// </summary>
public static class Const
{
	// 待機位置（マップの外）
	public static readonly Vector3 DEF_POSITION = new Vector3 (0f, -500f, 0f);

	// 弾の最大数
	public const int MAX_CNT_BULLET = 30;

	// この高さ以下で影を出す
	public const float SHADOW_ADVENT_Y = 0.5f;

	// 同時出現数 [ステージ][レベル]、各行の最後が最大
	public static readonly int[][] MAX_ENEMY_CNT_ONE_TIME = new int[][] {
		new int[] { 5, 8, 10, 12, 15 },		// なし
		new int[] { 5, 8, 10, 12, 15 },		// Country
		new int[] { 6, 9, 12, 15, 18 },		// Desert
		new int[] { 8, 11, 14, 17, 20 },	// Ice
		new int[] { 10, 13, 16, 20, 25 }	// Halloween
	};

	// ビッグ出現率（％）
	public static readonly int[] ADVENT_BIG_ENEMY_RATE = new int[] { 0, 5, 10, 15, 20 };

	// 制限時間（秒）、0 は無制限（カウントアップ）
	public static readonly int[] TIME_LIMIT = new int[] { 0, 60, 90, 120, 0 };

	// ステージ名
	public static readonly string[] STAGE_NAME = new string[] { "-", "Country", "Desert", "Ice", "Halloween" };

	// スタイル名
	public static readonly string[] STYLE_NAME = new string[] { "Normal", "Jack", "Skeleton", "Ninja", "Crazy" };

	// スタイル別テクスチャ（Resources）
	public static readonly string[] TEX_PLAYER = new string[] {
		"Textures/Player/player_00",
		"Textures/Player/player_01",
		"Textures/Player/player_02",
		"Textures/Player/player_03",
		"Textures/Player/player_04"
	};
}
