/*
 * A floor marker that redirects a box passing over it. Each physics step it probes a 0.25-radius
 * circle on the box layer. The first box found latches into _currentBox, so the turn fires once
 * per arrival, and the latch clears only when the circle is empty again. A ChildBox hands the turn
 * to BoxManager for the whole linked group, while a WoodBox is turned on its own. Both receive the
 * marker position, the marker's Direction as the new heading and the center-to-center distance
 * still to travel.
 */
using System.Collections;
using UnityEngine;

namespace Ice.Box
{
    public class ChangeDirection : MonoBehaviour
    {
        #region Editor Properties

        [SerializeField]
        public CDirection Direction;

        #endregion

        #region Private Properties

        /// <summary>
        /// Handle of the polling coroutine started in Start.
        /// </summary>
        private IEnumerator _changeDirectionR;
        /// <summary>
        /// Latch for the box currently over the marker; null means the next box found will be
        /// turned.
        /// </summary>
        private BoxBase _currentBox;

        #endregion

        #region Life Cycle

        private void Start()
        {
            _changeDirectionR = ChangeDirectionRoutine();
            StartCoroutine(_changeDirectionR);
        }

        #endregion

        #region Private Method

        private IEnumerator ChangeDirectionRoutine()
        {
            while (true)
            {
                var collider = Physics2D.OverlapCircle(transform.position, 0.25f, 1 << LayerManager.BoxLayer);
                if (collider != null)
                {
                    if (_currentBox == null)
                    {
                        // The latch is set for any box on the layer, so a box with another tag is
                        // ignored until it leaves.
                        _currentBox        = collider.transform.GetComponent<BoxBase>();
                        if (collider.transform.tag == "ChildBox")
                        {
                            // Distance is measured at this moment, so a box 0.1 units short of the
                            // marker center passes 0.1 as the distance to cover along its current
                            // heading before turning.
                            if (Direction == CDirection.Left)
                                BoxManager.Instance.ChangeDirection(transform.position, Vector2.left, Vector3.Distance(transform.position, collider.transform.position));
                            else if (Direction == CDirection.Top)
                                BoxManager.Instance.ChangeDirection(transform.position, Vector2.up, Vector3.Distance(transform.position, collider.transform.position));
                            else if (Direction == CDirection.Right)
                                BoxManager.Instance.ChangeDirection(transform.position, Vector2.right, Vector3.Distance(transform.position, collider.transform.position));
                            else if (Direction == CDirection.Down)
                                BoxManager.Instance.ChangeDirection(transform.position, Vector2.down, Vector3.Distance(transform.position, collider.transform.position));
                        }
                        else if (collider.transform.tag == "WoodBox")
                        {
                            if (Direction == CDirection.Left)
                                collider.transform.GetComponent<WoodBox>().ChangeDirection(transform.position, Vector2.left, Vector3.Distance(transform.position, collider.transform.position));
                            else if (Direction == CDirection.Top)
                                collider.transform.GetComponent<WoodBox>().ChangeDirection(transform.position, Vector2.up, Vector3.Distance(transform.position, collider.transform.position));
                            else if (Direction == CDirection.Right)
                                collider.transform.GetComponent<WoodBox>().ChangeDirection(transform.position, Vector2.right, Vector3.Distance(transform.position, collider.transform.position));
                            else if (Direction == CDirection.Down)
                                collider.transform.GetComponent<WoodBox>().ChangeDirection(transform.position, Vector2.down, Vector3.Distance(transform.position, collider.transform.position));
                        }
                    }
                }
                else
                {
                    _currentBox        = null;
                }

                // Resumes after each physics step; the loop never ends, so the probe runs for the
                // marker's whole lifetime.
                yield return new WaitForFixedUpdate();
            }
        }

        #endregion
    }
}
