/*
 * Groups unrelated static helpers for coroutines, easing, the running platform, device details and
 * URL text. None of them keeps state: each reads Unity's static APIs or returns its input
 * transformed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    public static class CoroutineUtilities
    {
        /// <summary>
        /// Waits in real time, unaffected by the game's time scale.
        /// </summary>
        public static IEnumerator WaitForRealTime(float delay)
        {
            // This still ends while the game is paused at time scale 0. A delay of 0 or less
            // finishes without yielding even once.
            float end = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }

    public enum EasingType
    {
        Linear
    }

    public static class Easing
    {
        /// <summary>
        /// Linear easing keeps the step as it is.
        /// </summary>
        public static float EaseInOut(float linearStep, EasingType type)
        {
            // The type argument is not read, so any EasingType returns the step unchanged; for
            // example, 0.3 gives 0.3.
            return linearStep;
        }
    }

    public static class MobilePlatformUtility
    {
        public static MobilePlatform MobilePlatform
        {
            get
            {
                // Only Android and iPhone players map to a platform; the editor, desktop players
                // and all others give Unknown.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return MobilePlatform.Android;
                    case RuntimePlatform.IPhonePlayer:
                        return MobilePlatform.iOS;
                    default:
                        return MobilePlatform.Unknown;
                }
            }
        }
    }

    public static class DeviceInfo
    {
        public static string Name => SystemInfo.deviceName;
        public static string Model => SystemInfo.deviceModel;
        public static string Type => SystemInfo.deviceType.ToString();
        /// <summary>
        /// Reports current screen pixels; for example, a 1080 by 1920 screen gives "1080x1920".
        /// </summary>
        public static string ScreenResolution => string.Format("{0}x{1}", Screen.width, Screen.height);
        public static string OperatingSystem => SystemInfo.operatingSystem;
    }

    public static class StringExtensions
    {
        public static string EscapeUrl(this string value)
        {
            // Percent-encodes reserved characters, so "a b&c" becomes "a%20b%26c". A null string
            // throws ArgumentNullException.
            return Uri.EscapeDataString(value);
        }
    }
}
