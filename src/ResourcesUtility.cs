/*
 * Writes and reads objects as BSON files in the persistent data folder and parses JSON text with
 * Newtonsoft.Json. Saving and loading must use the same name and extension, which GetDataPath
 * joins into one path. Loading and JSON conversion share the Replace settings, while saving uses a
 * default serializer.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Data files are kept as BSON in Application.persistentDataPath, named "name.ext".
    /// </summary>
    public static class ResourcesUtility
    {
        // Replace, so that lists a new object starts with are not added to.
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        private static string GetDataPath(string name, string extension)
        {
            // For example, name "player" and extension "dat" give persistentDataPath/player.dat.
            return Path.Combine(Application.persistentDataPath, string.Format("{0}.{1}", name, extension));
        }

        public static bool CheckIfDataFileExists(string name, string extension)
        {
            return File.Exists(GetDataPath(name, extension));
        }

        public static void SaveDataToBson<T>(T data, string name, string extension)
        {
            // File.Create overwrites any existing file, and both using blocks flush and close
            // before returning.
            using (var stream = File.Create(GetDataPath(name, extension)))
            using (var writer = new BsonDataWriter(stream))
            {
                new JsonSerializer().Serialize(writer, data);
            }
        }

        public static T LoadDataFromBson<T>(string name, string extension)
        {
            // This throws FileNotFoundException when the file is absent, so call
            // CheckIfDataFileExists first.
            using (var stream = File.OpenRead(GetDataPath(name, extension)))
            using (var reader = new BsonDataReader(stream))
            {
                return JsonSerializer.Create(_settings).Deserialize<T>(reader);
            }
        }

        public static bool IsValidJSON(string json)
        {
            try
            {
                // Only a JSON object counts: text such as "[1]" or "5" parses but gives false, and
                // malformed text throws JsonReaderException, which is caught below.
                return JToken.Parse(json) is JObject;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

        public static T ConvertJsonToData<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }
    }
}
