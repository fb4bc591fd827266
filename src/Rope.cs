/*
 * Draws a two-point line between the joint's connected body and this object; disconnecting
 * destroys this game object.
 */
using UnityEngine;

namespace Howl
{
    public class Rope : MonoBehaviour
    {
        [SerializeField] SpringJoint _joint;
        [SerializeField] LineRenderer _lineRenderer;

        void Update()
        {
            // Once the joint is gone, drawing stops.
            if (_joint == null)
            {
                return;
            }

            _lineRenderer.SetPosition(0, _joint.connectedBody.position);
            _lineRenderer.SetPosition(1, transform.position);
        }

        public void Disconnect()
        {
            Destroy(gameObject);
        }
    }
}
