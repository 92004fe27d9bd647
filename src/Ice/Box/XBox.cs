/*
 * A box that absorbs a set number of collisions, shows the remaining count as 3D text, and
 * explodes afterwards.
 */
using UnityEngine;

namespace Ice.Box
{
    public class XBox : BoxBase
    {
        #region Editor Properties

        [Header("TEXT SETUP")]
        public MeshRenderer NumberCountDownMeshMeshRenderer;
        public TextMesh NumberCountDownMesh;

        #endregion

        #region Editor Exclusive Properties

        /// <summary>
        /// Starting count set in the inspector; changing it through CollisionLeft also refreshes
        /// the text.
        /// </summary>
        [SerializeField]
        [Header("XBOX SETUP")]
        private int _collisionLeft;

        #endregion

        public override void Init()
        {
            SetLayerOrderForText();
        }

        private void SetLayerOrderForText()
        {
            NumberCountDownMeshMeshRenderer.sortingLayerName = "Box";
            NumberCountDownMeshMeshRenderer.sortingOrder     = 810;
        }

        #region Public Method

        public int CollisionLeft
        {
            get { return _collisionLeft; }
            set
            {
                _collisionLeft             = value;
                NumberCountDownMesh.text = _collisionLeft + string.Empty;
            }
        }

        public override void CollisionEnter(Vector2 fromDirection)
        {
            // Opens only once the count drops below zero: starting at 2, the third collision takes
            // it to -1 and the box explodes.
            CollisionLeft--;
            if (CollisionLeft < 0)
            {
                OpenBox();
            }
        }

        public void OpenBox()
        {
            AudioManager.Instance.PlayBoomExplosionAudio();
            var smoke = Instantiate(ResourceController.Instance.SmokeEffect);
            smoke.transform.position = transform.position;
            // The smoke is a separate object, so it stays after the box is destroyed.
            Destroy(gameObject);
        }

        #endregion
    }
}
