using System;
using System.IO;
using QuavaRa.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuavaRa.Tests
{
    /// <summary>
    /// Each test starts on a fresh install: an empty data folder and an empty scene.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected const float FrameTime = 0.125f;
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _dataPath);
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            Directory.Delete(_dataPath, true);
        }

        protected string DataPath => _dataPath;

        /// <summary>
        /// Loads the menu scene and runs its first frame, in which GameManager starts the game.
        /// </summary>
        protected static Scenes.Menu StartGame()
        {
            var menu = Scenes.LoadMenu();
            Engine.Frame(FrameTime);
            return menu;
        }

        /// <summary>
        /// A new launch of the game on the same phone: the scene is gone, the saved data stays.
        /// </summary>
        protected static Scenes.Menu RestartGame()
        {
            Engine.Reset();
            return StartGame();
        }

        /// <summary>
        /// Whether the game logged this event to the analytics services.
        /// </summary>
        protected static bool Logged(string category, string action)
        {
            return Facebook.Unity.FB.LoggedEvents.Exists(e => e.Name == action && (string)e.Parameters["Category"] == category);
        }

        /// <summary>
        /// Reads a serialized field, as the engine's inspector shows it.
        /// </summary>
        protected static T Field<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
            }
            throw new ArgumentException(name);
        }

        protected static void RunSeconds(float seconds)
        {
            Engine.Frames((int)Math.Round(seconds / FrameTime), FrameTime);
        }
    }
}
