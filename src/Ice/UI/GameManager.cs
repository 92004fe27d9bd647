/*
 * Tracks the current level number and routes game flow between the menus, the loading canvas and
 * LevelManager. Its GameObject persists across scene loads. A finished level is graded by steps
 * used against the MapController thresholds, its stars are stored, the complete menu opens, and
 * the next level is unlocked. Escape opens a quit confirmation.
 */
using DG.Tweening;
using Ice.UI;
using UnityEngine;

namespace Ice.UI
{
    public class GameManager : MonoBehaviour
    {
        [HideInInspector]
        public int CurrentLevel;
        public int MinLevel;
        public int MaxLevel;

        public static GameManager Instance;

        private void Awake()
        {
            // Only the first instance initializes DOTween and becomes Instance, but
            // DontDestroyOnLoad is applied to every instance.
            if (Instance == null)
            {
                DOTween.Init();
                Instance = this;
            }
            DontDestroyOnLoad(this.gameObject);
        }

        void Start()
        {
        
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                QuitGame();
            }
        }

        public void StartGame()
        {
            UiController.Instance.StartMenu.gameObject.SetActive(false);
            UiController.Instance.LevelSelectMenu.OpenMenu();
        }

        public void LevelUp()
        {
            LevelManager.Instance.UnlockLevel(CurrentLevel);
        }

        public void LoadLevel(int level)
        {
            CurrentLevel = level;
            UiController.Instance.LoadingCanvas.LoadLevel(level);
        }

        public void LevelComplete(int usedStep)
        {
            int star = 0;
            // Branches are tested in order. With ThreeStars 10, TwoStars 11, OneStars 15 and
            // ZeroStarStep 20: 8 steps give 3 stars, 12 give 2, 17 give 1, 25 give 0.
            if (usedStep <= MapController.Instance.ThreeStars)
            {
                star = 3;
            }
            else if (usedStep >= MapController.Instance.TwoStars &&
                     usedStep < MapController.Instance.OneStars)
            {
                star = 2;
            }
            else if (usedStep >= MapController.Instance.OneStars &&
                     usedStep < MapController.Instance.ZeroStarStep)
            {
                star = 1;
            }
            else
            {
                star = 0;    
            }
            // Stars are saved before LevelUp, so SaveLevel finds the current level in the saved
            // list. LevelUp then unlocks CurrentLevel + 1.
            LevelManager.Instance.SaveLevel(CurrentLevel, star);
            UiController.Instance.LevelCompleteMenu.Open(star);
            LevelUp();
        }

        public void OpenNextLevel()
        {
            // The number changes before LoadLevel, which stores it again and starts the scene
            // load.
            CurrentLevel++;
            LoadLevel(CurrentLevel);
        }

        public void OpenPreviouLevel()
        {
            CurrentLevel--;
            LoadLevel(CurrentLevel);
        }

        public void RetryGame()
        {
            // Reloads the current level's scene without changing CurrentLevel.
            UiController.Instance.LoadingCanvas.LoadLevel(CurrentLevel);
        }

        public void QuitGame()
        {
            UiController.Instance.LargerDialogeWindow.Open("YES", "NO", "ARE YOU SURE WANT TO QUIT ?", () => Application.Quit());
        }
    }
}
