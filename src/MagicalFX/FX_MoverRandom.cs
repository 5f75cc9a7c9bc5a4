/*
 * On each physics step, moves the object forward at Speed units per second and adds a random
 * jitter on each axis within Noise, both scaled by the fixed timestep.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_MoverRandom : MonoBehaviour
    {
        public float Speed = 1;
        public Vector3 Noise = Vector3.zero;

        void Start()
        {

        }

        /// <summary>
        /// The jitter is drawn fresh each step, so the path wanders instead of holding a fixed
        /// offset.
        /// </summary>
        void FixedUpdate()
        {
            //Move forward
            transform.position += transform.forward * Speed * Time.fixedDeltaTime;
            //Adding random by given noise
            transform.position += new Vector3(Random.Range(-Noise.x, Noise.x), Random.Range(-Noise.y, Noise.y), Random.Range(-Noise.z, Noise.z)) * Time.fixedDeltaTime;
        }
    }
}
