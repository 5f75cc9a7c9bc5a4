/*
 * Plain holder for one hero's saved level, state, death time and abilities.
 */
using UnityEngine;

namespace GameSaveData
{
    public class HeroData
    {
        // hero detail
        public int Level;
        public int State;
        public int DeathTime;
        public int Abilities;
    }
}
