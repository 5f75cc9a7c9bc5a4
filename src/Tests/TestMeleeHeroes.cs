/*
 * Grants a million coins, contracts the first hero in GameManager's list and reports completion at
 * once. The coroutine ends on its first step, so Stop has nothing to undo.
 */
using System.Collections;
using UnityEngine;

namespace Tests
{
	public class TestMeleeHeroes : MonoBehaviour, ITestCase
	{
		string ITestCase.GetFixture()
		{
			return null;
		}

		IEnumerator ITestCase.Start(TestFinishedCallback TestFinished)
		{
			Player.AddCoin (Currency.CoinSack (1000000));
			var hero = GameManager.Instance.Heroes [0]; //Kaveh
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
