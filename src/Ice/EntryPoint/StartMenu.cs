using UnityEngine;

namespace Ice.EntryPoint
{
    // The first screen; its play button calls GameManager.StartGame.
    public class StartMenu : MonoBehaviour
    {
    }
}
