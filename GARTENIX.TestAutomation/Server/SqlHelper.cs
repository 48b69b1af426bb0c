using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using System.Xml;

namespace GARTENIX.TestAutomation.Server
{
    /// <summary>
    /// Used to retrieve information from a sql server.
    /// This class should be called from the test suite or unit tests
    /// not from the application itself.
    /// Only some common operations can be performed.
    /// Performing operations not listed below means that you need to
    /// write your own routine using ADO.NET.
    /// </summary>
    public class SqlHelper
    {
        private string _source;

        #region Constructors / Destructors

        //Hide constructors
        private SqlHelper(string strConnection)
        {
            _source = strConnection;
        }

        private SqlHelper(string serverName, string databaseName)
        {
            _source = CreateConnectionString(serverName, databaseName);
        }

        /// <summary>
        /// Creates a new instance of SqlHelper used to retrieve information from a SQL server
        /// </summary>
        /// <param name="connectionString">Connection string for the SqlHelper instance to build itself off of</param>
        /// <returns>An instance of SqlHelper</returns>
        public static SqlHelper GetInstance(string connectionString)
        {
            return new SqlHelper(connectionString);
        }

        /// <summary>
        /// Creates a new instance of SqlHelper used to retrieve information from a SQL server
        /// </summary>
        public static SqlHelper GetInstance(string serverName, string databaseName)
        {
            return new SqlHelper(serverName, databaseName);
        }
        #endregion

        private static string CreateConnectionString(string serverName, string databaseName)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = serverName ?? string.Empty;
            builder.IntegratedSecurity = true;
            builder.InitialCatalog = databaseName ?? string.Empty;
            return builder.ConnectionString;
        }

        #region Instance Methods

        /// <summary>
        /// Executes a command that requires FOR XML to be in it.
        /// FOR XML AUTO will be added if no FOR XML is present.
        /// The elements of several rows, or of none, are put under one element "root".
        /// </summary>
        /// <param name="select">Command string</param>
        /// <returns>XmlDocument</returns>
        public XmlDocument GetXmlDocument(string select)
        {
            return GetXmlDocument(select, _source);
        }

        public static XmlDocument GetXmlDocument(string select, string serverName, string databaseName)
        {
            string connectionString = CreateConnectionString(serverName, databaseName);
            return GetXmlDocument(select, connectionString);
        }

        public static XmlDocument GetXmlDocument(string select, string connectionString)
        {
            if (select.ToLower().IndexOf("for xml".ToLower()) < 0)
            {
                select = select + " for xml auto";
            }
            XmlDocument doc = new XmlDocument();
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand(select, cn))
                {
                    // SQL Server splits a long result into several rows
                    StringBuilder xml = new StringBuilder();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            xml.Append(reader.GetString(0));
                        }
                    }
                    XmlDocumentFragment elements = doc.CreateDocumentFragment();
                    elements.InnerXml = xml.ToString();
                    XmlNode root = (elements.ChildNodes.Count == 1) ? doc : doc.AppendChild(doc.CreateElement("root"));
                    root.AppendChild(elements);
                }
            }
            return doc;
        }

        /// <summary>
        /// Executes a command that requires some sort of value to be passed into it.
        /// </summary>
        /// <param name="select">The SQL string to be used to determine such output</param>
        /// <returns>The value of the cell (0,0) in the SQL output </returns>
        public object GetObject(string select)
        {
            return GetObject(select, _source);
        }

        public static object GetObject(string select, string serverName, string databaseName)
        {
            string connectionString = CreateConnectionString(serverName, databaseName);
            return GetObject(select, connectionString);
        }

        public static object GetObject(string select, string connectionString)
        {
            object returnValue = null;
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand(select, cn))
                {
                    returnValue = cmd.ExecuteScalar();
                }
            }
            return returnValue;
        }


        public object ExecNonQuery(string sqlString)
        {
            return ExecNonQuery(sqlString, _source);
        }

        public static object ExecNonQuery(string sqlString, string serverName, string databaseName)
        {
            string connectionString = CreateConnectionString(serverName, databaseName);
            return ExecNonQuery(sqlString, connectionString);
        }

        public static object ExecNonQuery(string sqlString, string connectionString)
        {
            int result;
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand(sqlString, cn))
                {
                    result = cmd.ExecuteNonQuery();
                }
            }
            return result;
        }


        #endregion

        #region Converstion Methods
        /// <summary>
        /// Executes the select and turns each row of the result into an object
        /// using the row processing method given.
        /// </summary>
        /// <param name="select">The select string that the user wants to execute on the Server</param>
        /// <param name="rowProcessingMethod">The delegate function that specified how to transform the rows of a database 
        /// query into objects</param>
        /// <param name="objectType">The type of object that will be stored in each row of the returned array</param>
        /// <returns>An Array of objects as defined by the output of the select</returns>
        public Array ExecReader(string select, ReaderDelegate rowProcessingMethod, Type objectType)
        {
            return ExecReader(select, rowProcessingMethod, objectType, _source);
        }

        /// <summary>
        /// Executes the select and turns each row of the result into an object
        /// using the row processing method given.
        /// </summary>
        /// <param name="select">The select string that the user wants to execute on the Server</param>
        /// <param name="rowProcessingMethod">The delegate function that specified how to transform the rows of a database 
        /// query into objects</param>
        /// <param name="objectType">The type of object that will be stored in each row of the returned array</param>
        /// <param name="serverName">The name of the database server that will be queried</param>
        /// <param name="databaseName">The name of the database that will be queried</param>
        /// <returns>An Array of objects as defined by the output of the select</returns>
       public static Array ExecReader(string select, ReaderDelegate rowProcessingMethod, Type objectType, string serverName, string databaseName)
        {
            String connectionString = CreateConnectionString(serverName, databaseName);
            return ExecReader(select, rowProcessingMethod, objectType, connectionString);
        }

        /// <summary>
        /// Executes the select and turns each row of the result into an object
        /// using the row processing method given.
        /// </summary>
        /// <param name="select">The select string that the user wants to execute on the Server</param>
        /// <param name="rowProcessingMethod">The delegate function that specified how to transform the rows of a database 
        /// query into objects</param>
        /// <param name="objectType">The type of object that will be stored in each row of the returned array</param>
        /// <param name="connectionString">The connection string of the database that will be queried</param>
        /// <returns>An Array of objects as defined by the output of the select</returns>
        public static Array ExecReader(string select, ReaderDelegate rowProcessingMethod, Type objectType, string connectionString)
        {
            ArrayList result = new ArrayList();

            using(SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                using(SqlCommand cmd = new SqlCommand(select, cn))
                {
                    SqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        object o = rowProcessingMethod(reader);
                        result.Add(o);
                    }
                }
            }

            return result.ToArray(objectType);
        }
        #endregion
    }
}
