/*
 * A trigger zone that accepts one specific letter. When that letter enters, it is released from
 * the player and destroyed along with the hologram, and the zone reports its character.
 */
using System;
using UnityEngine;

namespace Howl
{
    public class LetterDropoff : MonoBehaviour
    {
        [SerializeField] Letter _targetLetter;
        [SerializeField] MeshFilter _holoMesh;
        [SerializeField] char _letter;

        public event Action<char> OnCompleted;

        public bool Completed { get; private set; }

        void OnTriggerEnter(Collider other)
        {
            // Once completed, later trigger entries are ignored, so OnCompleted fires at most
            // once.
            if (Completed)
            {
                return;
            }

            if (_targetLetter == null)
            {
                return;
            }
            if (other.transform != _targetLetter.transform)
            {
                return;
            }

            var letter = other.GetComponent<Letter>();
            PlayerController.Instance.DeliverLetter(letter);
            Destroy(letter.gameObject);

            Destroy(_holoMesh.gameObject);

            Completed = true;

            OnCompleted?.Invoke(_letter);
        }
    }
}
