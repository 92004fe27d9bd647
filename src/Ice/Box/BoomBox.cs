/*
 * A bomb box that counts down on each collision and explodes once the count drops below zero. The
 * explosion plays its sound, spawns the explosion effect, hits the boxes directly on its four
 * sides and then destroys the bomb. The count is stored in a serialized field and shown on a text
 * mesh through the CollisionLeft property.
 */
using UnityEngine;

namespace Ice.Box
{
    public class BoomBox : BoxBase
    {
        [Header("TEXT SETUP")]
        public MeshRenderer NumberCountDownMeshMeshRenderer;
        public TextMesh NumberCountDownMesh;

        [Header("XBOX SETUP")]
        [SerializeField]
        private int _collisionLeft;

        public override void Init()
        {
            SetLayerOrderForText();
            base.Init();
        }

        void SetLayerOrderForText()
        {
            NumberCountDownMeshMeshRenderer.sortingLayerName = "Box";
            // Draws the count on sorting layer Box at order 510, above renderers there with a
            // lower order.
            NumberCountDownMeshMeshRenderer.sortingOrder = 510;
        }

        public int CollisionLeft
        {
            get
            {
                return _collisionLeft;
            }

            set
            {
                _collisionLeft = value;
                // Every assignment, including the decrement in CollisionEnter, refreshes the
                // visible number.
                NumberCountDownMesh.text = _collisionLeft + string.Empty;
            }
        }
        public override void CollisionEnter(Vector2 fromDirection)
        {
            CollisionLeft--;
            // With a start value of 2, the first two hits show 1 and 0 and play the countdown
            // sound, and the third reaches -1 and explodes. This override skips ActiveThrone, so
            // the bomb's spike flags are never checked.
            if (CollisionLeft < 0)
            {
                AudioManager.Instance.PlayBoomExplosionAudio();
                Instantiate(ResourceController.Instance.BoomAnimation, transform.position, Quaternion.identity);

                // Each cast reaches only one unit, so only directly adjacent boxes are hit; an
                // empty side yields a null transform and is skipped.
                Transform temp1 = DefineNearestObjectByDirection(Vector2.left).transform;
                if (temp1 != null)
                {
                    BoxBase temp1Box = temp1.GetComponent<BoxBase>();
                    if (temp1Box != null)
                    {
                        temp1Box.GetHit(this);
                    }
                }
                Transform temp2 = DefineNearestObjectByDirection(Vector2.up).transform;
                if (temp2 != null)
                {
                    BoxBase temp2Box = temp2.GetComponent<BoxBase>();
                    if (temp2Box != null)
                    {
                        temp2Box.GetHit(this);
                    }
                }
                Transform temp3 = DefineNearestObjectByDirection(Vector2.right).transform;
                if (temp3 != null)
                {
                    BoxBase temp3Box = temp3.GetComponent<BoxBase>();
                    if (temp3Box != null)
                    {
                        temp3Box.GetHit(this);
                    }
                }
                Transform temp4 = DefineNearestObjectByDirection(Vector2.down).transform;
                if (temp4 != null)
                {
                    BoxBase temp4Box = temp4.GetComponent<BoxBase>();
                    if (temp4Box != null)
                    {
                        temp4Box.GetHit(this);
                    }
                }
                Despawn();
            }
            else
            {
                AudioManager.Instance.PlayBoomCountDownAudio();
            }
        }
    }
}
