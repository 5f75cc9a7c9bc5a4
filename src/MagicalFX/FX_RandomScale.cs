/*
 * At start, multiplies the object's current scale once by a random factor between ScaleMin and
 * ScaleMax; with the defaults it can shrink to zero.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_RandomScale : MonoBehaviour
    {
        public float ScaleMin = 0;
        public float ScaleMax = 1;

        void Start()
        {
            transform.localScale *= Random.Range(ScaleMin, ScaleMax);
        }

        void Update()
        {
        }
    }
}
