/// <summary>
/// Collects achievement and leaderboard identifier strings as named compile-time constants; because
/// they are const, their values are copied into calling code when it is compiled.
/// </summary>
public static class GPGSIds
{
    public const string achievement_veteran = "ACHIEVEMENT_VETERAN_ID";
    public const string achievement_legend = "ACHIEVEMENT_LEGEND_ID";
    public const string achievement_save_the_emperor = "ACHIEVEMENT_SAVE_THE_EMPEROR_ID";
    public const string achievement_first_blood = "ACHIEVEMENT_FIRST_BLOOD_ID";
    public const string achievement_impress_the_emperor = "ACHIEVEMENT_IMPRESS_THE_EMPEROR_ID";
    public const string leaderboard_arcade_highscore = "LEADERBOARD_ARCADE_HIGHSCORE_ID";
}
