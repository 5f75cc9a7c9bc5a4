using UnityEngine;

/// <summary>
/// "TestManager" is the manager for testing cases.
/// Testing Cases are defined as classes that implement "ITestCase" interface and most be a component of a game object in a scene.
/// </summary>
public class TestManager : MonoBehaviour
{
	private ITestCase mActiveTestCase;
	public ITestCase ActiveTestCase { get { return mActiveTestCase; } }

	public void StartTest(ITestCase testCase)
	{
		mActiveTestCase = testCase;
		// The finished callback clears the active case, so a case that calls it is no longer
		// stoppable from here.
		StartCoroutine(mActiveTestCase.Start(ActiveTestFinished));
	}

	private void ActiveTestFinished()
	{
		mActiveTestCase = null;
	}

	public void StopActiveTest()
	{
		if (mActiveTestCase != null)
		{
			// Stop only sets a flag in the shown cases; the coroutine keeps running until it next
			// checks that flag.
			mActiveTestCase.Stop();
			mActiveTestCase = null;
		}

	}
}
