/*
 * One ability of a hero, created by Hero once its level reaches the unlock level. Purchase applies
 * the bonus through StatManager, also raises the owning hero's DPS multiplier for HeroDPS bonuses,
 * then notifies listeners. Drop sets it back to Pending on prestige.
 */
using UnityEngine;

public class HeroAbility
{
	#region Event Handling
	public delegate void OnAbilityPurchased (HeroAbility ability);
	public event OnAbilityPurchased OnPurchased;
	#endregion

	#region Local Members
	Hero mHero;
	int mAbilityIndex;
	int mUnlockLevel;
	HeroAbilityState mState;
	InputData.HeroAbilityData mData;
	#endregion

	#region Canstructor
	public HeroAbility(Hero hero, InputData.HeroAbilityData data, int abilityIndex, int unlockLevel)
	{
		mHero = hero;
		mAbilityIndex = abilityIndex;
		mData = data;
		mUnlockLevel = unlockLevel;
	}
	#endregion

	#region Full Properties

	public HeroAbilityState State
	{
		get { return mState; }
	}
	public int AbilityIndex
	{
		get { return mAbilityIndex; }
	}
	public int UnlockLevel
	{
		get { return mUnlockLevel; }
	}
	public InputData.HeroAbilityData Data
	{
		get { return mData; }
	}
	#endregion

	#region Life cycle of Ability Members

	public void Purchase(bool isLoading = false)
	{
		this.mState = HeroAbilityState.Purchased;

		StatManager.AddStat(mHero, mData.Bonus);
		if (mData.Bonus.Category == BonusCategory.HeroDPS)
		{
			mHero.AddToHeroBonusDps(mData.Bonus.Amount);
		}

		// During loading the global attack refresh is skipped; otherwise GameManager recomputes
		// attack parameters so the new bonus takes effect.
		if ( !isLoading )
			Singleton<GameManager>.Instance.UpdateAttackParameters();

		if (OnPurchased != null)
		{
			OnPurchased(this);
		}
	}
	public void Drop()
	{
		mState = HeroAbilityState.Pending;
	}
	#endregion
}
