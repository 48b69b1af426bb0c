using System;
using System.Data.SqlClient;
using System.Xml;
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

        /// <summary>
        /// The SQL Server stand-in on this machine, with a SQL login; each test uses a database of its own.
        /// </summary>
        private const string connectionString = "Data Source=localhost;User ID=test;Password=test;Initial Catalog=";

        /// <summary>
        /// Makes the table Plants with two rows in the database given and returns its connection string.
        /// </summary>
        private static string CreatePlants(string database) {
            string connection = connectionString + database;
            SqlHelper.ExecNonQuery("DROP TABLE IF EXISTS Plants", connection);
            SqlHelper.ExecNonQuery("CREATE TABLE Plants (ID int, Name nvarchar(4000))", connection);
            SqlHelper.ExecNonQuery("INSERT INTO Plants VALUES (1, 'Rose'), (2, 'Tulip')", connection);
            return connection;
        }

        [TestMethod]
        public void SqlExecNonQueryAndGetObject() {
            SqlHelper sql = SqlHelper.GetInstance(connectionString + "SqlExecNonQuery");
            sql.ExecNonQuery("DROP TABLE IF EXISTS Plants");
            sql.ExecNonQuery("CREATE TABLE Plants (ID int, Name nvarchar(50))");
            Assert.AreEqual(2, sql.ExecNonQuery("INSERT INTO Plants VALUES (1, 'Rose'), (2, 'Tulip')"), "rows affected");
            Assert.AreEqual(2, sql.GetObject("SELECT COUNT(*) FROM Plants"), "count");
        }

        [TestMethod]
        public void SqlExecReaderTurnsRowsIntoObjects() {
            string connection = CreatePlants("SqlExecReader");
            Array plants = SqlHelper.ExecReader("SELECT ID, Name FROM Plants ORDER BY ID",
                reader => reader.GetString(1) + reader.GetInt32(0), typeof(string), connection);
            CollectionAssert.AreEqual(new string[] { "Rose1", "Tulip2" }, (string[])plants);
        }

        /// <summary>
        /// GetXmlDocument adds "for xml auto" when the select lacks it, and leaves a select that has it as it is.
        /// It reads the whole result, and puts the elements of several rows under one root element.
        /// </summary>
        [TestMethod]
        public void SqlGetXmlDocument() {
            SqlHelper sql = SqlHelper.GetInstance(CreatePlants("SqlGetXmlDocument"));
            XmlDocument doc = sql.GetXmlDocument("SELECT ID, Name FROM Plants WHERE ID = 2");
            Assert.AreEqual("Plants", doc.DocumentElement.Name);
            Assert.AreEqual("2", doc.DocumentElement.GetAttribute("ID"));
            Assert.AreEqual("Tulip", doc.DocumentElement.GetAttribute("Name"));
            doc = sql.GetXmlDocument("SELECT Name FROM Plants WHERE ID = 1 FOR XML AUTO");
            Assert.AreEqual("Rose", doc.DocumentElement.GetAttribute("Name"));
            // Several rows come under one root element; a long result, which SQL Server sends in several rows, comes whole.
            Assert.AreEqual(2, sql.GetXmlDocument("SELECT ID FROM Plants").DocumentElement.ChildNodes.Count);
            sql.ExecNonQuery("INSERT INTO Plants VALUES (3, '" + new string('x', 3000) + "')");
            Assert.AreEqual(3000, sql.GetXmlDocument("SELECT Name FROM Plants WHERE ID = 3").DocumentElement.GetAttribute("Name").Length);
        }

        /// <summary>
        /// Server and database names sign in with integrated security, through the Kerberos realm.
        /// </summary>
        [TestMethod]
        public void SqlIntegratedSecurity() {
            Assert.AreEqual(42, SqlHelper.GetObject("SELECT 40 + 2", "localhost", "SqlIntegratedSecurity"));
        }

        [TestMethod]
        [ExpectedException(typeof(SqlException))]
        public void SqlBadStatementThrows() {
            SqlHelper.ExecNonQuery("INSERT INTO NoSuchTable VALUES (1)", connectionString + "SqlBadStatement");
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
