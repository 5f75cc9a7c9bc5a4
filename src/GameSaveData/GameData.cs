/*
 * Plain holder for a saved stage number and wave number.
 */
using UnityEngine;

namespace GameSaveData
{
    public class GameData
    {
        public int Stage;
        public int Wave;
    }
}
