using Microsoft.VisualStudio.TestTools.UnitTesting;
using GARTENIX.TestAutomation.Data;
using GARTENIX.TestAutomation.Server;
using System.ServiceProcess;

namespace GARTENIX.TestAutomation.UnitTests {
    /// <summary>
    /// Tests of the Server part: Windows services, IIS and SQL Server queries.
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

        [TestMethod]
        public void WindowsServiceStartStopRestart() {
            string machine = "WindowsServiceTestMachine";
            WindowsService.Start(machine, "TestService");
            Assert.AreEqual(ServiceControllerStatus.Running, WindowsService.GetStatus(machine, "TestService"));
            WindowsService.Stop(machine, "TestService");
            Assert.AreEqual(ServiceControllerStatus.Stopped, WindowsService.GetStatus(machine, "TestService"));
            WindowsService.Start(machine, "TestService");
            // Restart of a running service stops it first, then starts it again.
            WindowsService.Restart(machine, "TestService");
            Assert.AreEqual(ServiceControllerStatus.Running, WindowsService.GetStatus(machine, "TestService"));
        }

        [TestMethod]
        public void IisRestartFromStopped() {
            string machine = "IisTestMachine";
            Assert.AreEqual(ServiceControllerStatus.Stopped, IisHelper.GetStatus(machine));
            IisHelper.Restart(machine);
            Assert.AreEqual(ServiceControllerStatus.Running, IisHelper.GetStatus(machine));
        }
    }
}
