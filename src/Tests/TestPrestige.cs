/*
 * Prepares and runs a prestige. It raises Arash to level 600 when below it and forces the stage
 * level from StageLevel. When ReleaseKaveh is set, it grants a million coins and contracts the
 * first hero. Then it executes Prestige and reports completion.
 */
using System.Collections;
using UnityEngine;

namespace Tests
{
	public class TestPrestige : MonoBehaviour, ITestCase
	{
		public bool ReleaseKaveh = false;
		public int StageLevel = 90;

		string ITestCase.GetFixture()
		{
			return null;
		}

		IEnumerator ITestCase.Start(TestFinishedCallback TestFinished)
		{
			if(Arash.Instance.Level < 600){
				var cost = Arash.Instance.GetUpgradeCostWithMultiplier (600);
				if (!Player.Coins.Covers (cost)) {
					// Credits only the shortfall: a cost of 500 coins with 120 held adds 380, so
					// the balance then covers the cost.
					Player.AddCredit (Currency.CoinSack (cost.Coins - Player.Coins.Coins));
				}
				Arash.Instance.Upgrade (600, false);
			}
			GameManager.CurrentStage.ForceLevelForTesting (StageLevel);
			if (ReleaseKaveh) {
				Player.AddCoin (Currency.CoinSack (1000000));
				var hero = GameManager.Instance.Heroes [0]; //Kaveh
				hero.MakeContract (false);
			}

			Prestige.Execute ();
	
			TestFinished ();
			yield break;
		}

		void ITestCase.Stop()
		{
			//Nothing to do, so nulled
		}
	}
}
