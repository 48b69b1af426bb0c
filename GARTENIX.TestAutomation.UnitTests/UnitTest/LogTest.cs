/*
 * Checks the text that Log writes to Trace for info, error and warning messages, and how output
 * destinations and log levels filter that text. Before each test a fresh StringWriter is added to
 * Trace.Listeners through a listener. After the test, the listener is removed and both objects are
 * disposed, so CurrentTraceString holds only what the current test wrote. Log's settings are
 * static, so a test that changes them changes them for later tests as well.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using GARTENIX.TestAutomation.Data;
using System.IO;
using System.Diagnostics;

namespace GARTENIX.TestAutomation.UnitTest {
    /// <summary>
    ///This is a test class for LogTest and is intended
    ///to contain all LogTest Unit Tests
    ///</summary>
    [TestClass()]
    public class LogTest {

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

        [ClassInitialize()]
        public static void LogTestInitialize(TestContext testContext) {
        }

        /// <summary>
        /// These are static so that CurrentTraceString and the cleanup method reach the writer made
        /// by the latest LogTestsInitialize; each test replaces both.
        /// </summary>
        static StringWriter traceStream = null;
        static TextWriterTraceListener traceListener = null;

        [TestInitialize]
        public void LogTestsInitialize() {
            traceStream = new StringWriter();
            // Fixing the line end to "\r\n" lets the expected strings match whatever the platform
            // default is.
            traceStream.NewLine = "\r\n";
            traceListener = new TextWriterTraceListener(traceStream);
            Trace.Listeners.Add(traceListener);
        }

        [TestCleanup]
        public void MyTestCleanup() {
            // Removing the listener before disposing it stops later Trace output from going to a
            // disposed writer.
            Trace.Listeners.Remove(traceListener);
            traceListener.Dispose();
            traceStream.Dispose();
        }

        protected string CurrentTraceString {
            get {
                return LogTest.traceStream.ToString();
            }
        }

        [TestMethod]
        public void VerifyInfoOutput() {
            Log.Info("Message", "Context");
            Assert.AreEqual("Context: Message\r\n", this.CurrentTraceString);
        }

        [TestMethod]
        public void VerifyErrorOutput() {
            Log.Error("Message", "Context");
            Assert.AreEqual("ERROR: Context: Message\r\n", this.CurrentTraceString);
        }

        [TestMethod]
        public void VerifyWarningOutput() {
            Log.Warning("Message", "Context");
            Assert.AreEqual(": =======================================\r\n" +
                            "!!! WARNING: : Context : Message\r\n" +
                            ": =======================================\r\n", this.CurrentTraceString);
        }

        /// <summary>
        /// With no destination nothing reaches the trace; with Trace alone a message reaches it once
        /// (not again through Debug). MessageBox is not supported and throws.
        /// </summary>
        [TestMethod]
        public void VerifyOutputTypes() {
            try {
                Log.WriteAllTo = OutputType.None;
                Log.Error("Not written", "Context");
                Assert.AreEqual("", this.CurrentTraceString);
                Log.WriteAllTo = OutputType.Trace;
                Log.Error("Message", "Context");
                Assert.AreEqual("ERROR: Context: Message\r\n", this.CurrentTraceString);
                // Only the error destination changes here, and asking for a MessageBox makes
                // Log.Error throw NotImplementedException.
                Log.WriteErrorTo = OutputType.MessageBox;
                Assert.ThrowsException<System.NotImplementedException>(() => Log.Error("Message", "Context"));
            } finally {
                // The finally block resets the destinations even when an assertion fails, so later
                // tests write to Debug and Console again.
                Log.WriteAllTo = OutputType.Debug | OutputType.Console;
            }
        }

        [TestMethod]
        public void VerifyLogLevels() {
            // A message is written only when its level reaches Log.LogLevel. Info passes at Info,
            // Info is dropped at Warning, and Important is dropped at Error while Error passes.
            // Log.Error is written whatever the level, as the last expected line shows.
            Log.LogLevel = LogLevel.Info;
            Log.Info("Message_Low", "Context", LogLevel.Info);
            Log.LogLevel = LogLevel.Warning;
            Log.Info("Message_NotWritten", "Context", LogLevel.Info);
            Log.LogLevel = LogLevel.Error;
            Log.Info("Message_NotWritten", "Context", LogLevel.Important);
            Log.Info("Message_High", "Context", LogLevel.Error);
            Log.Error("Errors are always written", "Context");

            Assert.AreEqual("Context: Message_Low\r\n" +
                            "Context: Message_High\r\n" +
                            "ERROR: Context: Errors are always written\r\n", this.CurrentTraceString);
        }

    }
}
