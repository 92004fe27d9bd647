// Replacement for EasyTouch (HedgehogTeam.EasyTouch), written from its callers: a drag from one
// screen point to another becomes a swipe in one of eight directions, raised as On_Swipe and then
// On_SwipeEnd.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public EasyTouch.SwipeDirection swipe;
    }

    public class EasyTouch
    {
        public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight }

        public delegate void SwipeHandler(Gesture gesture);

        public static event SwipeHandler On_Swipe;
        public static event SwipeHandler On_SwipeEnd;

        // Screen points, y up. Mostly horizontal is Left or Right, mostly vertical Up or Down, and
        // anything between is diagonal.
        public static void Drag(Vector2 from, Vector2 to)
        {
            float dx = to.x - from.x, dy = to.y - from.y;
            var gesture = new Gesture { swipe = Classify(dx, dy) };
            On_Swipe?.Invoke(gesture);
            On_SwipeEnd?.Invoke(gesture);
        }

        static SwipeDirection Classify(float dx, float dy)
        {
            if (dx == 0 && dy == 0) return SwipeDirection.None;
            if (System.Math.Abs(dx) > 2 * System.Math.Abs(dy)) return dx < 0 ? SwipeDirection.Left : SwipeDirection.Right;
            if (System.Math.Abs(dy) > 2 * System.Math.Abs(dx)) return dy < 0 ? SwipeDirection.Down : SwipeDirection.Up;
            if (dy > 0) return dx < 0 ? SwipeDirection.UpLeft : SwipeDirection.UpRight;
            return dx < 0 ? SwipeDirection.DownLeft : SwipeDirection.DownRight;
        }
    }
}
