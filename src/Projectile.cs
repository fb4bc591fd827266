/*
 * A thrown body that removes itself after twenty seconds and, when it strikes a letter, cuts that
 * letter's rope if it has one.
 */
using System.Collections;
using UnityEngine;

namespace Howl
{
    public class Projectile : MonoBehaviour
    {
        [SerializeField] Rigidbody _rigidbody;

        public Rigidbody Rigidbody => _rigidbody;

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so the wait does not block.
        /// </summary>
        public IEnumerator Start()
        {
            yield return new WaitForSeconds(20f);
            Destroy(gameObject);
        }

        void OnCollisionEnter(Collision other)
        {
            var letter = other.transform.GetComponent<Letter>();
            if (letter == null)
            {
                return;
            }

            letter.DisconnectRopes();
        }

        void Reset()
        {
            _rigidbody = GetComponent<Rigidbody>();
        }
    }
}
