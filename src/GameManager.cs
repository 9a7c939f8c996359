/*
 * Holds the player's save data and starts the game. Awake loads the data from its save file, or
 * starts fresh when there is none. Start then opens the main menu through the UIManager when that
 * is the default menu, and only after that initializes the plugins. The unlock and purchase
 * methods change the data and write it back through SyncPlayerData, and MakeDeeplinkAction opens
 * the shop when it is given the shop key.
 */
using System;
using QuavaRa.UI;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// The start of the game: loads the player's data, starts the plugins and opens the default
    /// menu.
    /// </summary>
    [Prefab("GameManager")]
    public class GameManager : SingletonMonoBehaviour<GameManager>
    {
        private const string PlayerDataFileName = "PlayerData";
        private const string PlayerDataFileExtension = "dat";

        [SerializeField]
        private MenuType _defaultMenu;

        private PlayerData _playerData;
        private GameScenes _worldScene;
        private int _levelNumber;

        #region "Properties"
        public PlayerData PlayerData => _playerData;

        public int PlayerCoins
        {
            get => _playerData.Coins;
            set => _playerData.Coins = value;
        }

        /// <summary>
        /// Counts the names of the Character enum, so it follows that enum's member count.
        /// </summary>
        public int TotalCharactersCount => Enum.GetNames(typeof(Character)).Length;

        public GameScenes WorldScene
        {
            get => _worldScene;
            set => _worldScene = value;
        }

        /// <summary>
        /// The world's enum value, so Forest is 0, Castle is 1 and Cave is 2.
        /// </summary>
        public int WorldIndex => (int)_worldScene;

        public int LevelNumber
        {
            get => _levelNumber;
            set => _levelNumber = value;
        }

        public MenuType DefaultMenu
        {
            get => _defaultMenu;
            set => _defaultMenu = value;
        }

        public string Version => Application.version;
        #endregion

        private void Awake()
        {
            // SyncPlayerData saves under the same file name and extension.
            _playerData = ResourcesUtility.CheckIfDataFileExists(PlayerDataFileName, PlayerDataFileExtension)
                ? ResourcesUtility.LoadDataFromBson<PlayerData>(PlayerDataFileName, PlayerDataFileExtension)
                : new PlayerData();
        }

        private void Start()
        {
            // The menu opens first, so that a deep link met during Init opens over it.
            if (_defaultMenu == MenuType.MainMenu)
            {
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<MainMenu>());
            }
            PluginsManager.Instance.Init();
        }

        public bool IsCharacterUnlocked(int character)
        {
            return _playerData.UnlockedCharacters.Contains(character);
        }

        public void UnlockCharacter(int character)
        {
            if (!IsCharacterUnlocked(character))
            {
                _playerData.UnlockedCharacters.Add(character);
            }
            // Saves even when the character was already unlocked.
            SyncPlayerData();
        }

        public void UnlockWorld(GameScenes world)
        {
            if (!_playerData.UnlockedWorlds.Contains(world))
            {
                _playerData.UnlockedWorlds.Add(world);
            }
            SyncPlayerData();
        }

        public bool IsItemPurchased(string id)
        {
            return _playerData.PurchasedItems.Contains(id);
        }

        public void AddPurchasedItem(string id)
        {
            // No duplicate check here, unlike the unlock methods.
            _playerData.PurchasedItems.Add(id);
            SyncPlayerData();
        }

        public void SyncPlayerData()
        {
            ResourcesUtility.SaveDataToBson(_playerData, PlayerDataFileName, PlayerDataFileExtension);
        }

        /// <summary>
        /// Runs the action a deep link or a push notification names.
        /// </summary>
        public void MakeDeeplinkAction(string action)
        {
            // Only the shop key does anything; any other action is ignored.
            if (action == PluginsManager.ShopKey)
            {
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
            }
        }
    }
}
