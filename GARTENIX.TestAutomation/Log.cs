using System;
using System.Diagnostics;
using GARTENIX.TestAutomation;

namespace GARTENIX.TestAutomation
{
    public static class Log
    {
        #region Member Variables

        private static OutputType _errorOutputType = OutputType.Debug | OutputType.Console;
        private static OutputType _infoOutputType = OutputType.Debug | OutputType.Console;
        private static LogLevel _logLevel = LogLevel.L2Medium;

        #endregion

        #region Higher Level Behaviors

        /// <summary>
        /// Determines whether error messages get written to Debug.Write, Debug.WriteLine,
        /// Trace.Write, Trace.WriteLine, and/or Console.Write, Console.WriteLine
        /// </summary>
        public static OutputType WriteErrorTo
        {
            get { return _errorOutputType; }
            set { _errorOutputType = value; }
        }

        /// <summary>
        /// Determines whether informational messages get written to Debug.Write,
        /// Debug.WriteLine, Trace.Write, Trace.WriteLine, and/or Console.Write,
        /// Console.WriteLine
        /// </summary>
        public static OutputType WriteInfoTo
        {
            get { return _infoOutputType; }
            set { _infoOutputType = value; }
        }

        /// <summary>
        /// Sets both WriteErrorTo and WriteInfoTo to the value given
        /// </summary>
        public static OutputType WriteAllTo
        {
            set
            {
                _infoOutputType = value;
                _errorOutputType = value;
            }
        }

        /// <summary>
        /// Determines what messages should be logged, based on which events are
        /// at least the log level specified here
        /// </summary>
        public static LogLevel LogLevel
        {
            get { return _logLevel; }
            set { _logLevel = value; }
        }

        #endregion

        #region Implementation
        #region Error messages

        /// <summary>
        /// Writes an error message to all enabled output sources (for example: output window,
        /// console would both be triggered with all messages of this type, unless otherwise disabled)
        /// </summary>
        /// <param name="format">format string to use for a printf</param>
        /// <param name="context">context string from which the error occurred</param>
        /// <param name="args">arguments to place in the format string</param>
        public static void Error(string format, string context, params object[] args)
        {
            Error(String.Format(format, args), context);
        }

        /// <summary>
        /// Writes an error message to all enabled output sources
        /// (for example: output window, console would both be triggered with
        /// all messages of this type, unless otherwise disabled)
        /// </summary>
        /// <param name="message">message to write out</param>
        /// <param name="context">where did the message occur from (for example: class, function, library, etc)</param>
        public static void Error(string message, string context)
        {
            sendMessage("ERROR: " + context, message, _errorOutputType, LogLevel.L6High);
        }


        /// <summary>
        /// Writes a warning message to all enabled output sources 
        /// </summary>
        /// <param name="format">format string to use for a printf</param>
        /// <param name="context">context string from which the error occurred</param>
        /// <param name="args">arguments to place in the format string</param>
        public static void Warning(string format, string context, params object[] args)
        {
            Warning(String.Format(format, args), context);
        }

        /// <summary>
        /// Writes a warning message to all enabled output sources
        /// </summary>
        /// <param name="message">message to write out</param>
        /// <param name="context">where did the message occur from (for example: class, function, library, etc)</param>
        public static void Warning(string message, string context)
        {
            sendMessage("", "=======================================", _errorOutputType, LogLevel.L6High);
            sendMessage("!!! WARNING: ", context + " : " + message, _errorOutputType, LogLevel.L6High);
            sendMessage("", "=======================================", _errorOutputType, LogLevel.L6High);
        }

        #endregion

        #region Informational messages

        /// <summary>
        /// Writes an informational message to all enabled output sources
        /// (for example: output window, console would both be triggered with all messages of this
        /// type, unless otherwise disabled)
        /// </summary>
        /// <param name="format">format string to use for a printf</param>
        /// <param name="context">context string from which the error occurred</param>
        /// <param name="args">arguments to place in the format string</param>
        public static void Info(string format, string context, params object[] args)
        {
            Info(String.Format(format, args), context);
        }

