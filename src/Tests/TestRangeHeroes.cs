/*
 * Grants a million coins, contracts the second hero in GameManager's list and reports completion
 * at once. Stop has nothing to undo.
 */
using System.Collections;
using UnityEngine;

namespace Tests
{
	public class TestRangeHeroes : MonoBehaviour, ITestCase
	{
		string ITestCase.GetFixture()
		{
			return null;
		}

		IEnumerator ITestCase.Start(TestFinishedCallback TestFinished)
		{
			Player.AddCoin (Currency.CoinSack (1000000));
			var hero = GameManager.Instance.Heroes [1]; //Saam
			hero.MakeContract (false);

			TestFinished ();
			yield break;
		}

		void ITestCase.Stop()
		{
			//Nothing to do, so nulled
		}
	}
}
