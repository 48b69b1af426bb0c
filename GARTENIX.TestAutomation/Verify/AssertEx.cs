using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GARTENIX.TestAutomation.Verify
{
    /// <summary>
    /// Used to verify the behavior of the rest of the application.
    /// This class should not be called by the application itself.
    /// Assertions are true if they return upon a call otherwise they fail.
    /// </summary>
    public class AssertEx
    {
        public static void AreEqual(DateTime expected, DateTime actual, TimeSpan tolerance, string context)
        {
            VerifyNullParity(expected, actual, context);

            TimeSpan delta;

            // Take absolute value of the delta between actual and expected, no matter which direction 
            if (actual > expected)
            {
                delta = actual - expected;
            }
            else
            {
                delta = expected - actual;
            }

            if (delta > tolerance)
            {
                Assert.Fail("{0} Dates not within tolerance of {1}: Actual = <{2:MM/dd/yyyy HH:mm:ss.fffffff}>; Expected = <{3:MM/dd/yyyy HH:mm:ss.fffffff}>", context, tolerance, actual, expected);
            }
        }

        private static string GetFullDateString(DateTime dt)
        {
            return dt.ToString("MM/dd/yyyy HH:mm:ss.fffffff");
        }

        public static bool ArraysAreVerifiable(Array expected, Array actual, string message)
        {
            VerifyNullParity(expected, actual, message);
            if (expected == null)
                return false;
            Assert.AreEqual(expected.Length, actual.Length, 0, "Arrays not verifiable: Array length of " + message);
            if (expected.Length != actual.Length)
                return false;
            else
                return true;
        }

        public static void VerifyNullParity(object expected, object actual, string message)
        {
            if (!((expected == null) == (actual == null)))
            {
                string whosNull = (actual == null) ? "actual" : "expected";
                Assert.Fail(message + ":" + whosNull + " is null, the other one isn't");
            }
        }
    }
}
