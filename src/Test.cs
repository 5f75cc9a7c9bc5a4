/// <summary>
/// Parameterless callback type that ITestCase.Start receives to signal that a test has finished.
/// </summary>
public delegate void TestFinishedCallback();
