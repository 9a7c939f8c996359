/*
 * Stores four settings in PlayerPrefs, each under its own key, with a default when the key is
 * missing: a first-launch flag, a rewarded-video cooldown, a last timestamp string and a tutorial
 * phase. The setters only change PlayerPrefs; Sync writes the values out with PlayerPrefs.Save.
 */
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Settings kept in PlayerPrefs across launches.
    /// </summary>
    public static class GameSettings
    {
        private const string IsFirstLaunchKey = "IsFirstLaunch";
        private const string RewardedVideoCooldownKey = "RewardedVideoCooldown";
        private const string LastTimestampKey = "LastTimestamp";
        private const string TutorialPhaseKey = "TutorialPhase";

        public static bool IsFirstLaunch
        {
            // The default of 1 makes a missing key read as a first launch; storing false writes 0.
            get { return PlayerPrefs.GetInt(IsFirstLaunchKey, 1) == 1; }
            set { PlayerPrefs.SetInt(IsFirstLaunchKey, value ? 1 : 0); }
        }

        public static int RewardedVideoCooldown
        {
            get { return PlayerPrefs.GetInt(RewardedVideoCooldownKey, 0); }
            set { PlayerPrefs.SetInt(RewardedVideoCooldownKey, value); }
        }

        public static string LastTimestamp
        {
            // Kept as a string, and reads as "0" when it has never been set.
            get { return PlayerPrefs.GetString(LastTimestampKey, "0"); }
            set { PlayerPrefs.SetString(LastTimestampKey, value); }
        }

        public static int TutorialPhase
        {
            get { return PlayerPrefs.GetInt(TutorialPhaseKey, 0); }
            set { PlayerPrefs.SetInt(TutorialPhaseKey, value); }
        }

        public static void Sync()
        {
            PlayerPrefs.Save();
        }
    }
}
