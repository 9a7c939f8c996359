/*
 * Runs a scripted play session against the game's code. Main points the player's data at a new
 * temporary folder and runs the session, then resets the engine and deletes the folder even when
 * the session throws. Run loads the menu scene, advances frames with Engine.Frame and taps buttons
 * through Scenes.Tap, printing what the screens and the player's data show after each step. It
 * then loads the level scene, moves the player right on each of twenty frames and prints the
 * player and camera positions.
 */
using System;
using System.IO;
using QuavaRa.UI;
using UnityEngine;

namespace QuavaRa.Example
{
    /// <summary>
    /// Plays the engine's part: loads the scenes, runs frames, delivers a player's taps and prints
    /// what the screens show.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The step passed to every Engine.Frame call in Run.
        /// </summary>
        private const float FrameTime = 0.1f;

        public static void Main()
        {
            // A fresh install: the player's data lives in a new folder.
            string dataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
            // Set before Run, so anything that reads the variable while the scenes load sees the
            // new folder.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
            try
            {
                Run();
            }
            finally
            {
                Engine.Reset();
                Directory.Delete(dataPath, true);
            }
        }

        private static void Run()
        {
            var menu = Scenes.LoadMenu();
            // The frame comes before the check because GameManager opens the main menu in Start,
            // not in Awake.
            Engine.Frame(FrameTime);
            Console.WriteLine("Start-up: main menu open {0}, coins {1}",
                UIManager.Instance.IsWindowOpen(menu.MainMenu), GameManager.Instance.PlayerCoins);

            Scenes.Tap(menu.CharactersButton);
            Engine.Frame(FrameTime);
            Console.WriteLine("Character screen: page {0} ({1}), select button \"{2}\", free coins \"{3}\", coins {4}",
                menu.ScrollSnap.CurrentScreen(), GameManager.Instance.PlayerData.SelectedCharacter,
                menu.SelectButton.Text, menu.FreeCoinsButton.Text, menu.CoinsLabel.text);

            Scenes.Tap(menu.FreeCoinsButton);
            // The popup is read straight after the tap, with no frame in between.
            Console.WriteLine("Video watched: popup \"{0}\" {1}", menu.SystemPopup.TitleText, menu.SystemPopupCoins.text);
            Scenes.Tap(menu.OkButton);
            Engine.Frame(FrameTime);
            Console.WriteLine("OK: coins {0}, free coins \"{1}\" (interactable {2})",
                menu.CoinsLabel.text, menu.FreeCoinsButton.Text, menu.FreeCoinsButton.Interactable);

            // Pages to index 1, whose price in Scenes.CharacterPrices is 50.
            menu.ScrollSnap.ChangeScreen(1, true);
            var character = menu.Characters[1];
            Console.WriteLine("Paged to {0}: locked {1}, price {2}, select button \"{3}\"",
                character.Character, character.IsLocked, character.Price, menu.SelectButton.Text);

            Scenes.Tap(menu.SelectButton);
            Console.WriteLine("Unlock: popup \"{0}\" {1}", menu.SystemPopup.TitleText, menu.SystemPopupCoins.text);
            Scenes.Tap(menu.OkButton);
            Console.WriteLine("OK: coins {0}, {1} locked {2}, popup \"{3}\": \"{4}\"",
                menu.CoinsLabel.text, character.Character, character.IsLocked,
                menu.CharacterPopupTitle.text, menu.CharacterPopupBody.text);
            Scenes.Tap(menu.CharacterPopupOkButton);

            // Loaded after the menu scene, whose managers the level uses.
            var level = Scenes.LoadLevel();
            Engine.Frame(FrameTime);
            Console.WriteLine("Level: player x {0:0.00}, camera x {1:0.00}",
                level.Player.transform.position.x, level.Camera.transform.position.x);
            for (int frame = 1; frame <= 20; frame++)
            {
                // Half a unit per frame, so after the twentieth frame the player is 10 units right
                // of where the level placed it.
                level.Player.transform.position += new Vector3(0.5f, 0f, 0f);
                Engine.Frame(FrameTime);
                // Prints on frames 5, 10, 15 and 20.
                if (frame % 5 == 0)
                {
                    Console.WriteLine("Frame {0}: player x {1:0.00}, camera x {2:0.00}",
                        frame, level.Player.transform.position.x, level.Camera.transform.position.x);
                }
            }
        }
    }
}
