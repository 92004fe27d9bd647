/*
 * Shared behaviour for every box: measuring how far a slide can go, tweening the move with
 * DOTween, and resolving the impact at its end. GetMovingDistance also records CurrentDirection,
 * which ContinueMoving reads to start the tween. On completion MoveComplete notifies BoxManager
 * and passes the collision to the box directly ahead, whose CollisionEnter checks its spikes and
 * may call GetHit on the mover. Direction-change moves reuse the same tweens with a different
 * completion callback.
 */
using UnityEngine;
using DG.Tweening;

namespace Ice.Box
{
    public abstract class BoxBase : MonoBehaviour
    {
        [HideInInspector]
        public Vector2 CurrentDirection;

        [Header("THRONE SETUP")]
        public bool LeftThrone;
        public bool UpThrone;
        public bool RightThrone;
        public bool DownThrone;

        [Header("BOX PROPERTIES")]
        [SerializeField]
        public int DestroyerPriority;

        void Start()
        {
            Init();
        }

        public virtual void Init()
        {
        }

        public virtual void ActiveThrone(Vector2 fromDirection)
        {
            // Reversed so it points from this box back toward the mover: a box sliding right
            // arrives with right, which becomes left and is checked against LeftThrone.
            fromDirection *= -1f;
            if ((fromDirection == Vector2.left && LeftThrone) || (fromDirection == Vector2.up && UpThrone) || (fromDirection == Vector2.right && RightThrone) || (fromDirection == Vector2.down && DownThrone))
            {
                // The hit reaches only a box within one unit on that side, normally the one that
                // has just stopped against it.
                Transform nearestTransform = DefineNearestObjectByDirection(fromDirection).transform;
                if (nearestTransform != null)
                {
                    BoxBase nearestBox = nearestTransform.GetComponent<BoxBase>();
                    if (nearestBox != null)
                    {
                        nearestBox.GetHit(this);
                    }
                }
            }
        }

        public virtual void GetHit(BoxBase fromBox)
        {
            // The base reaction only plays sound and spawns smoke; it does not remove the box.
            AudioManager.Instance.PlayBoomExplosionAudio();
            var smoke = Instantiate(ResourceController.Instance.SmokeEffect);
            smoke.transform.position = transform.position;
        }

        public RaycastHit2D DetechTagetByDirectionAndRaycastLength(Vector2 direction, float raycatLength = Mathf.Infinity)
        {
            // Casts against the box layer from the box's own centre, without changing its layer.
            return Physics2D.Raycast(transform.position, direction, raycatLength, 1 << LayerManager.BoxLayer);
        }

        public float GetMovingDistance(Vector2 direction)
        {
            CurrentDirection = direction;
            RaycastHit2D DetectHit = DetechTagetByDirectionAndRaycastLength(direction, Mathf.Infinity);
            if (DetectHit.transform)
            {
                // Stops half a unit short of a OneWay object and a full unit short of anything
                // else, so a box 4 units from a wall moves 3. With no hit, the slide is a fixed 50
                // units.
                if (DetectHit.transform.tag == "OneWay")
                {
                    return Vector3.Distance(DetectHit.transform.position, transform.position) - 0.5f;
                }
                return Vector3.Distance(DetectHit.transform.position, transform.position) - 1.0f;
            }
            else
            {
                return 50f;
            }
        }

        public void SetLayer(int i)
        {
            gameObject.layer = i;
        }

        public void ContinueMoving(float distance)
        {
            // Relies on CurrentDirection having been set by GetMovingDistance. Any vector other
            // than the four unit directions starts no tween, so MoveComplete never fires.
            float duration = CalculateDuration(distance);
            if (CurrentDirection == Vector2.left)
            {
                MoveLeft(distance, duration);
            }
            else if (CurrentDirection == Vector2.up)
            {
                MoveUp(distance, duration);
            }
            else if (CurrentDirection == Vector2.down)
            {
                MoveDown(distance, duration);
            }
            else if (CurrentDirection == Vector2.right)
            {
                MoveRight(distance, duration);
            }
        }

