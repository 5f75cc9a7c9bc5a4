/*
 * Moves the object forward at Speed units per second after giving it a random starting tilt within
 * Noise degrees on each axis, then steers it back every frame toward its heading before the tilt.
 */
using UnityEngine;

namespace MagicalFX
{
    /// <summary>
    /// Unity adds a Rigidbody when this component is attached, though the motion below writes the
    /// transform directly.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class FX_Mover : MonoBehaviour
    {
        Quaternion direction;
        public float Speed = 1;
        public Vector3 Noise = Vector3.zero;
        public float Damping = 0.3f;

        void Start()
        {
            // This heading is captured before the noise tilt is applied, so it is the direction
            // the object curves back toward.
            direction = Quaternion.LookRotation(transform.forward * 1000);
            //up and forward adding random by given noise
            transform.Rotate(new Vector3(Random.Range(-Noise.x, Noise.x),Random.Range(-Noise.y, Noise.y), Random.Range(-Noise.z, Noise.z)));
        }


        /// <summary>
        /// The Lerp factor applies per frame, not per second: a Damping of 0.3 closes 30% of the
        /// remaining angle on each frame.
        /// </summary>
        void LateUpdate()
        {
            //LookAt with limited rotation damping
            transform.rotation = Quaternion.Lerp(transform.rotation, direction, Damping);
            //Move forward
            transform.position += transform.forward * Speed * Time.deltaTime;
        }
    }
}
