using System.Data.SqlClient;

namespace GARTENIX.TestAutomation.Server
{
    /// <summary>
    /// Turns the current row of a reader into an object
    /// </summary>
    public delegate object ReaderDelegate(SqlDataReader reader);
}
