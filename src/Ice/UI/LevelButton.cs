/*
 * One entry in the level select grid. Init stores the level number, shows its label and star
 * sprite, and shows or hides the lock image. Clicking an unlocked level closes the select menu and
 * passes LoadLevel as the callback, which asks GameManager to load that level.
 */
using System.Linq;
using Ice.Models;
using Ice.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Ice.UI
{
    public class LevelButton : MonoBehaviour
    {
        private int _levelIndex;
        public Text LevelText;
        public Image LockImage;
        public Image StarImage;

        /// <summary>
        /// levelIndex is the 1-based level number, as in "LEVEL 3".
        /// </summary>
        public void Init(int levelIndex)
        {
            _levelIndex = levelIndex;
            LevelText.text = string.Format("LEVEL {0}", levelIndex);
            LoadStar();
            // Indexing with levelIndex - 1 assumes Levels is ordered by number, so level 3 sits at
            // index 2. LoadStar and the click handler search by LevelNumber instead.
            if (LevelManager.Instance.Levels[levelIndex-1].Unlocked)
            {
                // Unlocked levels show LockImage with the level's thumbnail; locked ones hide it
                // and clear the sprite.
                LockImage.gameObject.SetActive(true);
                LockImage.sprite = LevelManager.Instance.Levels[levelIndex-1].LevelThumb;
            }
            else
            {
                LockImage.gameObject.SetActive(false);
                LockImage.sprite = null;
            }
        }

        public void LoadStar()
        {
            var level =
                LevelManager.Instance.Levels.First(i => i.LevelNumber == _levelIndex);
            // A star value outside 0–3 leaves the current sprite unchanged.
            if (level.Star == 0)
            {
                StarImage.sprite = ResourceController.Instance.ZeroStar;
            }
            else if (level.Star == 1)
            {
                StarImage.sprite = ResourceController.Instance.OneStar;
            }
            else if (level.Star == 2)
            {
                StarImage.sprite = ResourceController.Instance.TwoStar;
            }
            else if (level.Star == 3)
            {
                StarImage.sprite = ResourceController.Instance.ThreeStar;
            }
        }

        public void OnLevelButtonClick()
        {
            // Clicks on locked levels do nothing.
            if (LevelManager.Instance.Levels.First(i => i.LevelNumber == _levelIndex).Unlocked)
            {
                UiController.Instance.LevelSelectMenu.CloseMenu(LoadLevel);
            }
        }

        public void LoadLevel()
        {
            GameManager.Instance.LoadLevel(_levelIndex);
        }
    }
}
