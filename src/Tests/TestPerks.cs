/*
 * Charges every perk by one, uses the perk at index 1 and reports completion at once. The list
 * needs at least two perks, or the index throws.
 */
using System.Collections;
using UnityEngine;

namespace Tests
{
	public class TestPerks : MonoBehaviour, ITestCase
	{
		
		string ITestCase.GetFixture()
		{
			return null;
		}

		IEnumerator ITestCase.Start(TestFinishedCallback TestFinished)
		{
			foreach(var perk in PerkManager.Perks)
			{
				perk.Charge (1, false);
			}
			PerkManager.Perks [1].Use ();

			TestFinished ();
			yield break;
		}

		void ITestCase.Stop()
		{
			//Nothing to do, so nulled
		}
	}
}
