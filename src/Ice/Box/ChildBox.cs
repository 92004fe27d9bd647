/*
 * A box that joins a linked group when struck. The links form an undirected graph, stored in both
 * boxes, which GetAllBoxes walks to collect the group BoxManager moves together. When the group's
 * active box hits something, it passes the collision to the nearest object ahead; a ChildBox that
 * is struck looks back toward the striker and links to it. Being hit may despawn the box after
 * unlinking it from its neighbours.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ice.Box
{
    public class ChildBox : BoxBase
    {
        #region Editor Properties

        [SerializeField]
        [Header("BoxConnection")] public List<ChildBox> LinkedBoxBases = new List<ChildBox>();

        #endregion

        public override void ActiveCollisionEnter()
        {
            // Shows the throne on the side facing back, opposite to the travel direction.
            ActiveThrone(CurrentDirection * -1);
            var nearest = DefineNearestObjectByDirection(CurrentDirection);
            var box     = nearest.transform;
            if (box != null)
            {
                var boxBase = box.GetComponent<BoxBase>();
                if (boxBase != null)
                {
                    boxBase.CollisionEnter(CurrentDirection);
                }
            }
        }

        public override void ActiveThrone(Vector2 direction)
        {
            base.ActiveThrone(direction);
        }

        public override void CollisionEnter(Vector2 fromDirection)
        {
            base.CollisionEnter(fromDirection);
            // get nearest object
            var nearest = DefineNearestObjectByDirection(fromDirection * -1);
            var box     = nearest.transform;

            if (box != null)
            {
                // Links are added on both sides, so either box can reach the other in GetAllBoxes;
                // AddLinkedBox skips duplicates.
                if (box.tag == "ChildBox")
                {
                    var boxBase = box.GetComponent<ChildBox>();
                    boxBase.AddLinkedBox(this);
                    AddLinkedBox(box.GetComponent<ChildBox>());
                }
            }
        }

        public void ClearLinkedBox()
        {
            // clear
            foreach (var boxBase in LinkedBoxBases)
            {
                boxBase.RemoveLinkedBox(this);
            }

            LinkedBoxBases = new List<ChildBox>();
        }

        public void AddLinkedBox(ChildBox boxBase)
        {
            if (LinkedBoxBases.All(i => i != boxBase))
            {
                LinkedBoxBases.Add(boxBase);
            }
        }

        public void RemoveLinkedBox(ChildBox boxBase)
        {
            LinkedBoxBases.Remove(boxBase);
        }

        /// <summary>
        /// Get all child boxes
        /// </summary>
        public void GetAllBoxes(ref List<ChildBox> boxBases)
        {
            // Depth-first walk: a box already in the list is skipped, so cycles end. The starting
            // box is always added first, so a fresh list is never left empty.
            if (boxBases.All(i => i != this))
            {
                boxBases.Add(this);
                foreach (var boxBase in LinkedBoxBases)
                {
                    if (boxBases.All(i => i != boxBase))
                    {
                        boxBase.GetAllBoxes(ref boxBases);
                    }
                }
            }
        }

        public override void GetHit(BoxBase fromBox)
        {
            base.GetHit(fromBox);
            // Runs before the priority test, so hitting the main box ends the game even if it
            // survives.
            BoxManager.Instance.CheckGameOver(this);
            if (DestroyerPriority <= fromBox.DestroyerPriority)
            {
                foreach (var boxBase in LinkedBoxBases)
                {
                    boxBase.RemoveLinkedBox(this);
                }

                Despawn();
            }
        }
    }
}
