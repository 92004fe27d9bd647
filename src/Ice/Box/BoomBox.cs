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
                Transform leftTransform = DefineNearestObjectByDirection(Vector2.left).transform;
                if (leftTransform != null)
                {
                    BoxBase leftBox = leftTransform.GetComponent<BoxBase>();
                    if (leftBox != null)
                    {
                        leftBox.GetHit(this);
                    }
                }
                Transform upTransform = DefineNearestObjectByDirection(Vector2.up).transform;
                if (upTransform != null)
                {
                    BoxBase upBox = upTransform.GetComponent<BoxBase>();
                    if (upBox != null)
                    {
                        upBox.GetHit(this);
                    }
                }
                Transform rightTransform = DefineNearestObjectByDirection(Vector2.right).transform;
                if (rightTransform != null)
                {
                    BoxBase rightBox = rightTransform.GetComponent<BoxBase>();
                    if (rightBox != null)
                    {
                        rightBox.GetHit(this);
                    }
                }
                Transform downTransform = DefineNearestObjectByDirection(Vector2.down).transform;
                if (downTransform != null)
                {
                    BoxBase downBox = downTransform.GetComponent<BoxBase>();
                    if (downBox != null)
                    {
                        downBox.GetHit(this);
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
