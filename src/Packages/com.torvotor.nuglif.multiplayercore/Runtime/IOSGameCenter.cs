using UnityEngine;

namespace Torvotor.Games
{
    /// <summary>Game Center, the iOS side of GamePlatform: it exists on iOS only, so elsewhere its calls do nothing.</summary>
    public class IOSGameCenter
    {
        public static void SendAchievement(string id, float progress)
        {
            Debug.LogWarning("IOSGameCenter: Game Center is not available on " + Application.platform + " (" + id + " " + progress + "%)");
        }

        public static void ResetAchievements()
        {
            Debug.LogWarning("IOSGameCenter: Game Center is not available on " + Application.platform);
        }
    }
}
