/*
 * When Normal is set, places the object on the surface below it as it wakes, raising it by Offset
 * and pointing its forward along the surface normal.
 */
using UnityEngine;


    namespace MagicalFX
    {
        public class FX_Position : MonoBehaviour
        {
            public bool Normal = false;
            public SpawnMode Mode;
            public Vector3 Offset = new Vector3(0, 0.001f, 0);

            void Start()
            {

            }

            void Awake()
            {
                if (Normal) PlaceNormal(transform.position); //Placing by normal
            }


            public void PlaceNormal(Vector3 position)
            {
                //placing by normal
                RaycastHit hit;
                // The length of the direction vector does not limit distance, because this Raycast
                // overload casts without a maximum distance, so any collider straight below is
                // hit; on a miss the object only moves by Offset and keeps its forward.
                if (Physics.Raycast(position, -Vector3.up * 100, out hit))
                {
                    transform.position = hit.point + Offset;
                    transform.forward = hit.normal;
                }
                else transform.position = position + Offset;
            }
        }
    }
