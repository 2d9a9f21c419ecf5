using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Owns the game's input: a press and release without a drag is a tap on whatever collider
    /// is under it, a drag pans the camera. Also moves the camera to targets by itself.
    /// </summary>
    public class CameraMovement : MonoBehaviour
    {
        public bool enableTouchInput = true;
        public bool enableMouseInput = true;

        /// <summary>
        /// How far (in screen units) the pointer may move before a press counts as a drag.
        /// </summary>
        [SerializeField] private float dragThreshold = 0.2f;

        private bool pressed;
        private bool dragging;
        private Vector3 pressPosition;
        private Vector3 lastPosition;

        private bool moving;
        private bool moveOverridable;
        private float moveTime;
        private float moveElapsed;
        private Vector3 moveStart;
        private Vector3 moveTarget;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                pressed = true;
                dragging = false;
                pressPosition = Input.mousePosition;
                lastPosition = pressPosition;
            }

            if (pressed && Input.GetMouseButton(0))
            {
                Drag(Input.mousePosition);
            }

            if (pressed && Input.GetMouseButtonUp(0))
            {
                pressed = false;
                if (!dragging)
                {
                    Tap(Input.mousePosition);
                }
            }

            if (moving)
            {
                MoveStep();
            }
        }

        /// <summary>
        /// Calls Interact on every IInteractable of the object whose enabled collider is under the
        /// point.
        /// </summary>
        private void Tap(Vector3 screenPosition)
        {
            Collider2D col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(screenPosition));
            if (col == null)
            {
                return;
            }

            foreach (IInteractable interactable in col.gameObject.GetComponents<IInteractable>())
            {
                interactable.Interact();
            }
        }

        /// <summary>
        /// Pans so the world point under the pointer stays under it, only while input is enabled;
        /// a drag stops an automatic move that allows it.
        /// </summary>
        private void Drag(Vector3 screenPosition)
        {
            if (!dragging && Vector3.Distance(screenPosition, pressPosition) > dragThreshold)
            {
                dragging = true;
            }

            if (dragging && enableTouchInput && enableMouseInput && (!moving || moveOverridable))
            {
                moving = false;
                Vector3 delta = Camera.main.ScreenToWorldPoint(screenPosition) - Camera.main.ScreenToWorldPoint(lastPosition);
                transform.position = new Vector3(transform.position.x - delta.x, transform.position.y - delta.y, transform.position.z);
            }

            lastPosition = screenPosition;
        }

        /// <summary>
        /// Moves the camera over to the target in the given time (0 snaps there at once). With
        /// allowOverride the player's drag may cut the move short.
        /// </summary>
        public void MoveToTarget(Vector3 target, float time, bool allowOverride = false)
        {
            moveTarget = new Vector3(target.x, target.y, transform.position.z);

            if (time <= 0)
            {
                moving = false;
                transform.position = moveTarget;
                return;
            }

            moveStart = transform.position;
            moveTime = time;
            moveElapsed = 0;
            moveOverridable = allowOverride;
            moving = true;
        }

        private void MoveStep()
        {
            moveElapsed += Time.deltaTime;
            float t = moveElapsed >= moveTime ? 1 : moveElapsed / moveTime;
            // Eases in and out.
            transform.position = Vector3.Lerp(moveStart, moveTarget, t * t * (3 - 2 * t));

            if (t >= 1)
            {
                moving = false;
            }
        }
    }
}
