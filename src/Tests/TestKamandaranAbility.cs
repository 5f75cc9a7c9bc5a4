/*
 * Finds the Kamandaran ability among Arash's abilities, grants 1000 coins, then installs and
 * executes it. It waits the ability's Duration and reports completion unless Stop was called in
 * the meantime.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Tests
{
	public class TestKamandaranAbility : MonoBehaviour, ITestCase
	{

		private bool mStopped = false;
		private Kamandaran mKamandaran;

		string ITestCase.GetFixture()
		{
			return null;
		}

		IEnumerator ITestCase.Start(TestFinishedCallback TestFinished)
		{
			// First throws when none of the abilities is a Kamandaran.
			mKamandaran = Arash.Instance.Abilities.First ((spell) => {
				return spell is Kamandaran;
			}) as Kamandaran;
			Player.AddCoin (Currency.CoinSack (1000));

			mKamandaran.Install();
			mKamandaran.Execute();

			yield return new WaitForSeconds (mKamandaran.Duration);

			if (!mStopped)
				TestFinished ();
		}

		void ITestCase.Stop()
		{
			mStopped = true;
		}
	}
}