        /// <summary>
        /// Writes an informational message to all enabled output sources
        /// (for example: output window, console would both be triggered with all messages of this
        /// type, unless otherwise disabled)
        /// </summary>
        /// <param name="message">message to write out</param>
        /// <param name="context">where did the message occur from (for example: class, function, library, etc)</param>
        /// <param name="level">what level of message is it @see LogLevel</param>
        public static void Info(string message, string context, LogLevel level)
        {
            sendMessage(context, message, _infoOutputType, level);
        }


        /// <summary>
        /// Writes an informational message to all enabled output sources
        /// (for example: output window, console would both be triggered with all messages of this
        /// type, unless otherwise disabled)
        /// This form does not take a log level so L2Medium log level is automatically given.
        /// </summary>
        /// <param name="message">message to write out</param>
        /// <param name="context">where did the message occur from (for example: class, function, library, etc)</param>
        public static void Info(string message, string context)
        {
            sendMessage(context, message, _infoOutputType, LogLevel.L2Medium);
        }

        #endregion

        /// <summary>
        /// Workhorse function for printing out
        /// messages 
        /// </summary>
        private static void sendMessage(string Caption, string Message, OutputType outputType, LogLevel logLevel)
        {
            if (logLevel >= _logLevel)
            {
                if ((outputType & OutputType.Debug) == OutputType.Debug)
                {
                    System.Diagnostics.Debug.WriteLine(Caption + ": " + Message);
                }
                if ((outputType & OutputType.Console) == OutputType.Console)
                {
                    System.Console.WriteLine(Caption + ": " + Message);
                }
                if ((outputType & OutputType.Trace) == OutputType.Trace)
                {
                    Trace.WriteLine(Caption + ": " + Message);
                }
                if ((outputType & OutputType.MessageBox) == OutputType.MessageBox)
                {
                    throw new NotImplementedException("MessageBox Not Supported");
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Used by Log. Only messages whose level is at least Log.LogLevel are written out.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Anything marked low will be printed. This is the lowest
        /// level of a log message.
        /// </summary>
        L0Low = 0,

        /// <summary>
        /// Anything marked Library will be printed.  This library is meant for driving
        /// application under test.
        /// </summary>
        L1Library = 1,

        /// <summary>
        /// Anything marked Medium will be printed. 
        /// This is the default setting.
        /// </summary>
        L2Medium = 2,

        /// <summary>
        /// Anything marked L3TestCase will be printed.  This library is meant for
        /// a particular test case
        /// </summary>
        L3TestCase = 3,

        /// <summary>
        /// Anythin marked L4 will be printed. 
        /// </summary>
        L4Results = 4,

        /// <summary>
        /// Anything marked L5RunContext will be printed. 
        /// </summary>
        L5RunContext = 5,

        /// <summary>
        /// Anything marked High will be printed. 
        /// This level of logging tends to be used for tests generated from scratch.
        /// </summary>
        L6High = 6,

        /// <summary>
        /// Same level as L0Low: anything marked Info will be printed.
        /// </summary>
        Info = L0Low,

        /// <summary>
        /// Same level as L2Medium: anything marked Warning will be printed.
        /// </summary>
        Warning = L2Medium,

        /// <summary>
        /// Same level as L4Results: anything marked Important will be printed.
        /// </summary>
        Important = L4Results,

        /// <summary>
        /// Same level as L6High, the level Log.Error writes at.
        /// </summary>
        Error = L6High,
    }

    /// <summary>
    /// Destinations that Log can write messages to; values can be combined
    /// </summary>
    [Flags]
    public enum OutputType
    {
        None = 0,
        Debug = 1,
        Console = 2,
        Trace = 4,
        MessageBox = 8,
    }
}
