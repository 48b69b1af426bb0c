/*
 * Checks basic C# arithmetic: a pre-increment, an integer division that truncates, and a float
 * division. It then writes the final values to the test context.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GARTENIX.TestAutomation.UnitTest {
    [TestClass()]
    public class ArithmeticTest {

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

        [TestMethod()]
        public void IntegerAndFloatArithmetic() {
            int x = 0;
            Assert.IsTrue(x == 0, "x==0");
            // ++x raises x to 1, and that value is assigned back to x.
            x = ++x;
            Assert.IsTrue(x == 1, "x=x+1; --> x==1");
            // Integer division truncates, so 1 / 2 gives 0.
            x /= 2;
            Assert.AreEqual(0, x, "x=x/2; --> x==0");

            // The 2f literal forces float division, so (0 + 1) / 2f gives 0.5 rather than 0.
            float y = (x + 1) / 2f;
            Assert.AreEqual(0, x, "y=(x+1)/2; --> x==0");
            Assert.AreEqual((float)0.5, y, "y=(x+1)/2; --> y==0");

            TestContext.WriteLine("test is done x == {0}, y == {1}.", x, y);
        }
    }
}
