using UnityEngine;

namespace MagicalFX
{
    public class RaisingWall : MonoBehaviour
    {
        public GameObject Skill;
        /// <summary>
        /// Kept only when Skill has no FX_SpawnDirection component.
        /// </summary>
        public float Offset = -7;
        public float Distance = 2;

        // Use this for initialization
        void Start()
        {
            if (Skill != null)
            {
                //If "Skill" is defined - get information about the number of skills
                var fx_spawner = Skill.GetComponent<FX_SpawnDirection>();
                if (fx_spawner)
                    Offset = -(int)(fx_spawner.Number * 0.5f);
            }
            Raising();
        }

        void Raising()
        {
            if (Skill != null)
            {
                //Instantiate skill
                var skill = Instantiate(Skill,
                    transform.position + transform.forward * Distance + transform.right * Offset, Skill.transform.rotation);
                //Skill direction
                skill.transform.forward = transform.right;
            }
        }
    }
}
