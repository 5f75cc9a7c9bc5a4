using UnityEngine;

namespace MagicalFX
{
    public class FX_Rotation : MonoBehaviour
    {
        public Vector3 Speed = Vector3.up;

        void Start()
        {

        }

        /// <summary>
        /// Speed is degrees per physics step, not per second.
        /// </summary>
        void FixedUpdate()
        {
            //Rotate by different values of "Rotate" of container
            transform.Rotate(Speed);
        }
    }
}
