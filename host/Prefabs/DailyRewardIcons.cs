// The daily reward icons: blank sprites at the Resources paths that the config's dailyRewardStreak[].rewardIcon names.
using UnityEngine;

public static partial class Start
{
    static void RegisterDailyRewardIcons()
    {
        foreach (string icon in new[] { "Ladybugs", "Butterflies", "ChestNormal", "ChestSpecial" })
        {
            string name = icon;
            Resources.Register("DailyRewards/" + name, () => B.Sprite(name));
        }
    }
}
