/// <summary>
/// Test contract: a fixture name, a coroutine Start that receives a finish callback, and Stop.
/// </summary>
public interface ITestCase
{
    string GetFixture();
    System.Collections.IEnumerator Start(TestFinishedCallback TestFinished);
    void Stop();
}
