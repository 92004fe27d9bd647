using UnityEngine;

namespace Ice.UI
{
    // The in-level overlay that holds the audio button.
    public class HudMenu : MonoBehaviour
    {
        #region Public Method

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
