// Stand-in for Script#'s System.Testing: ss.js runs these on QUnit.
namespace System.Testing
{
    public abstract class TestClass { }
    public static class Assert { public static extern void IsTrue(bool condition, string message); }

    public static class TestEngine
    {
        public static extern void WaitForAsyncCompletion();
        public static extern void ResumeOnAsyncCompleted();
    }
}
