/// <summary>
/// Holds a single string constant for a leaderboard id.
/// </summary>
public static class GPGSIds
{
	public const string leaderboard_test = "YOUR_LEADERBOARD_ID";
}
