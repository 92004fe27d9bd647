/*
 * Game-over panel. Most buttons store an action and start the close animation. The action runs
 * only when the CloseAnimationCompleted animation event fires, after which the panel hides.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Ice.UI
{
    public class GameOverMenu : MonoBehaviour
    {
        private Action _callBack;

        public void RetryGameButtonClick()
        {
            _callBack = RetryGame;
            Close();
        }

        void RetryGame()
        {
            GameManager.Instance.RetryGame();
        }

        public void LevelMenuButtonClick()
        {
            MapController.Instance.gameObject.SetActive(false);
            _callBack = OpenLevelSelectMenu;
            Close();
        }

        void OpenLevelSelectMenu()
        {
            UiController.Instance.LevelSelectMenu.OpenMenu();
        }

        /// <summary>
        /// Loads the previous level at once instead of storing it as a callback.
        /// </summary>
        public void OpenPreviouLevelButtonClick()
        {
            GameManager.Instance.OpenPreviouLevel();
            Close();

        }

        public void Open()
        {
            AudioManager.Instance.PlayLoosingAudio();
            UiController.Instance.HudMenu.Close();
            gameObject.SetActive(true);
        }

        public void Close()
        {
            GetComponent<Animator>().SetTrigger("Close");
        }

        public void CloseAnimationCompleted()
        {
            // The callback is cleared after it runs, so a later close with no new choice runs
            // nothing.
            if (_callBack != null)
                _callBack();
            _callBack = null;
            gameObject.SetActive(false);
        }
    }
}
