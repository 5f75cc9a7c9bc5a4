/*
 * Minimal test case: the coroutine yields one frame at a time until Stop sets the flag, then
 * reports completion.
 */
using UnityEngine;
using System.Collections;

namespace Tests
{
	public class TestTemplate : MonoBehaviour, ITestCase
	{
		private bool mStopped;

		string ITestCase.GetFixture()
		{
			return null;
		}

		IEnumerator ITestCase.Start(TestFinishedCallback TestFinished)
		{
			while (!mStopped)
			{
				yield return null;
			}

			TestFinished();
		}

		void ITestCase.Stop()
		{
			mStopped = true;
		}
	}
}
