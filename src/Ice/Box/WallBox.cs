/*
 * The empty GetHit override makes walls ignore every hit from any box.
 */
using UnityEngine;

namespace Ice.Box
{
    [ExecuteInEditMode]
    public class WallBox : BoxBase
    {
        public override void GetHit(BoxBase fromBox)
        {
        }
    }
}
