/*
 * Keeps Arash shooting every 0.05 real-time seconds, while a 0.1-second InvokeRepeating buys the
 * next Arash level each time Player.Pay succeeds. Both loops run until Stop is called.
 */
using System.Collections;
using UnityEngine;

namespace Tests
{
	public class TestArashAttackAndUpgrade : MonoBehaviour, ITestCase
	{

		private bool mStopped;

		string ITestCase.GetFixture()
		{
			return null;
		}

		IEnumerator ITestCase.Start(TestFinishedCallback TestFinished)
		{
			mStopped = false;

			InvokeRepeating("CheckCreditAndUpgrade", .1f, .1f);

			while (!mStopped)
			{
				Arash.Instance.PrepareShoot (false);
				yield return new WaitForSecondsRealtime (.05f);
			}
		}

		void ITestCase.Stop()
		{
			mStopped = true;
			// The string must match the method name given to InvokeRepeating, or the upgrade loop
			// keeps running.
			CancelInvoke("CheckCreditAndUpgrade");
		}

		private void CheckCreditAndUpgrade()
		{
			var arash = Arash.Instance;
			var cost = arash.GetUpgradeCostWithMultiplier(arash.Level + 1);

			if (Player.Pay(cost))
			{
				arash.Upgrade(arash.Level + 1, false);
			}
		}

	}
}
