/*
 * Inspector-configured hero definitions: each HeroInfo carries names, art, cost, attack interval
 * and ability data. On Awake, HeroData hands every entry to its Hero component.
 */
using UnityEngine;

namespace InputData
{
	[System.Serializable]
	public class HeroInfo
	{
		public string NameEn;
		public string NameFa;
		public Sprite HeroImage;
		public AttackType Type;

		public Hero Hero;

		[Multiline]
		public string Description;
		public Number BaseCost;

		public HeroAbilityData[] Abilities;
		public float AttackInterval;

		public override string ToString()
		{
			return NameEn;
		}
	}

	[System.Serializable]
	public class HeroData : MonoBehaviour
	{
		public HeroInfo[] Heroes;

		void Awake()
		{
			for (int i = 0; i < Heroes.Length; i++)
			{
				// Hero IDs are one-based, so the first entry gets ID 1, which feeds the
				// ID-dependent DPS formula.
				Heroes[i].Hero.SetHeroData(i + 1, Heroes[i]);
			}
		}
	}
	[System.Serializable]
	public class EditorData : MonoBehaviour
	{
		public HeroData[] HeroData;
	}

	[System.Serializable]
	public class HeroAbilityData
	{
		public Sprite AbilityImage;
		public BonusStat Bonus;
	}
}
