/*
 * Startup loader. On Start it loads build scene 1 asynchronously and copies the load progress to a
 * slider each frame until progress reaches 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    public Slider LoadingSlider;

    private AsyncOperation _loadingSceneAsync;

    void Start()
    {
        LoadGame();
    }


    public void LoadGame()
    {
        gameObject.SetActive(true);
        StartCoroutine(LoadLevelRoutine());
    }

    IEnumerator LoadLevel()
    {
        _loadingSceneAsync = SceneManager.LoadSceneAsync(1);
        yield return _loadingSceneAsync;
    }

    IEnumerator LoadLevelRoutine()
    {
        LoadingSlider.value = 0;
        // Not yielded, so the operation is stored before the loop reads it.
        StartCoroutine(LoadLevel());
        while (true)
        {
            LoadingSlider.value = _loadingSceneAsync.progress;
            if (_loadingSceneAsync.progress >= 1)
            {
                break;
            }
            yield return null;
        }
    }
}
