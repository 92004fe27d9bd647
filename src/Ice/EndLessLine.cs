/*
 * A screen-edge line that wraps boxes crossing it. Each physics step it probes a 20-unit band one
 * unit thick on the box layer; the band is vertical for the Horizontal type and horizontal
 * otherwise. A ChildBox hands the wrap to BoxManager, which moves the whole group, while a WoodBox
 * wraps itself. OverlapArea returns a single collider, so one box is handled per step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ice
{
    public class EndLessLine : MonoBehaviour
    {
        #region Editor Properties

        /// <summary>
        /// Left unset, it reads Vertical, the enum's first member.
        /// </summary>
        [SerializeField]
        private EndLessLineType Type;

        #endregion

        #region Life Cycle

        void Start()
        {
            StartCoroutine(EndLessCheckRoutine());
        }

        #endregion

        #region Private Method

        private IEnumerator EndLessCheckRoutine()
        {
            if (Type == EndLessLineType.Horizontal)
            {
                while (true)
                {
                    // Corners at (-0.5, 10) and (0.5, -10) from the line: a band 1 wide and 20
                    // tall.
                    var targetCollider = Physics2D.OverlapArea(transform.position + new Vector3(-0.5f, 10f),
                        transform.position + new Vector3(0.5f, -10f), 1 << LayerManager.BoxLayer);
                    if (targetCollider != null)
                    {
                        if (targetCollider.tag == "ChildBox")
                        {
                            BoxManager.Instance.EndLessLineEnter();
                        }
                        else if (targetCollider.tag == "WoodBox")
                        {
                            targetCollider.GetComponent<Box.WoodBox>().OnEndlessLine();
                        }
                    }

                    yield return new WaitForFixedUpdate();
                }
            }
            else
            {
                while (true)
                {
                    // Corners at (10, -0.5) and (-10, 0.5): a band 20 wide and 1 tall.
                    var targetCollider = Physics2D.OverlapArea(transform.position + new Vector3(10f, -0.5f),
                        transform.position + new Vector3(-10, 0.5f), 1 << LayerManager.BoxLayer);
                    if (targetCollider != null)
                    {
                        if (targetCollider.tag == "ChildBox")
                        {
                            BoxManager.Instance.EndLessLineEnter();
                        }
                        else if (targetCollider.tag == "WoodBox")
                        {
                            targetCollider.GetComponent<Box.WoodBox>().OnEndlessLine();
                        }
                    }

                    yield return new WaitForFixedUpdate();
                }
            }
        }

        #endregion

        /// <summary>
        /// Horizontal selects the tall band and Vertical the wide one.
        /// </summary>
        private enum EndLessLineType
        {
            Vertical,
            Horizontal
        }
    }
}
