/*
 * Shows or hides four assigned child objects, one per side, through SetActive; each method touches
 * just its own object. It also runs in edit mode, and all four fields must be assigned before
 * their methods are called.
 */
using UnityEngine;

namespace Ice.Box
{
    [ExecuteInEditMode]
    public class ThroneCP : MonoBehaviour
    {
        #region  Editor Properties

        public GameObject LeftThrone;
        public GameObject UpThrone;
        public GameObject RightThrone;
        public GameObject DownThrone;

        #endregion

        #region Public Method

        /// <summary>
        /// Activating one side leaves the other three as they were; callers hide sides with the
        /// Deactive methods.
        /// </summary>
        public void ActiveLeftThrone()
        {
            LeftThrone.SetActive(true);
        }

        public void ActiveUpThrone()
        {
            UpThrone.SetActive(true);
        }

        public void ActiveRightThrone()
        {
            RightThrone.SetActive(true);
        }
        
        public void ActiveDownThrone()
        {
            DownThrone.SetActive(true);
        }
        
        public void DeactiveLeftThrone()
        {
            LeftThrone.SetActive(false);
        }

        public void DeactiveUpThrone()
        {
            UpThrone.SetActive(false);
        }

        public void DeactiveRightThrone()
        {
            RightThrone.SetActive(false);
        }
        
        public void DeactiveDownThrone()
        {
            DownThrone.SetActive(false);
        }

        #endregion
    }
}
