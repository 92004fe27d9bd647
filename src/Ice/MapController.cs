/*
 * Holds the step thresholds that GameManager.LevelComplete compares against when grading a level,
 * reached through the Instance set in Awake.
 */
using Ice.Box;
using UnityEngine;

namespace Ice
{
    public class MapController : MonoBehaviour
    {
        public static MapController Instance;
        public int ThreeStars;
        public int TwoStars;
        public int OneStars;
        public int ZeroStarStep;

        void Awake()
        {
            Instance = this;
        }
    }
}
