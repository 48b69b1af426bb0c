/*
 * Checks RandomString output built from RangeTreeNode character ranges. It tests that characters
 * come out in equal shares, that the trim flag keeps whitespace off the ends, and that Greek,
 * Cyrillic, empty and email strings have the expected shape. rsGen is created once in
 * MyClassInitialize and shared by every test in the class. VerifyDistribution counts each
 * character of a generated string and compares each count with an even share of the tree's
 * characters.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using GARTENIX.TestAutomation.Data;
using System.Collections.Generic;

namespace GARTENIX.TestAutomation.UnitTests {
    [TestClass()]
    public class RandomStringTest {
        private static RandomString rsGen;

        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext) {
            rsGen = RandomString.GetInstance();
        }

        [TestMethod()]
        public void StringDistributionComplex() {
            int sampleSize = 100000;
            // The tolerance is 1% of the sample, which is 1000 out of 100000.
            int tolerance = sampleSize / 100;
            RangeTreeNode main;
            RangeTreeNode[] level2 = new RangeTreeNode[3];
            string resultString;

            // A leaf node takes a name and an inclusive range of character codes: 49 to 56 are the
            // digits 1 to 8, 97 is 'a', and 40 is '('.
            level2[0] = RangeTreeNode.GetInstance("12345678", 49, 56);
            level2[1] = RangeTreeNode.GetInstance("a", 97, 97);
            level2[2] = RangeTreeNode.GetInstance("(", 40, 40);
            main = RangeTreeNode.GetInstance("main", level2);
            //distribution = a*(12345678)
            //Weighting:  a = 1; ( = 1; 12345678 = 8; Total = ( a + ( + 12345678 ) = 10
            // 1/10 occurances of a, 1/10 occurances of (, 8/10 occurances of 1-8
            resultString = rsGen.Next(main, sampleSize, false);
            VerifyDistribution(main, "a(12345678", sampleSize, tolerance, resultString);
        }

        [TestMethod]
        public void StringDistributionSimple() {
            int sampleSize = 100000;
            int tolerance = sampleSize / 100;
            string resultString;
            RangeTreeNode main;
            RangeTreeNode[] level2 = new RangeTreeNode[2];

            level2[0] = RangeTreeNode.GetInstance("a", 97, 97);
            level2[1] = RangeTreeNode.GetInstance("bc", 98, 99);
            // A node built from children covers all of their characters; here that is 'a', 'b' and
            // 'c', so each should appear about 33333 times.
            main = RangeTreeNode.GetInstance("main", level2);

            // distribution = a*bc
            resultString = rsGen.Next(main, sampleSize, false);
            VerifyDistribution(main, "abc", sampleSize, tolerance, resultString);
        }

        [TestMethod]
        public void StringTrim() {
            for (int i = 1; i < 50; i++) {
                // Codes 32 and 33 are space and '!'. With the last argument true, the test expects
                // no whitespace at either end, so Trim leaves the string unchanged.
                RangeTreeNode main = RangeTreeNode.GetInstance("main", 32, 33);
                string trim = rsGen.Next(main, 100, true);
                Assert.AreEqual(trim.Trim(), trim, "trimmed string");
            }
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentException), "Could not EnsureNonWhiteSpace on beginning of string")]
        public void StringTrimException() {
            // Code 32 alone is a space, so no non-whitespace character can start the string.
            RangeTreeNode main = RangeTreeNode.GetInstance("main", 32, 32);
            string trim = rsGen.Next(main, 100, true);
        }

        [TestMethod]
        public void StringEmpty() {
            string resultString = rsGen.Next(StringType.ZeroLength, 0);
            Assert.AreEqual(resultString.Trim(), "", "empty string");
        }
        [TestMethod]
        public void StringGreek() {
            for (int i = 0; i < 50; i++) {
                string greek = rsGen.Next(StringType.Greek, 100);
                Log.Info(greek, "Greek");
            }
        }

        [TestMethod]
        public void StringGreekAnalysis() {
            string greek = rsGen.Next(StringType.Greek, 100);
            Log.Info(greek, "StringGreekAnalysis");
            foreach (char g in greek) {
                // Logs each character with its code in hexadecimal; code 0x3B1, for example, is
                // logged as 3B1.
                Log.Info("{0:X}:{1}", "Greek", (int)g, g.ToString());
                // 0x0370 to 0x03FF is the Unicode Greek and Coptic block.
                Assert.IsTrue((g >= 0x0370 && g <= 0x03ff));
            }
        }

        [TestMethod]
        public void StringCyrillicAnalysis() {
            string greek = rsGen.Next(StringType.Cyrillic, 100);
            Log.Info(greek, "StringCyrillicAnalysis");
            foreach (char g in greek) {
                Log.Info("{0:X}:{1}", "Cyrillic", (int)g, g.ToString());
                // 0x0400 to 0x052F spans the Cyrillic and Cyrillic Supplement blocks.
                Assert.IsTrue((g >= 0x0400 && g <= 0x052f));
            }
        }

        /// <summary>
        /// NextEmail gives exactly the length asked, with one '@' before one '.', each with characters
        /// on both sides.
        /// </summary>
        [TestMethod]
        public void NextEmailShape() {
            for (int length = 5; length < 40; length++) {
                string email = rsGen.NextEmail(length);
                Assert.AreEqual(length, email.Length, email);
                int at = email.IndexOf('@');
                int dot = email.IndexOf('.');
                Assert.IsTrue(at > 0 && at == email.LastIndexOf('@'), email);
                Assert.IsTrue(dot > at + 1 && dot == email.LastIndexOf('.') && dot < length - 1, email);
            }
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentException))]
        public void NextEmailTooShort() {
            rsGen.NextEmail(4);
        }

        /// <summary>
        /// A range with no characters, given as a node or as no StringType at all, is an ArgumentException.
        /// </summary>
        [TestMethod]
        public void EmptyRangeThrows() {
            Assert.ThrowsException<ArgumentException>(() => rsGen.Next(RangeTreeNode.GetInstance("empty", null), 10, false));
            // A StringType of zero, like a node with a null child list, leaves no characters to
            // draw from.
            Assert.ThrowsException<ArgumentException>(() => rsGen.Next((StringType)0, 10));
        }

        private static void VerifyDistribution(RangeTreeNode range, string compositionString, int sampleSize, int tolerance, string resultString) {
            // The capacity is range.Size, the number of distinct characters the test expects the
            // tree to produce.
            Dictionary<char, int> table = new Dictionary<char, int>(range.Size);
            char current;
            for (int i = 0; i < resultString.Length; i++) {
                current = resultString[i];
                if (!table.ContainsKey(current)) {
                    table[current] = 1;
                } else {
                    table[current]++;
                }
            }
            foreach (KeyValuePair<char, int> kp in table) {
                Log.Info("{0}: has {1} entries", "StringBVT Test", kp.Key, kp.Value);
                // The expected count uses integer division before the cast. With Size 3, 100000 /
                // 3 is 33333, so counts from 32333 to 34333 pass.
                Assert.AreEqual((float)(sampleSize / range.Size), (float)kp.Value, (float)tolerance);
            }
            // When compositionString has no repeated characters, this check and the contains loop
            // below make the characters produced exactly the characters of compositionString.
            Assert.AreEqual(range.Size, table.Count, "Count of distinct characters");
            Assert.AreEqual(compositionString.Length, table.Count, "length of composition string");
            for (int i = 0; i < compositionString.Length; i++) {
                current = compositionString[i];
                StringAssert.Contains(resultString, current.ToString(), "Result contains character");
            }
        }
    }

}
