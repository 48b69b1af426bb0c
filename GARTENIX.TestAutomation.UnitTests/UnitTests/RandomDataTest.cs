/*
 * Exercises RandomData's date, number, string and enum generators. Some tests only log twenty
 * generated values. Others assert that dates stay inside the given bounds, that equal seeds repeat
 * the same values, and that a range with equal start and end is rejected. The rnd field comes from
 * RandomData.GetInstance() when the test class is built.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using GARTENIX.TestAutomation.Data;

namespace GARTENIX.TestAutomation.UnitTests {
    [TestClass()]
    public class RandomDataTest {

        private RandomData rnd = RandomData.GetInstance();

        [TestMethod()]
        public void DateBVT() {
            for (int i = 0; i < 20; i++) {
                Log.Info(rnd.FullDateString(rnd.Date()), "DateBVT");
            }
        }

        [TestMethod()]
        public void DateRangeBVT() {
            for (int i = 0; i < 20; i++) {
                DateTime d;
                // Each result must lie strictly between the two bounds, which are read by
                // DateTime.Parse using the current culture.
                d = rnd.Date("1/1/04", "1/31/04");
                Assert.IsTrue(d > DateTime.Parse("1/1/04"), "Date is greater than lower bound");
                Assert.IsTrue(d < DateTime.Parse("1/31/04"), "Date is less than lower bound");
                Log.Info(rnd.FullDateString(d), "DateRangeBVT");
            }
        }

        [TestMethod()]
        public void DateSpanBVT() {
            for (int i = 0; i < 20; i++) {
                TimeSpan ts = TimeSpan.FromDays(50);
                // Date(ts) should give a date no further than ts from now on either side; the test
                // checks the distance on whichever side the date falls.
                DateTime d = rnd.Date(ts);
                if (d < DateTime.Now) {
                    Assert.IsTrue(DateTime.Now - d < ts, "Date is greater than lower bound");
                } else {
                    Assert.IsTrue(DateTime.Now + ts > d, "Date is less than upper bound");
                }
                Log.Info(rnd.FullDateString(d), "DateSpanBVT");
            }
        }

        /// <summary>
        /// Two instances made with the same seed give the same values.
        /// </summary>
        [TestMethod()]
        public void SeedRepeats() {
            RandomData first = RandomData.GetInstance(1234);
            RandomData second = RandomData.GetInstance(1234);
            DateTime start = new DateTime(2004, 1, 1);
            DateTime end = new DateTime(2004, 12, 31);
            // Both instances are called in the same order, so each pair of calls reads the same
            // position in the two seeded sequences.
            Assert.AreEqual(first.Int(), second.Int(), "Int");
            Assert.AreEqual(first.Long(), second.Long(), "Long");
            Assert.AreEqual(first.Date(start, end), second.Date(start, end), "Date");
            Assert.AreEqual(first.String.Next(), second.String.Next(), "String");
        }

        [TestMethod()]
        [ExpectedException(typeof(ArgumentException))]
        public void DateStartNotBeforeEnd() {
            // A start equal to the end leaves no range, and Date rejects it with
            // ArgumentException.
            rnd.Date("1/31/04", "1/31/04");
        }

        [TestMethod()]
        public void EnumBVT() {
            for (int i = 0; i < 20; i++) {
                Log.Info(rnd.EnumItem(typeof(DayOfWeek)).ToString(), "EnumBVT");
            }
        }
    }
}
