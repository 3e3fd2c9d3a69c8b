// Stand-in for the Unity engine: UnityEngine.Assertions; failed assertions are logged as errors, as a development build does.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.Write(LogType.Assert, "Assertion failure. Value was False\nExpected: True" + (message != null ? "\n" + message : "")); }
    }
}
