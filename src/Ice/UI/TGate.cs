/*
 * Paired teleport gate. Each gate checks every physics step for a box within 0.3 units and hands
 * it to its partner Gate. The partner snaps the box to its own position and sends it out in its
 * Direction. The first box of a group sets the distance, by raycast, and the group size. Each
 * later box travels one unit less, so the group stacks behind the first. This state resets once
 * the whole group has passed, and the gate's box slot clears 0.3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using Ice.Box;
using UnityEngine;

namespace Ice.UI
{
    public class TGate : MonoBehaviour
    {
        public CDirection Direction;
        public TGate Gate;

        /// <summary>
        /// Distance measured for the first box of a group and reused for the rest.
        /// </summary>
        private float _nextMovingDistance;
        private Vector2 _teleportMoving;
        private BoxBase _inGateBoxBase;
        /// <summary>
        /// 0 means no group is in progress, so the next box starts a new one.
        /// </summary>
        private int _childBoxCount;
        /// <summary>
        /// Boxes of the current group already sent out; each one shortens the next box's distance.
        /// </summary>
        private int _passedBoxCount;

        void Start()
        {
            StartTeleportingCheck();
        }

        public void StartTeleportingCheck()
        {
            StartCoroutine(TeleportingCheckRoutine());
        }

        public void RecivedBox(BoxBase boxBase)
        {
            // Filling the slot stops this gate's own check from sending the arriving box straight
            // back through its partner.
            _inGateBoxBase = boxBase;
            _inGateBoxBase.transform.position = transform.position;

            // Only the first box of a group sets the count and direction. A "ChildBox" counts
            // every box GetAllBoxes puts in the list; any other box counts as 1.
            if (_childBoxCount == 0)
            {
                if (boxBase.tag == "ChildBox")
                {
                    var childBoxes = new List<ChildBox>();
                    _inGateBoxBase.GetComponent<ChildBox>()
                        .GetAllBoxes(ref childBoxes);
                    _childBoxCount = childBoxes.Count;
                }
                else
                {
                    _childBoxCount = 1;
                }
                if (Direction == CDirection.Left)
                {
                    _teleportMoving = Vector2.left;
                    _nextMovingDistance = GetMovingDistance(Vector2.left);
                }
                else if (Direction == CDirection.Top)
                {
                    _teleportMoving = Vector2.up;
                    _nextMovingDistance = GetMovingDistance(Vector2.up);
                }
                else if (Direction == CDirection.Right)
                {
                    _teleportMoving = Vector2.right;
                    _nextMovingDistance = GetMovingDistance(Vector2.right);
                }
                else
                {
                    _teleportMoving = Vector2.down;
                    _nextMovingDistance = GetMovingDistance(Vector2.down);
                }
            }
            // With a measured distance of 5 and three boxes, they travel 5, 4 and 3.
            boxBase.TeleportMoving(_nextMovingDistance - _passedBoxCount,
                                   _teleportMoving);
            _passedBoxCount++;
            // After the last box of the group, the counters reset and the slot clears after a
            // delay.
            if (_passedBoxCount == _childBoxCount)
            {
                _passedBoxCount = 0;
                _childBoxCount = 0;
                StartCoroutine(WaitToReactiveTeleportGate());
            }
        }

        IEnumerator TeleportingCheckRoutine()
        {
            while (true)
            {
                // The layer mask is 1 << BoxLayer, so only box colliders are found.
                var targetCollider = Physics2D.OverlapCircle(transform.position,
                                                            0.3f,
                                                            1 << LayerManager.BoxLayer);
                // Only sends a box while this gate's slot is empty. Here the slot is filled and
                // cleared in the same step, so it only blocks while this gate is receiving.
                if (targetCollider != null && _inGateBoxBase == null)
                {
                    _inGateBoxBase = targetCollider.GetComponent<BoxBase>();
                    // The box is stopped before the partner snaps and moves it.
                    _inGateBoxBase.StopMoving();
                    Gate.RecivedBox(_inGateBoxBase);
                    _inGateBoxBase = null;
                }
                yield return new WaitForFixedUpdate();
            }
        }

        public RaycastHit2D DetechTagetByDirectionAndRaycastLength(Vector2 direction,
                                                                   float raycatLength = float.PositiveInfinity)
        {

            return Physics2D.Raycast(transform.position,
                                     direction,
                                     raycatLength,
                                     1 << LayerManager.BoxLayer);
        }

        public float GetMovingDistance(Vector2 direction)
        {
            var hit = DetechTagetByDirectionAndRaycastLength(direction);
            if (hit.transform)
            {
                // Stops one unit short of the box hit: a box 6 units away gives 5.
                return Vector3.Distance(hit.transform.position, transform.position) - 1;
                    
            }
            // With nothing hit, the box travels 50 units.
            return 50f;
        }

        IEnumerator WaitToReactiveTeleportGate()
        {
            while (true)
            {
                // Waits once; the loop breaks after a single pass.
                yield return new WaitForSeconds(0.3f);
                _inGateBoxBase = null;

                break;
            }
        }
    }
}
