/*
 * Spins the object by a fixed Euler step every frame. The speed setter rebuilds the per-frame
 * quaternion, and Awake passes the serialized value through it.
 */
using UnityEngine;

namespace Prototype
{
    public class EndlessRotation : MonoBehaviour
    {
        [SerializeField]
        private Vector3 current_speed = Vector3.forward;
        private Quaternion rotate_per_frame;

        void Awake()
        {
            speed = current_speed;
        }

        void Update()
        {
            // The step is applied per frame, not per second, so the spin rate depends on frame
            // rate: (0,0,1) turns one degree per frame.
            transform.localRotation *= rotate_per_frame;
        }

        public Vector3 speed
        {
            get
            {
                return current_speed;
            }
            set
            {
                current_speed = value;
                rotate_per_frame = Quaternion.Euler(current_speed);
            }
        }
    }
}
