/*
 * Passes Power to CameraEffect.Shake once, when the object starts.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_ShakeCamera : MonoBehaviour
    {
        public Vector3 Power = Vector3.up;

        void Start()
        {
            CameraEffect.Shake(Power);
        }

    }
}
