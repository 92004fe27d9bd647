/*
 * Opening shows the object and numbers each level button from 1 by its index; closing hides the
 * object, then runs the callback.
 */
using System;
using UnityEngine;

namespace Ice.UI
{
    public class LevelSelectMenu : MonoBehaviour
    {
        #region Editor Properties

        public LevelButton[] LevelButtons;

        #endregion

        #region Public Method

        public void OpenMenu()
        {
            gameObject.SetActive(true);
            for (int i = 0; i < LevelButtons.Length; i++)
            {
                LevelButtons[i].Init(i + 1);
            }
        }

        public void CloseMenu(Action callback)
        {
            gameObject.SetActive(false);
            // Runs only after the object is hidden; a null callback throws here.
            callback();
        }

        #endregion
    }
}
