// Stand-in for the engine's platform services (Application, SystemInfo, Screen, PlayerPrefs, WWW).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Russian = 30,
        Spanish = 34,
        Unknown = 42
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class Application
    {
        public static List<string> OpenedUrls = new List<string>();

        public static string productName => "Game";
        public static string version => "1.0";
        /// <summary>
        /// Fixed values in this stub, where Unity reports the device actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    path = Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, "Game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only records the URL in OpenedUrls, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => OpenedUrls.Add(url);
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "Stand-in " + RuntimeInformation.OSArchitecture;
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size here, unlike Unity, which gives the current screen's pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class PlayerPrefs
    {
        static string dir;
        static Dictionary<string, object> data;

        static Dictionary<string, object> Data
        {
            get
            {
                var d = Application.persistentDataPath;
                if (d != dir)
                {
                    dir = d;
                    data = new Dictionary<string, object>();
                    try
                    {
                        foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(Store())))
                        {
                            data[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? kv.Value.GetInt32() : kv.Value.GetString();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return data;
            }
        }

        static string Store() => Path.Combine(dir, "PlayerPrefs.json");

        /// <summary>
        /// Writes the file on every set, whereas Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Data[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void Save()
        {
            var d = Data;
            System.IO.File.WriteAllText(Store(), JsonSerializer.Serialize(d));
        }
    }

    public class WWW
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool _done;

        public string url { get; }
        public string error { get; private set; }
        byte[] bytes;
        public bool isDone => _done;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        public WWW(string url)
        {
            this.url = url;
            if (url != null && (url.StartsWith("http://") || url.StartsWith("https://")))
            {
                Task.Run(async () =>
                {
                    try
                    {
                        var response = await http.GetAsync(url);
                        bytes = await response.Content.ReadAsByteArrayAsync();
                        error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                    }
                    _done = true;
                });
                return;
            }
            try
            {
                bytes = url != null && url.StartsWith("file://") ? System.IO.File.ReadAllBytes(new Uri(url).LocalPath) : throw new ArgumentException("Unsupported URL: " + url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            _done = true;
        }
    }
}
