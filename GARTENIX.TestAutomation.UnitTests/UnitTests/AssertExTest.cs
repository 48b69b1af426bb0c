/*
 * Pins down how MSTest's Assert.AreEqual and the AssertEx helpers treat nulls, bools, enums,
 * longs, doubles, Guids, DateTimes and arrays. Tests marked with ExpectedException pass only when
 * the assertion fails with AssertFailedException. AssertEx.VerifyNullParity fails when exactly one
 * side is null. The DateTime overload of AssertEx.AreEqual accepts a difference up to the given
 * tolerance. AssertEx.ArraysAreVerifiable accepts arrays of equal length even when their element
 * types differ.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using GARTENIX.TestAutomation.Verify;

namespace GARTENIX.TestAutomation.UnitTests {
    [TestClass]
    public class AssertExTest {
        private TestContext testContextInstance;

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext {
            get {
                return testContextInstance;
            }
            set {
                testContextInstance = value;
            }
        }

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyNullParityTest1() {
            object actual = null;
            object expected = "abc";
            string errorMessage = "";
            // A null actual with a non-null expected breaks null parity, so the call fails.
            AssertEx.VerifyNullParity(actual, expected, errorMessage);
        }
        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyNullParityTest2() {
            object actual = "abc";
            object expected = null;
            string errorMessage = "";
            AssertEx.VerifyNullParity(actual, expected, errorMessage);
        }
        [TestMethod]
        public void VerifyNullParityTest3() {
            object actual = null;
            object expected = null;
            string errorMessage = "";
            // Both values null counts as parity, so the call passes.
            AssertEx.VerifyNullParity(actual, expected, errorMessage);
        }

        [TestMethod]
        public void VerifyNullParityTest4() {
            object actual = "abc";
            object expected = "def";
            string errorMessage = "";
            // Both values are non-null and the call passes even though the strings differ, because
            // nullness is compared here, not content.
            AssertEx.VerifyNullParity(actual, expected, errorMessage);
        }

        [TestMethod]
        public void VerifyBoolsPositive() {
            Assert.AreEqual(true, true, "true, true");
            Assert.AreEqual(false, false, "true, true");
        }

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyBoolsNegative() {
            Assert.AreEqual(true, false, "true, false");
        }

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyBoolsNegativeReverse() {
            Assert.AreEqual(false, true, "false, true");
        }

        [TestMethod]
        public void VerifyEnumPositive() {
            Assert.AreEqual(TestEnumDays.Monday, TestEnumDays.Monday, "Monday, Monday");
        }

        private enum TestEnumDays {
            Monday = 1,
            Tuesday,
            Wednesday
        };

        /// <summary>
        /// Shares the member name Monday and the value 1 with TestEnumDays, but it is a distinct
        /// type.
        /// </summary>
        private enum TestEnumDays2 {
            Monday = 1
        };

        private enum TestEnumColors {
            Red = 1,
            Green,
            Blue
        };

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyEnumFromDifferentTypes() {
            // AreEqual compares the boxed enums with Equals, which is false for different enum
            // types even when both hold the value 1.
            Assert.AreEqual(TestEnumDays.Monday, TestEnumColors.Red, "Monday, Red");
        }
        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyEnumFromDifferentTypesWithSameString() {
            Assert.AreEqual(TestEnumDays.Monday, TestEnumDays2.Monday);
        }

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyLongsNeg() {
            long a = 14;
            long b = 40;

            Assert.AreEqual(a, b);
        }

        [TestMethod]
        public void VerifyLongs() {
            long a = 14;
            long b = 14;

            Assert.AreEqual(a, b);
        }

        [TestMethod]
        public void VerifyFloats() {
            double a = 3.141592653589793;
            double b = 3.141592653589793;

            Assert.AreEqual(a, b);
        }

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyFloatsNeg() {
            double a = 3.141592653589793;
            // The two doubles differ in the tenth decimal place, and AreEqual without a delta
            // compares them exactly, so this fails.
            double b = 3.141592653689793;

            Assert.AreEqual(a, b);
        }
        [TestMethod]
        public void VerifyGuids() {
            Guid a = Guid.NewGuid();
            // Parsing the string form of a Guid rebuilds an equal Guid.
            Guid b = new Guid(a.ToString());
            Assert.AreEqual(a, b);
        }

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyGuidsNegative() {
            Guid a = Guid.NewGuid();
            // Two fresh Guids are compared, and the test expects them to differ.
            Guid b = Guid.NewGuid();
            Assert.AreEqual(a, b);
        }

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyDateTimesNegative() {
            DateTime a = DateTime.Now;
            // The one-millisecond sleep puts time between the two reads of DateTime.Now, and this
            // overload has no tolerance.
            System.Threading.Thread.Sleep(1);
            DateTime b = DateTime.Now;
            Assert.AreEqual(a, b, "");
        }

        [TestMethod]
        [ExpectedException(typeof(AssertFailedException))]
        public void VerifyDateTimesOutsideTolerance() {
            DateTime a = new DateTime(2004, 1, 1, 12, 0, 0);
            // The two values are two seconds apart with a one-second tolerance, so
            // AssertEx.AreEqual fails.
            AssertEx.AreEqual(a, a.AddSeconds(-2), TimeSpan.FromSeconds(1), "");
        }

        /// <summary>
        /// Arrays of the same length are verifiable; arrays of different lengths fail.
        /// </summary>
        [TestMethod]
        public void VerifyArraysAreVerifiable() {
            Assert.IsTrue(AssertEx.ArraysAreVerifiable(new int[] { 1, 2 }, new string[] { "a", "b" }, "same length"));
            // A length mismatch throws AssertFailedException rather than returning false.
            Assert.ThrowsException<AssertFailedException>(() => AssertEx.ArraysAreVerifiable(new int[] { 1, 2 }, new int[] { 1 }, "other length"));
        }

        [TestMethod]
        public void VerifyDateTimesTolerance() {
            DateTime a = DateTime.Now;
            System.Threading.Thread.Sleep(1);
            DateTime b = DateTime.Now;
            // The two reads differ by about the one-millisecond sleep, which is well inside 100
            // ms.
            TimeSpan tolerance = TimeSpan.FromMilliseconds(100);
            AssertEx.AreEqual(a, b, tolerance, "");
        }

    }
}
