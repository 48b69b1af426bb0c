using Microsoft.VisualStudio.TestTools.UnitTesting;
using GARTENIX.TestAutomation.Data;

namespace GARTENIX.TestAutomation.UnitTests {
    /// <summary>
    /// Defines only the test context property and no test methods, so MSTest runs nothing from this
    /// class.
    /// </summary>
    [TestClass]
    public class ServerTest {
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
    }
}
