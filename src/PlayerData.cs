using System.Collections.Generic;

namespace QuavaRa
{
    /// <summary>
    /// What GameManager keeps for the player; a new player has the first character unlocked and
    /// selected.
    /// </summary>
    [System.Serializable]
    public class PlayerData
    {
        public Character SelectedCharacter { get; set; } = Character.Slime;
        public List<int> UnlockedCharacters { get; set; } = new List<int> { (int)Character.Slime };
        public int Coins { get; set; }
        public List<string> PurchasedItems { get; set; } = new List<string>();
        public List<GameScenes> UnlockedWorlds { get; set; } = new List<GameScenes> { GameScenes.Forest };
    }
}
