/*
 * Spins the object by the given degrees per second on each axis.
 */
using UnityEngine;

namespace Howl
{
    public class Rotator : MonoBehaviour
    {
        [SerializeField] Vector3 _rotation;

        void Update()
        {
            transform.eulerAngles += _rotation * Time.smoothDeltaTime;
        }
    }
}
