/*
 * A grabbable object that exposes its rigidbody for the player's spring joint; a projectile hit
 * cuts its optional hanging rope.
 */
using UnityEngine;

namespace Howl
{
    public class Letter : MonoBehaviour
    {
        [SerializeField] Rigidbody _rigidbody;
        [SerializeField] Rope _rope;

        public string Prompt
        {
            get => "[E] Grab Letter";
        }

        public Rigidbody Rigidbody
        {
            get => _rigidbody;
        }

        /// <summary>
        /// Inspector Reset picks up this object's own rigidbody.
        /// </summary>
        void Reset()
        {
            _rigidbody = GetComponent<Rigidbody>();
        }

        public void DisconnectRopes()
        {
            if (_rope == null)
            {
                return;
            }

            _rope.Disconnect();
        }
    }
}
