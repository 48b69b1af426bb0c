/*
 * Runs each part of the library once, in order: console logging, values from a seeded random
 * generator, two assertions, a round trip through a SQL Server table, and a start and restart of a
 * Windows service and of IIS on the local machine. The seed and the connection string come from
 * the first two command-line arguments, with defaults when they are absent. Each section prints
 * what it gets back to the console. Only the null-parity assertion is wrapped in a try, so an
 * exception from any other call ends the run.
 */
using System;
using GARTENIX.TestAutomation.Data;
using GARTENIX.TestAutomation.Server;
using GARTENIX.TestAutomation.Verify;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GARTENIX.TestAutomation.Example
{
    /// <summary>
    /// Calls each job of the library once and prints what comes back.
    /// Usage: dotnet run --project example -- [seed] [connection string]
    /// The SQL part needs the SQL Server stand-in (stubs/SqlServer) or a SQL Server.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // A missing first argument gives seed 2026, while a non-numeric one makes int.Parse
            // throw FormatException before anything else runs.
            int seed = args.Length > 0 ? int.Parse(args[0]) : 2026;
            // A second argument replaces the whole connection string and is not merged with the
            // default.
            string connectionString = args.Length > 1 ? args[1] : "Data Source=localhost;User ID=example;Password=example;Initial Catalog=Example";

            #region Log
            Log.WriteAllTo = OutputType.Console;
            Log.Info("An informational message", "Example");
            Log.Warning("A warning", "Example");
            Log.Error("An error", "Example");
            Log.Info("Below Log.LogLevel, so not written", "Example", LogLevel.L0Low);
            #endregion

            #region Random data
            RandomData rnd = RandomData.GetInstance(seed);
            Console.WriteLine("Int: " + rnd.Int());
            Console.WriteLine("Long: " + rnd.Long());
            Console.WriteLine("Bool: " + rnd.Bool());
            Console.WriteLine("Date: " + rnd.FullDateString(rnd.Date(new DateTime(2000, 1, 1), new DateTime(2030, 1, 1))));
            Console.WriteLine("EnumItem: " + rnd.EnumItem(typeof(DayOfWeek)));
            Console.WriteLine("ArrayItem: " + rnd.ArrayItem(new string[] { "Rose", "Tulip", "Daisy" }));
            // The two StringType values are combined with a bitwise OR, so this argument is a set
            // of flags rather than a single value.
            Console.WriteLine("Alpha | Numeric: " + rnd.String.Next(StringType.Alpha | StringType.Numeric, 16));
            Console.WriteLine("Greek: " + rnd.String.Next(StringType.Greek, 16));
            Console.WriteLine("NextEmail: " + rnd.String.NextEmail(16));
            #endregion

            #region Assertions
            DateTime now = DateTime.Now;
            AssertEx.AreEqual(now, now.AddMilliseconds(50), TimeSpan.FromSeconds(1), "Example");
            Console.WriteLine("AssertEx.AreEqual: two dates 50 ms apart agree within 1 second");
            try
            {
                // One argument is null and the other is not, and the catch below expects this call
                // to throw AssertFailedException; an exception of any other type is not caught
                // here.
                AssertEx.VerifyNullParity(null, "value", "Example");
            }
            catch (AssertFailedException e)
            {
                Console.WriteLine("VerifyNullParity failed: " + e.Message);
            }
            #endregion

            #region SQL Server
            SqlHelper sql = SqlHelper.GetInstance(connectionString);
            // Dropping the table first lets the example run again against the same database,
            // because the CREATE TABLE below fails once Plants exists.
            sql.ExecNonQuery("DROP TABLE IF EXISTS Plants");
            sql.ExecNonQuery("CREATE TABLE Plants (ID int, Name nvarchar(50))");
            Console.WriteLine("ExecNonQuery, rows inserted: " + sql.ExecNonQuery("INSERT INTO Plants VALUES (1, 'Rose'), (2, 'Tulip')"));
            Console.WriteLine("GetObject, count: " + sql.GetObject("SELECT COUNT(*) FROM Plants"));
            Array names = sql.ExecReader("SELECT Name FROM Plants ORDER BY ID", reader => reader.GetString(0), typeof(string));
            // This cast works only if ExecReader builds its array with the element type given as
            // its third argument; an array of any other type makes the cast throw
            // InvalidCastException.
            Console.WriteLine("ExecReader: " + string.Join(", ", (string[])names));
            // Only the row with ID 1, Rose, matches this query.
            Console.WriteLine("GetXmlDocument: " + sql.GetXmlDocument("SELECT ID, Name FROM Plants WHERE ID = 1").OuterXml);
            #endregion

            #region Windows services and IIS
            string machine = Environment.MachineName;
            WindowsService.Start(machine, "ExampleService");
            Console.WriteLine("ExampleService after Start: " + WindowsService.GetStatus(machine, "ExampleService"));
            WindowsService.Restart(machine, "ExampleService");
            Console.WriteLine("ExampleService after Restart: " + WindowsService.GetStatus(machine, "ExampleService"));
            IisHelper.Restart(machine);
            Console.WriteLine("IIS after Restart: " + IisHelper.GetStatus(machine));
            #endregion
        }
    }
}
