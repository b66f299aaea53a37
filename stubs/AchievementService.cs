// Stand-in for the platform's achievement service, which is not rebuilt: it keeps the names of the
// achievements unlocked, in order, for the start to show.
using System.Collections.Generic;

public static class AchievementService
{
    public static List<string> unlocked = new List<string>();

    public static void Unlock(string achievementName)
    {
        unlocked.Add(achievementName);
    }
}
