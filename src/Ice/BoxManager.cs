/*
 * Drives the player's group of linked ChildBox objects: swipes start a move of the whole group,
 * and the manager tracks its state, redirects, screen wrapping, winning and losing. A move
 * collects the group from MainBox, uses the shortest free distance any member has, and tweens
 * every member the same way. Per-box completion calls count down shared counters until the move
 * ends. Flags block new swipes while a move runs, while a WoodBox moves, and for the rest of a
 * swipe gesture. A coroutine watches the WinPoint list to end the level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Ice.UI;
using UnityEngine;

namespace Ice
{
    public class BoxManager : MonoBehaviour
    {
        #region Editor Properties

        public Ice.Box.ChildBox MainBox;
        public List<WinPoint>   WinPoint;

        #endregion

        #region Public Properties

        /// <summary>
        /// Set in Awake; every box, marker and line reaches the manager through it, and the last
        /// manager to wake replaces any earlier one.
        /// </summary>
        public static BoxManager Instance;

        #endregion

        #region Private Properties

        /// <summary>
        /// Boxes still moving in the current move; MovingComplete counts it down.
        /// </summary>
        private int _onMovingBox;
        /// <summary>
        /// Boxes still finishing the leg toward a change-direction marker; ContinuesChangeDirection
        /// counts it down.
        /// </summary>
        private int _onChangeDirectionMovingBox;
        private bool _isOnMoving;
        private Vector2 _changedDirection;
        private List<Ice.Box.ChildBox> _boxBases;

        /// <summary>
        /// Heading of the latest move, reused by redirects and screen wrapping.
        /// </summary>
        private Vector2 _currentDirection;

        /// <summary>
        /// Set while a WoodBox moves and after a win; while set, swipes are ignored.
        /// </summary>
        private bool _instantlyLockMove;

        /// <summary>
        /// Swipes that started a move, reported on level completion; wraps and redirects don't add
        /// to it.
        /// </summary>
        private int _usedStep;

        /// <summary>
        /// Set by Move and cleared on swipe end, so one swipe gesture starts at most one move.
        /// </summary>
        private bool _lockedSwipe;
        #endregion

        #region Life Cycle

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            StartCoroutine(CheckWinRoutine());
        }

        #endregion

        #region Private Method

        /// <summary>
        /// distance / 10f * 0.5f
        /// </summary>
        private float CalculateDuration(float distance)
        {
            // 0.05 s per unit, the same rate as WoodBox: a distance of 6 gives 0.3 s.
            return (distance / 10f) * 0.5f;
        }

        private float GetDistance(Vector2 direction)
        {
            // Every member moves to OnFireLayer while measuring and back to BoxLayer before
            // returning, so probes filtering on BoxLayer see the group again afterwards.
            foreach (var boxBase in _boxBases)
            {
                boxBase.SetLayer(LayerManager.OnFireLayer);
            }

            // The list always holds MainBox, so index 0 exists.
            var dist = _boxBases[0].GetMovingDistance(direction);
            for (int i = 1; i < _boxBases.Count; i++)
            {
                var boxBase     = _boxBases[i];
                var distance = boxBase.GetMovingDistance(direction);
                // Keeps the smallest: distances 3, 5 and 2 give 2, so the group moves only as far
                // as its most blocked member can.
                if (distance <= dist)
                {
                    dist = distance;
                }
            }

            foreach (var boxBase in _boxBases)
            {
                boxBase.SetLayer(LayerManager.BoxLayer);
            }
            return dist;
        }

        private void StopAllMovingBox()
        {
            if (_boxBases != null)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.StopMoving();
                }
            }
        }

        #endregion

        #region Public Method

        public void ChangeDirection(Vector3 targetPos, Vector2 direction, float distance)
        {
            // Rebuilds the group before StopAllMovingBox, so the current members are the ones
            // stopped.
            _boxBases = new List<Ice.Box.ChildBox>();
            _changedDirection = direction;
            MainBox.GetAllBoxes(ref _boxBases);
            // ContinuesChangeDirection counts this down and starts the turn at zero.
            _onChangeDirectionMovingBox = _boxBases.Count;
            var duration = CalculateDuration(distance);
            StopAllMovingBox();
            // The leg to the marker continues along the old heading; the new one is used only
            // after the countdown.
            if (_currentDirection == Vector2.left)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.GoToChangeDirectionLeft(distance, duration);
                }
            }
            else if (_currentDirection == Vector2.up)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.GoToChangeDirectionUp(distance, duration);
                }
            }
            else if (_currentDirection == Vector2.right)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.GoToChangeDirectionRight(distance, duration);
                }
            }
            else if (_currentDirection == Vector2.down)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.GoToChangeDirectionDown(distance, duration);
                }
            }
        }

        public void ContinuesChangeDirection()
        {
            _onChangeDirectionMovingBox--;
            if (_onChangeDirectionMovingBox == 0)
            {
                // Starts the move in the marker's direction; Move locks swipes, and they are
                // unlocked right after.
                Move(_changedDirection);
                _lockedSwipe = false;
            }
        }

        private void Move(Vector2 direction)
        { 
            AudioManager.Instance.PlaySlideAudio();
            // Locks swipes until On_SwipeEnd, a wrap or a redirect clears the lock.
            _lockedSwipe        = true;
            _isOnMoving        = true;
            _currentDirection  =  direction;
            _boxBases           = new List<Ice.Box.ChildBox>();
            
            MainBox.GetAllBoxes(ref _boxBases);
            // Counter that MovingComplete decrements; the landing effects run when it reaches
            // zero.
            _onMovingBox = _boxBases.Count;
            var distance = GetDistance(direction);
            var duration = CalculateDuration(distance);
            if (direction == Vector2.left)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.MoveLeft(distance, duration);
                }
            }
            else if (direction == Vector2.up)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.MoveUp(distance, duration);
                }
            }
            else if (direction == Vector2.right)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.MoveRight(distance, duration);
                }
            }
            else if (direction == Vector2.down)
            {
                foreach (var boxBase in _boxBases)
                {
                    boxBase.MoveDown(distance, duration);
                }
            }
        }

        public void MovingComplete()
        {
            _onMovingBox--;
            if (_onMovingBox <= 0)
            {
                AudioManager.Instance.StopAudioSource();
                Camera.main.transform.DOShakePosition(0.05f, 0.1f, 1, 1);
                // The group is collected again here, so boxes linked during the move also play the
                // collision animation.
                _boxBases = new List<Ice.Box.ChildBox>();
                MainBox.GetAllBoxes(ref _boxBases);
                foreach (var boxBase in _boxBases)
                {
                    boxBase.GetComponent<Animator>().SetTrigger("Collision");
                }

                AudioManager.Instance.PlayBoxImpactAudio();
                // Clearing this is what lets OnSwipe start the next move.
                _isOnMoving = false;
            }
        }

        public void LockMoving()
        {
            _instantlyLockMove = true;
        }

        public void UnLockMoving()
        {
            _instantlyLockMove = false;
        }

        #endregion

        #region Private Method

        private void OnSwipe(Gesture gesture)
        {
            if (_lockedSwipe) return;
            // A WoodBox move or an unfinished group move also blocks input.
            if (!_instantlyLockMove && !_isOnMoving)
            {
                _usedStep++;
                if (gesture.swipe == EasyTouch.SwipeDirection.Left)
                {
                    Move(Vector2.left);
                }
                else if (gesture.swipe == EasyTouch.SwipeDirection.Up)
                {
                    Move(Vector2.up);
                }
                else if (gesture.swipe == EasyTouch.SwipeDirection.Right)
                {
                    Move(Vector2.right);
                }
                else if (gesture.swipe == EasyTouch.SwipeDirection.Down)
                {
                    Move(Vector2.down);
                }
                else
                {
                    // A swipe whose direction is none of the four undoes the step count and starts
                    // nothing.
                    _usedStep--;
                    _isOnMoving = false;
                }
            }
        }

        private void On_SwipeEnd(Gesture gesture)
        {
            _lockedSwipe = false;
        }

        private IEnumerator CheckWinRoutine()
        {
            var key = true;
            while (key)
            {
                // All is true for an empty list, but the group always holds MainBox, so an empty
                // list never passes the count check.
                if (WinPoint.All(i => i.HasBox == true))
                {
                    var boxBases = new List<Ice.Box.ChildBox>();
                    MainBox.GetAllBoxes(ref boxBases);
                    // Wins only when the group has exactly one box per win point, e.g. 4 points
                    // and 4 linked boxes.
                    if (boxBases.Count == WinPoint.Count)
                    {
                        StopAllMovingBox();

                        foreach (var winPoint in WinPoint)
                        {
                            // Snaps each box onto its point before the level is reported.
                            winPoint.FixedPos();
                        }
                        _instantlyLockMove = true;
                        GameManager.Instance.LevelComplete(_usedStep);
                        _usedStep          = 0;
                        // Ends the loop, so the win is reported once.
                        key                = false;
                    }
                }

                yield return new WaitForFixedUpdate();
            }
        }

        public void EndLessLineEnter()
        {
            // Stops the running move, shifts every member the same amount, and restarts the move
            // along the same heading without counting a step.
            StopAllMovingBox();
            List<Ice.Box.ChildBox> boxBases = new List<Ice.Box.ChildBox>();
            MainBox.GetAllBoxes(ref boxBases);
            if (_currentDirection == Vector2.left)
            {
                foreach (var boxBase in boxBases)
                {
                    // Moving left, a member at x = -13 ends at x = 13; vertical wraps use 20
                    // instead of 26.
                    boxBase.transform.position =
                        new Vector3(boxBase.transform.position.x + 26f, boxBase.transform.position.y);
                }
            }
            else if (_currentDirection == Vector2.right)
            {
                foreach (var boxBase in boxBases)
                {
                    boxBase.transform.position =
                        new Vector3(boxBase.transform.position.x - 26f, boxBase.transform.position.y);
                }
            }
            else if (_currentDirection == Vector2.up)
            {
                foreach (var boxBase in boxBases)
                {
                    boxBase.transform.position =
                        new Vector3(boxBase.transform.position.x, boxBase.transform.position.y - 20f);
                }
            }
            else if (_currentDirection == Vector2.down)
            {
                foreach (var boxBase in boxBases)
                {
                    boxBase.transform.position =
                        new Vector3(boxBase.transform.position.x, boxBase.transform.position.y + 20f);
                }
            }
            Move(_currentDirection);
            _lockedSwipe = false;
        }

        public void CheckGameOver(Ice.Box.BoxBase boxBase)
        {
            // Only a hit on MainBox opens the game-over menu; other boxes are ignored.
            if (MainBox == boxBase)
            {
                UiController.Instance.GameOverMenu.Open();    
            }
        }

        #region Event Handle

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled manager gets no swipes.
            EasyTouch.On_Swipe       += OnSwipe;
            EasyTouch.On_SwipeEnd    += On_SwipeEnd;
        }

        void OnDisable()
        {
            EasyTouch.On_Swipe    -= OnSwipe;
            EasyTouch.On_SwipeEnd -= On_SwipeEnd;
        }

        #endregion

        #endregion
    }
}