        public void TeleportMoving(float distance, Vector2 direction)
        {
            CurrentDirection = direction;
            float duration = CalculateDuration(distance);
            if (direction == Vector2.left)
            {
                MoveLeft(distance, duration);
            }
            else if (direction == Vector2.up)
            {
                MoveUp(distance, duration);
            }
            else if (direction == Vector2.down)
            {
                MoveDown(distance, duration);
            }
            else if (direction == Vector2.right)
            {
                MoveRight(distance, duration);
            }
        }

        public void MoveLeft(float distance, float duration)
        {
            transform.DOMove(new Vector3(transform.position.x - distance, transform.position.y), duration).OnComplete(MoveComplete);
        }

        public void MoveUp(float distance, float duration)
        {
            transform.DOMove(new Vector3(transform.position.x, transform.position.y + distance), duration).OnComplete(MoveComplete);
        }

        public void MoveRight(float distance, float duration)
        {
            transform.DOMove(new Vector3(transform.position.x + distance, transform.position.y), duration).OnComplete(MoveComplete);
        }

        public void MoveDown(float distance, float duration)
        {
            transform.DOMove(new Vector3(transform.position.x, transform.position.y - distance), duration).OnComplete(MoveComplete);
        }

        public void GoToChangeDirectionLeft(float distance, float duration)
        {
            // These variants end in GoToChangeDirectionComplete, which hands control to BoxManager
            // without running the collision check.
            transform.DOMove(new Vector3(transform.position.x - distance, transform.position.y), duration).OnComplete(GoToChangeDirectionComplete);
        }

        public void GoToChangeDirectionUp(float distance, float duration)
        {
            transform.DOMove(new Vector3(transform.position.x, transform.position.y + distance), duration).OnComplete(GoToChangeDirectionComplete);
        }

        public void GoToChangeDirectionRight(float distance, float duration)
        {
            transform.DOMove(new Vector3(transform.position.x + distance, transform.position.y), duration).OnComplete(GoToChangeDirectionComplete);
        }

        public void GoToChangeDirectionDown(float distance, float duration)
        {
            transform.DOMove(new Vector3(transform.position.x, transform.position.y - distance), duration).OnComplete(GoToChangeDirectionComplete);
        }

        public void GoToChangeDirectionComplete()
        {
            BoxManager.Instance.ContinuesChangeDirection();
        }


        public void StopMoving()
        {
            // DOKill here does not complete the tween, so its OnComplete callback is skipped.
            transform.DOKill();
        }

        public virtual void MoveComplete()
        {
            // BoxManager is told first, then the box directly ahead reacts to the impact.
            BoxManager.Instance.MovingComplete();
            ActiveCollisionEnter();
        }


        public RaycastHit2D DefineNearestObjectByDirection(Vector2 direction)
        {
            // The one-unit cast runs while this box is on OnFireLayer. Afterwards the layer is set
            // to BoxLayer, whatever it was before.
            gameObject.layer = LayerManager.OnFireLayer;
            RaycastHit2D DetectHit = Physics2D.Raycast(transform.position, direction, 1.0f, 1 << LayerManager.BoxLayer);
            gameObject.layer = LayerManager.BoxLayer;
            return DetectHit;
        }

        public virtual void ActiveCollisionEnter()
        {
            // Only a BoxBase within one unit along the direction of travel is told of the
            // collision; a wall or empty space ends the chain here.
            Transform nearestTransform = DefineNearestObjectByDirection(CurrentDirection).transform;
            if (nearestTransform != null)
            {
                BoxBase nearestBox = nearestTransform.GetComponent<BoxBase>();
                if (nearestBox != null)
                {
                    nearestBox.CollisionEnter(CurrentDirection);
                }
            }
        }

        public virtual void CollisionEnter(Vector2 fromDirection)
        {
            ActiveThrone(fromDirection);
        }

        public void Despawn()
        {
            Destroy(this.gameObject);
        }

        float CalculateDuration(float distance)
        {
            // The result is used as the tween duration in seconds, one twentieth of the distance:
            // 3 units take 0.15 s and the 50-unit no-hit slide takes 2.5 s.
            return (distance / 10f) * 0.5f;
        }
    }
}
