/*
 * Serializable record of one level's number, stars and unlock flag, saved as a list.
 */
using System;
using UnityEngine;
 
namespace Ice.Models
{
    [Serializable]
    public class UnlockedLevel
    {
        [SerializeField]
        public int LevelNumber;
        [SerializeField]
        public int Star;
        [SerializeField]
        public bool Unlocked;
    }
}
