/*
 * Adds a thumbnail sprite, which LevelButton shows on unlocked levels.
 */
using System;
using UnityEngine;

namespace Ice.Models
{
    [Serializable]
    public class Level : UnlockedLevel
    {
        [SerializeField]
        public Sprite LevelThumb;
    }
}
