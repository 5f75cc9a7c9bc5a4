// Stand-in for the MagicalFX pieces the effect scripts name but the game does not carry: the spawn
// mode FX_Position keeps, the spawner whose Number RaisingWall reads, and the camera shake.
using UnityEngine;

namespace MagicalFX
{
    /// <summary>
    /// Kept by FX_Position; no value is read by the game.
    /// </summary>
    public enum SpawnMode
    {
    }

    public class FX_SpawnDirection : MonoBehaviour
    {
        /// <summary>
        /// How many effects the spawner lays in a row.
        /// </summary>
        public int Number;
    }

    public static class CameraEffect
    {
        /// <summary>
        /// The power of the last shake asked for; there is no camera to move.
        /// </summary>
        public static Vector3 LastShake;

        public static void Shake(Vector3 power)
        {
            LastShake = power;
        }
    }
}
