/*
 * Every frame, snaps this object to the target's world position only.
 */
using UnityEngine;

namespace Howl
{
    public class CopyPosition : MonoBehaviour
    {
        [SerializeField] Transform _target;

        void Update()
        {
            transform.position = _target.position;
        }
    }
}
