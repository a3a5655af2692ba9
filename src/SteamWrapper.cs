/// <summary>
/// A static wrapper over Steamworks: Init starts the Steam API, and ReportAchievement unlocks an
/// achievement by name and stores stats immediately.
/// </summary>
public static class SteamWrapper
{
    public static void Init()
    {
        Steamworks.SteamAPI.Init();
    }

    public static void ReportAchievement(Achievements achievement)
    {
        Steamworks.SteamUserStats.SetAchievement(achievement.ToString());
        Steamworks.SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Steam receives the member name through ToString, so renaming a member changes the ID sent;
    /// the numeric values are never sent.
    /// </summary>
    public enum Achievements
    {
        FIND_ALL_SECRETS = 0,
        FIND_SECRET_IN_LEVEL_1 = 1,
        FIND_SECRET_IN_LEVEL_2 = 2,
        FIND_SECRET_IN_LEVEL_3 = 3,
        COMPLETE_LVEL_1_IN_20_MIN = 4,
        COMPLETE_LVEL_2_IN_20_MIN = 5,
        COMPLETE_LVEL_3_IN_20_MIN = 6,
        COMPLETE_GAME_IN_ONE_HOUR = 7,
        COMPLETE_GAME_WITHOUT_HINTS = 8,
        COMPLETE_LVEL_1_WITHOUT_HINTS = 9,
        COMPLETE_LVEL_2_WITHOUT_HINTS = 10,
        COMPLETE_LVEL_3_WITHOUT_HINTS = 11,
    }
}
