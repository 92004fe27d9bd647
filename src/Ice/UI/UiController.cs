/*
 * Holds inspector-assigned references to the game's menus, loading canvas and dialog windows, and
 * shares them through one static instance that survives scene loads.
 */
using UnityEngine;
using Ice;
using Ice.EntryPoint;
using UnityEngine.UI;

namespace Ice.UI
{
    public class UiController : MonoBehaviour
    {
        public LoadingCanvas LoadingCanvas;

        public LevelSelectMenu LevelSelectMenu;

        public LevelCompleteMenu LevelCompleteMenu;

        public StartMenu StartMenu;

        public GameOverMenu GameOverMenu;

        public HudMenu HudMenu;

        [Space(15)]
        public DialogeWindow SmallDialogeWindow;

        public DialogeWindow LargerDialogeWindow;

        public InformationMenu InformationMenu;

        public static UiController Instance;


        #region Mono API

        private void Awake()
        {
            // Only the first controller to wake claims the instance and is kept across loads; any
            // later copy is neither registered nor destroyed.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        #endregion
    }

}
