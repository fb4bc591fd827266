/*
 * Each left click spawns a projectile at the origin and pushes it along the origin's forward
 * direction with the set force.
 */
using UnityEngine;

namespace Howl
{
    public class PlayerThrow : Singleton<PlayerThrow>
    {
        [SerializeField] float _projectileForce;
        [SerializeField] Transform _projectileOrigin;

        [SerializeField] Projectile _projectile;

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The copy keeps the prefab's rotation.
                var p = Instantiate(_projectile);
                p.transform.position = _projectileOrigin.position;
                p.Rigidbody.AddForce(_projectileOrigin.forward * _projectileForce);
            }
        }
    }
}
