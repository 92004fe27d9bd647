/*
 * Keeps each level's star count and unlock state. On Start it loads a saved list of unlocked
 * levels from ES2 under the key "levels" and copies each entry onto the Level in the inspector-set
 * Levels array with the same LevelNumber. Unlocking or scoring a level updates both the list and
 * the array, then writes the list back. With no save, only level 1 is unlocked and saved. A load
 * with a save also sets GameManager.Instance.CurrentLevel, so GameManager must already exist when
 * Start runs.
 */
using System.Collections.Generic;
using System.Linq;
using Ice.Models;
using Ice.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Ice
{
    public class LevelManager : MonoBehaviour
    {
        public Level[] Levels;
        private List<UnlockedLevel> _unlockedLevels;


        public static LevelManager Instance;

        void Awake()
        {
            Instance = this;
        }
        void Start()
        {
            LoadLevel();
        }

        public void UnlockLevel(int levelIndex)
        {
            // The argument is the current level number, so the next level is unlocked: levelIndex
            // 3 adds level 4. Nothing is added if that level is already listed or missing from
            // Levels, as after the last level, but the list is saved either way.
            if (_unlockedLevels.All(i => i.LevelNumber != levelIndex + 1) && Levels.Any(l => l.LevelNumber == levelIndex + 1))
            {
                _unlockedLevels.Add(new UnlockedLevel
                {
                    LevelNumber = levelIndex + 1,
                    Star = 0,
                    Unlocked = true
                });
                Levels.First(l => l.LevelNumber == (levelIndex + 1)).Unlocked = true;
            }
            SaveUnlockedLevels();
        }

        public void SaveLevel(int levelIndex, int star)
        {
            // Here levelIndex is the level number itself, without +1, and that level must already
            // be in the saved list, or First throws.
            _unlockedLevels.First(i => i.LevelNumber == levelIndex).Star = star;
            Levels.First(l => l.LevelNumber == levelIndex).Star = star;
            SaveUnlockedLevels();
        }

        public void LoadLevel()
        {
            if (ES2.Exists("levels"))
            {
                _unlockedLevels = ES2.LoadList<UnlockedLevel>("levels");
                foreach (var unlockedLevel in _unlockedLevels)
                {
                    // Each saved entry needs a matching Level in the array, or First throws.
                    var level = Levels.First(i => i.LevelNumber == unlockedLevel.LevelNumber);
                    level.Star = unlockedLevel.Star;
                    level.Unlocked = unlockedLevel.Unlocked;
                }
                // Picks the last unlocked entry in Levels array order, not the highest
                // LevelNumber.
                GameManager.Instance.CurrentLevel = Levels.Last(l => l.Unlocked).LevelNumber;
            }
            else
            {
                _unlockedLevels = new List<UnlockedLevel>();
                _unlockedLevels.Add(new UnlockedLevel
                {
                    LevelNumber = 1,
                    Star = 0,
                    Unlocked = true
                });
                foreach (var unlockedLevel in _unlockedLevels)
                {
                    var level = Levels.First(i => i.LevelNumber == unlockedLevel.LevelNumber);
                    level.Star = unlockedLevel.Star;
                    level.Unlocked = unlockedLevel.Unlocked;
                }
                SaveUnlockedLevels();    
            }
        }

        public void SaveUnlockedLevels()
        {
            ES2.Save<UnlockedLevel>(_unlockedLevels, "levels");
        }
    }
}
