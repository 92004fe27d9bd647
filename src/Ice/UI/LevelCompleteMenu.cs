/*
 * Level-complete panel that shows the stars earned and holds the chosen follow-up action until its
 * close animation ends. Open stores the star count, hides the HUD, shows shadow and confetti,
 * triggers the open animation and plays the winning sound. The open-animation event then triggers
 * the star animation for that count. Each button stores a callback and calls Close, which resets
 * the star animator and triggers the close animation. The close-animation event runs and clears
 * the callback, then hides the panel.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Ice.UI
{
    public class LevelCompleteMenu : MonoBehaviour
    {
        public GameObject Shadown;
        public GameObject Confetti;

        /// <summary>
        /// Set by Open and read when the open animation finishes. A count of 0 sets no star
        /// trigger.
        /// </summary>
        private int _starCount;

        private Action _closeCallBack;

        public Animator StarAnimator;

        public void Open(int starCount = 0)
        {
            _starCount = starCount;
            UiController.Instance.HudMenu.Close();
            Shadown.SetActive(true);
            Confetti.SetActive(true);
            gameObject.SetActive(true);
            GetComponent<Animator>().SetTrigger("Open");
            AudioManager.Instance.PlayWinningAudio();
        }

        public void Close()
        {
            // Resets the stars to "Zero" so the next open starts from no stars.
            StarAnimator.SetTrigger("Zero");
            GetComponent<Animator>().SetTrigger("Close");
        }

        public void OnOpenPreviouLevelButtonClick()
        {
            _closeCallBack = GameManager.Instance.OpenPreviouLevel;
            Close();
        }

        public void OnOpenNextLevelButtonClick()
        {
            _closeCallBack = GameManager.Instance.OpenNextLevel;
            Close();
        }

        public void OnRetryButtonClick()
        {
            _closeCallBack = GameManager.Instance.RetryGame;
            Close();
        }

        public void OnOpenLevelMenuButtonClick()
        {
            // The map is hidden at once, not in the deferred callback.
            MapController.Instance.gameObject.SetActive(false);
            _closeCallBack = UiController.Instance.LevelSelectMenu.OpenMenu;
            Close();
        }

        /// <summary>
        /// Stores no callback, so this button only closes the panel.
        /// </summary>
        public void QuitGameButtonClick()
        {
            Close();
        }

        public void OnOpenAnimationCompleted()
        {
            if (_starCount == 1)
            {
                PlayOneStar();
            }
            else if (_starCount == 2)
            {
                PlayTwoStar();
            }
            else if (_starCount == 3)
            {
                PlayThreeStar();
            }
        }

        public void OnCloseAnimationCompleted()
        {
            // The callback runs before the panel is deactivated. It is cleared so a later close
            // does not repeat it.
            if (_closeCallBack != null)
            {
                _closeCallBack();
            }
            _closeCallBack = null;
            Shadown.SetActive(false);
            Confetti.SetActive(false);
            gameObject.SetActive(false);
        }

        public void PlayOneStar()
        {
            StarAnimator.SetTrigger("One");
        }

        public void PlayTwoStar()
        {
            StarAnimator.SetTrigger("Two");
        }

        public void PlayThreeStar()
        {
            StarAnimator.SetTrigger("Three");
        }
    }
}
