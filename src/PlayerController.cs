/*
 * Drives the player's letter handling each frame. It draws the rope line, casts a ray from the
 * screen centre, and grabs or drops letters with E by setting or clearing a spring joint's
 * connected body. That connected body is the held state, and _heldLetter records which Letter it
 * belongs to, so a delivery releases only that letter. Falling below the height limit puts the
 * player back at the start position.
 */
using UnityEngine;

namespace Howl
{
    public class PlayerController : Singleton<PlayerController>
    {
        [SerializeField] LineRenderer _ropeRenderer;
        [SerializeField] SpringJoint _joint;
        [SerializeField] LayerMask _interactionLayers;

        Letter _heldLetter;
        Vector3 _startPos;

        void Start()
        {
            _startPos = transform.position;
        }

        void Update()
        {
            DrawRope();

            HandleInteraction();

            HandleOutOfBounds();
        }

        void HandleOutOfBounds()
        {
            // Below y = -20 the player is moved back to the position recorded in Start; velocity
            // is not changed here.
            if (transform.position.y < -20)
            {
                transform.position = _startPos;
            }
        }

        Letter DropLetter()
        {
            var dropped = _heldLetter;
            _joint.connectedBody = null;
            _heldLetter = null;
            return dropped;
        }

        void DrawRope()
        {
            if (_joint.connectedBody == null)
            {
                _ropeRenderer.enabled = false;
                return;
            }

            _ropeRenderer.enabled = true;
            _ropeRenderer.SetPosition(0, transform.position);
            _ropeRenderer.SetPosition(1, _joint.connectedBody.position);
        }

        void HandleInteraction()
        {
            // The ray passes through the screen's centre pixel, for example (960, 540) on a
            // 1920x1080 screen, and reaches up to 10 units.
            var forward = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));
            if (Physics.Raycast(forward, out var hit, 10f, _interactionLayers))
            {
                var hitLetter = hit.collider.GetComponent<Letter>();
                if (hitLetter == null)
                {
                    UIManager.Instance.ClearPrompt();
                    return;
                }

                // While something is held, looking at any letter shows no prompt, and E drops the
                // held one.
                if (_joint.connectedBody != null)
                {
                    UIManager.Instance.ClearPrompt();
                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        DropLetter();
                    }

                    return;
                }

                UIManager.Instance.SetPrompt(hitLetter.Prompt);

                if (Input.GetKeyDown(KeyCode.E))
                {
                    GrabLetter(hitLetter, hit.point);
                }
            }
            else
            {
                UIManager.Instance.ClearPrompt();
            }
        }

        void GrabLetter(Letter letter, Vector3 hitPos)
        {
            _heldLetter = letter;
            _joint.connectedBody = letter.Rigidbody;
            // The anchor is the aimed point, in the letter's own space.
            _joint.connectedAnchor = letter.transform.InverseTransformPoint(hitPos);
        }

        public void DeliverLetter(Letter letter)
        {
            // Letters the player is not holding are ignored, so delivering a loose letter leaves
            // the current grab intact.
            if (_heldLetter != letter)
            {
                return;
            }

            DropLetter();
        }
    }
}
