/*
 * When opened, MainMenu gives every world item the same level count and locks each item whose
 * WorldIndex is not among the player's unlocked worlds. LevelSelect adds nothing to Window.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa.UI
{
    public class MainMenu : Window
    {
        [SerializeField]
        private List<WorldItem> _worldItems;
        [SerializeField]
        private int _levelsInWorld;


        public override void Open()
        {
            base.Open();
            foreach (var worldItem in _worldItems)
            {
                worldItem.TotalLevels = _levelsInWorld;
                worldItem.Locked = !GameManager.Instance.PlayerData.UnlockedWorlds.Contains(worldItem.WorldIndex);
            }
        }
    }

    public class LevelSelect : Window
    {
    }
}
