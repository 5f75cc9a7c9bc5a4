/*
 * Turns the object once at start by a random angle on each axis, within plus or minus Rotation
 * degrees.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_RandomRotation : MonoBehaviour
    {
        public Vector3 Rotation;

        void Start()
        {
            transform.Rotate(new Vector3(Random.Range(-Rotation.x, Rotation.x), Random.Range(-Rotation.y, Rotation.y), Random.Range(-Rotation.z, Rotation.z)));
        }
    }
}
