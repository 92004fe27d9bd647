/*
 * A lone box that slides when struck and can be redirected or wrapped around the field. A strike
 * starts MoveByDirection, which records the heading and locks swipes for the player's group until
 * the move finishes. A redirect first carries the box along its current heading to the marker,
 * then MoveComplete starts a new move in the stored direction. Only the final MoveComplete unlocks
 * swipes.
 */
using DG.Tweening;
using UnityEngine;

namespace Ice.Box
{
    public class WoodBox : BoxBase
    {
        #region Private Properties

        /// <summary>
        /// Heading of the current slide, reused by redirect and wrap.
        /// </summary>
        private Vector2 _currentDirection;
        /// <summary>
        /// Set while finishing the leg before a redirect, so MoveComplete starts another move
        /// instead of unlocking.
        /// </summary>
        private bool    _inChangeDirection;
        private Vector2 _changeDirection;

        #endregion

        #region Public Method

        public override void CollisionEnter(Vector2 fromDirection)
        {
            MoveByDirection(fromDirection);
        }

        private void MoveByDirection(Vector2 fromDirection)
        {
            _currentDirection = fromDirection;
            BoxManager.Instance.LockMoving();
            var distance = GetMovingDistance(fromDirection);
            var duration = CalculateDuration(distance);
            if (fromDirection == Vector2.left)
            {
                MoveLeft(distance, duration);
            }
            else if (fromDirection == Vector2.up)
            {
                MoveUp(distance, duration);
            }
            else if (fromDirection == Vector2.down)
            {
                MoveDown(distance, duration);
            }
            else if (fromDirection == Vector2.right)
            {
                MoveRight(distance, duration);
            }
        }

        public void ChangeDirection(Vector3 targetPos, Vector2 direction, float distance)
        {
            // Kills the running tween so the new leg replaces the old move instead of running
            // beside it.
            transform.DOKill();
            _inChangeDirection = true;
            _changeDirection   = direction;
            var duration = CalculateDuration(distance);
            if (_currentDirection == Vector2.left)
            {
                MoveLeft(distance, duration);
            }
            else if (_currentDirection == Vector2.up)
            {
                MoveUp(distance, duration);
            }
            else if (_currentDirection == Vector2.right)
            {
                MoveRight(distance, duration);
            }
            else if (_currentDirection == Vector2.down)
            {
                MoveDown(distance, duration);
            }
        }

        /// <summary>
        /// distance / 10f * 0.5f
        /// </summary>
        private float CalculateDuration(float distance)
        {
            // 0.05 s per unit: a distance of 4 gives 4 / 10 * 0.5 = 0.2 s.
            return (distance / 10f) * 0.5f;
        }

        public override void MoveComplete()
        {
            if (_inChangeDirection)
            {
                // MoveByDirection re-locks swipes and updates _currentDirection before the flag is
                // cleared.
                MoveByDirection(_changeDirection);
                _inChangeDirection = false;
            }
            else
            {
                BoxManager.Instance.UnLockMoving();
                base.MoveComplete();
            }
        }

        public void OnEndlessLine()
        {
            StopMoving();
            if (_currentDirection == Vector2.left)
            {
                // Moving left, a box at x = -13 reappears at x = 13, then resumes the same
                // heading.
                transform.position = new Vector3(transform.position.x + 26f, transform.position.y);
            }
            else if (_currentDirection == Vector2.right)
            {
                transform.position = new Vector3(transform.position.x - 26f, transform.position.y);
            }
            else if (_currentDirection == Vector2.up)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - 20f);
            }
            else if (_currentDirection == Vector2.down)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y + 20f);
            }
            MoveByDirection(_currentDirection);
        }

        public override void ActiveCollisionEnter()
        {
            ActiveThrone(CurrentDirection * -1);
            base.ActiveCollisionEnter();
        }

        public override void GetHit(BoxBase fromBox)
        {
            // Destroyed only when the striker's priority is at least its own; equal priority also
            // destroys it.
            if (fromBox.DestroyerPriority >= DestroyerPriority)
            {
                base.GetHit(fromBox);
                Destroy(gameObject);
            }
        }

        #endregion
    }
}
