/*
 * Ranged hero that can attack once a BulletPool is found among its children, firing one bullet per
 * attack from the base attack loop.
 */
using UnityEngine;
using System.Collections;

public class RangeHero : Hero
{
	#region Members
	BulletPool mBulletPool;
	#endregion

	#region Unit Functions
	void Start()
	{
		mBulletPool = gameObject.GetComponentInChildren<BulletPool>();
		if (mBulletPool == null)
		{
			Log.e("[RangeHero] Can not find bullet pool in hero's game object for " + ToString() );
		}
	}
	protected override bool CanAttackNow()
	{
		return mBulletPool != null;
	}
	protected override System.Collections.IEnumerator AttackImp(Attack attack)
	{
		if (mBulletPool != null)
		{
			mBulletPool.ShootOne(attack);
		}

		yield break;
	}
	#endregion
}
