/*
 * Full-screen loading overlay. LoadLevel activates it and starts a coroutine that fades the canvas
 * in over about one second and starts an asynchronous load of build scene levelIndex + 1. It
 * copies load progress to the slider each frame, then fades out, deactivates the overlay and
 * reopens the HUD. With the +1 offset, level 1 loads build scene 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ice.UI
{
    public class LoadingCanvas : MonoBehaviour
    {
        public Slider LoadingSlider;
        public CanvasRenderer LoadingCanvasRenderer;

        private float _duration;

        private AsyncOperation _loadingSceneAsync;

        IEnumerator FadeInRoutine()
        {
            LoadingSlider.gameObject.SetActive(true);
            _duration = 0;
            while (true)
            {
                // Alpha grows by frame time. At 60 fps that is about 0.017 per frame, so it
                // reaches 1 after roughly 60 frames and may slightly overshoot.
                _duration += Time.deltaTime;
                LoadingCanvasRenderer.SetAlpha(_duration);
                if (_duration >= 1)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        IEnumerator FadeOutRoutine()
        {
            LoadingSlider.gameObject.SetActive(false);
            _duration = 1;
            while (true)
            {
                // Mirror of the fade-in: alpha falls from 1 to 0 over about a second.
                _duration -= Time.deltaTime;
                LoadingCanvasRenderer.SetAlpha(_duration);
                if (_duration <= 0)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        IEnumerator LoadALevel(int levelIndex)
        {
            _loadingSceneAsync = SceneManager.LoadSceneAsync(levelIndex + 1);
            yield return _loadingSceneAsync;
        }

        IEnumerator LoadLevelRoutine(int levelIndex)
        {
            LoadingSlider.value = 0;
            yield return StartCoroutine(FadeInRoutine());
            // Not yielded. StartCoroutine runs LoadALevel up to its first yield at once, so
            // _loadingSceneAsync is set before the loop reads it.
            StartCoroutine(LoadALevel(levelIndex));
            while (true)
            {
                LoadingSlider.value = _loadingSceneAsync.progress;
                // The fade-out starts only once progress reaches 1.
                if (_loadingSceneAsync.progress >= 1)
                {
                    yield return StartCoroutine(FadeOutRoutine());
                    gameObject.SetActive(false);
                    UiController.Instance.HudMenu.Open();
                    break;
                }
                yield return null;
            }
        }

        public void LoadLevel(int levelIndex)
        {
            gameObject.SetActive(true);
            StartCoroutine(LoadLevelRoutine(levelIndex));
        }
    }
}
