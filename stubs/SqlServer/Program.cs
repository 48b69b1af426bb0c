// Stand-in for SQL Server: a small TDS server on this machine's loopback that hands each SQL batch
// to SQLite (Microsoft.Data.Sqlite), one SQLite file per database name. It speaks only the part of
// TDS 7.4 that System.Data.SqlClient needs: pre-login without encryption, login, SQL batches,
// results and errors. Logins are not checked: a SQL login's user and password and an integrated
// login's SSPI token are taken as they come (the stand-in for the domain's sign-in is ../kerberos.sh).
// Usage: dotnet run --project stubs/SqlServer -- [port, default 1433] [data folder, default a temporary folder]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Program
    {
        /// <summary>
        /// Replies are always cut at this size, whatever packet size the client asks for at login,
        /// whereas SQL Server uses the size agreed with the client.
        /// </summary>
        private const int _maxPacketSize = 4096;
        private static readonly byte[] _collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static string _dataFolder;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            _dataFolder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "SqlServerStandIn");
            Directory.CreateDirectory(_dataFolder);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on port " + port + ", data in " + _dataFolder);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        #region Connection

        /// <summary>
        /// Answers the messages of one connection until the client closes it
        /// </summary>
        private static void Serve(TcpClient client)
        {
            SqliteConnection db = null;
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        // Only pre-login, login and SQL batch messages get a reply. Any other
                        // type, such as the RPC requests SqlClient sends for commands with
                        // parameters, is read and then dropped with no answer, so the client
                        // waits. SQL Server answers these requests.
                        if (type == 0x12)
                        {
                            Send(stream, PreLoginReply());
                        }
                        else if (type == 0x10)
                        {
                            db = OpenDatabase(LoginDatabase(message));
                            Send(stream, LoginReply());
                        }
                        else if (type == 0x01)
                        {
                            int headersLength = BitConverter.ToInt32(message, 0);
                            Send(stream, RunBatch(db, Encoding.Unicode.GetString(message, headersLength, message.Length - headersLength)));
                        }
                    }
                }
            }
            catch (IOException)
            {
                // the client went away
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the packets of one message and returns their joined payload; null once the client closes
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                if (stream.ReadAtLeast(header, 8, false) < 8)
                {
                    type = 0;
                    return null;
                }
                type = header[0];
                byte[] payload = new byte[((header[2] << 8) | header[3]) - 8];
                stream.ReadExactly(payload);
                message.Write(payload);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        /// <summary>
        /// Sends a reply in packets of type 0x04, the last one marked end of message
        /// </summary>
        private static void Send(Stream stream, byte[] reply)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(reply.Length - offset, _maxPacketSize - 8);
                bool last = offset + size == reply.Length;
                byte[] header = { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, packetId++, 0 };
                stream.Write(header);
                stream.Write(reply, offset, size);
                offset += size;
            } while (offset < reply.Length);
        }

        #endregion

        #region Pre-login and login

        /// <summary>
        /// VERSION and ENCRYPTION = not supported, so the client logs in without TLS
        /// </summary>
        private static byte[] PreLoginReply()
        {
            return new byte[]
            {
                0x00, 0x00, 0x0B, 0x00, 0x06,
                0x01, 0x00, 0x11, 0x00, 0x01,
                0xFF,
                0x0B, 0x00, 0x0C, 0x38, 0x00, 0x00,
                0x02,
            };
        }

        /// <summary>
        /// The database name of a LOGIN7 message (offset at 68, length in characters at 70)
        /// </summary>
        private static string LoginDatabase(byte[] login)
        {
            int offset = BitConverter.ToUInt16(login, 68);
            int length = BitConverter.ToUInt16(login, 70);
            return Encoding.Unicode.GetString(login, offset, length * 2);
        }

        private static SqliteConnection OpenDatabase(string database)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            // Each database name becomes a SQLite file that is created on first use, and an empty
            // name opens master. SQL Server refuses a login to a database that does not exist.
            builder.DataSource = Path.Combine(_dataFolder, Path.GetFileName(database.Length == 0 ? "master" : database) + ".db");
            SqliteConnection db = new SqliteConnection(builder.ConnectionString);
            db.Open();
            return db;
        }

        /// <summary>
        /// LOGINACK for TDS 7.4, then DONE
        /// </summary>
        private static byte[] LoginReply()
        {
            // The reply holds only LOGINACK and DONE. SQL Server also sends environment-change
            // tokens, for example for the database and the packet size.
            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply);
            byte[] name = Encoding.Unicode.GetBytes("SqlServerStandIn");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + name.Length + 4));
            writer.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
            writer.Write((byte)(name.Length / 2));
            writer.Write(name);
            writer.Write(new byte[] { 0x0B, 0x00, 0x0C, 0x38 });
            WriteDone(writer, 0x00, 0x00, 0);
            return reply.ToArray();
        }

        #endregion

        #region Batches

        /// <summary>
        /// Runs a batch on SQLite and answers its results, or an error when SQLite refuses it
        /// </summary>
        private static byte[] RunBatch(SqliteConnection db, string sql)
        {
            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply);
            Match forXml = Regex.Match(sql, @"\s+for\s+xml\s+auto\s*;?\s*$", RegexOptions.IgnoreCase);
            try
            {
                // The batch goes to SQLite as written, so it is read in SQLite's dialect. T-SQL
                // that SQLite lacks, such as TOP, fails here but works on SQL Server.
                using (SqliteCommand cmd = new SqliteCommand(forXml.Success ? sql.Substring(0, forXml.Index) : sql, db))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount == 0)
                        {
                            continue;
                        }
                        List<object[]> rows = new List<object[]>();
                        while (reader.Read())
                        {
                            object[] row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(Array.ConvertAll(row, value => value == DBNull.Value ? null : value));
                        }
                        if (forXml.Success)
                        {
                            WriteXmlResult(writer, reader, rows, sql);
                        }
                        else
                        {
                            WriteResult(writer, reader, rows);
                        }
                    } while (reader.NextResult());
                    int affected = reader.RecordsAffected;
                    WriteDone(writer, (ushort)(affected >= 0 ? 0x10 : 0x00), 0x00, Math.Max(affected, 0));
                }
            }
            catch (SqliteException e)
            {
                reply.SetLength(0);
                WriteError(writer, e.Message);
                WriteDone(writer, 0x02, 0x00, 0);
            }
            writer.Flush();
            return reply.ToArray();
        }

        /// <summary>
        /// COLMETADATA, one ROW a row and a DONE with the row count
        /// </summary>
        private static void WriteResult(BinaryWriter writer, SqliteDataReader reader, List<object[]> rows)
        {
            char[] kinds = new char[reader.FieldCount];
            writer.Write((byte)0x81);
            writer.Write((ushort)kinds.Length);
            for (int i = 0; i < kinds.Length; i++)
            {
                // Columns come back only as int, bigint, float or nvarchar(max). A column declared
                // nvarchar(50) is therefore reported as nvarchar(max), whereas SQL Server reports
                // the declared type.
                kinds[i] = ColumnKind(reader.GetDataTypeName(i), rows, i);
                WriteColumn(writer, reader.GetName(i), kinds[i]);
            }
            foreach (object[] row in rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < kinds.Length; i++)
                {
                    WriteValue(writer, row[i], kinds[i]);
                }
            }
            WriteDone(writer, 0x11, 0xC1, rows.Count);
        }

        /// <summary>
        /// One string, split as SQL Server splits it into rows of 2033 characters: an element a row,
        /// named after the table in the FROM clause, with each non-null column as an attribute
        /// </summary>
        private static void WriteXmlResult(BinaryWriter writer, SqliteDataReader reader, List<object[]> rows, string sql)
        {
            // The element name is the table after FROM even when the query gives it an alias, and
            // rows are never nested. SQL Server's FOR XML AUTO uses the alias and nests joined
            // tables.
            string table = Regex.Match(sql, @"\bfrom\s+([\w\.\[\]""]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            table = table.Substring(table.LastIndexOf('.') + 1).Trim('[', ']', '"');
            StringBuilder xml = new StringBuilder();
            foreach (object[] row in rows)
            {
                XElement element = new XElement(table);
                for (int i = 0; i < row.Length; i++)
                {
                    if (row[i] != null)
                    {
                        element.SetAttributeValue(reader.GetName(i), Convert.ToString(row[i], CultureInfo.InvariantCulture));
                    }
                }
                xml.Append(element.ToString(SaveOptions.DisableFormatting));
            }
            writer.Write((byte)0x81);
            writer.Write((ushort)1);
            WriteColumn(writer, "XML", 'S');
            int chunks = 0;
            for (int start = 0; start < xml.Length; start += 2033, chunks++)
            {
                writer.Write((byte)0xD1);
                WriteValue(writer, xml.ToString(start, Math.Min(2033, xml.Length - start)), 'S');
            }
            WriteDone(writer, 0x11, 0xC1, chunks);
        }

        /// <summary>
        /// I int, L bigint, F float, S nvarchar(max): by the declared type, else by the values
        /// </summary>
        private static char ColumnKind(string declared, List<object[]> rows, int column)
        {
            string type = (declared ?? string.Empty).ToUpperInvariant();
            if (type.Contains("BIGINT"))
            {
                return 'L';
            }
            if (type.Contains("INT"))
            {
                return 'I';
            }
            if (type.Contains("FLOA") || type.Contains("REAL") || type.Contains("DOUB"))
            {
                return 'F';
            }
            if (type.Contains("CHAR") || type.Contains("TEXT") || type.Contains("CLOB"))
            {
                return 'S';
            }
            char kind = ' ';
            foreach (object[] row in rows)
            {
                object value = row[column];
                if (value is long)
                {
                    char size = ((long)value < int.MinValue || (long)value > int.MaxValue) ? 'L' : 'I';
                    kind = (kind == ' ' || kind == 'I') ? size : kind;
                }
                else if (value is double)
                {
                    kind = kind == 'S' ? 'S' : 'F';
                }
                else if (value != null)
                {
                    kind = 'S';
                }
            }
            return kind == ' ' ? 'S' : kind;
        }

        private static void WriteColumn(BinaryWriter writer, string name, char kind)
        {
            writer.Write(0u);
            writer.Write((ushort)0x0001);
            if (kind == 'S')
            {
                writer.Write((byte)0xE7);
                writer.Write((ushort)0xFFFF);
                writer.Write(_collation);
            }
            else
            {
                writer.Write((byte)(kind == 'F' ? 0x6D : 0x26));
                writer.Write((byte)(kind == 'I' ? 4 : 8));
            }
            writer.Write((byte)name.Length);
            writer.Write(Encoding.Unicode.GetBytes(name));
        }

        private static void WriteValue(BinaryWriter writer, object value, char kind)
        {
            if (kind == 'S')
            {
                if (value == null)
                {
                    writer.Write(ulong.MaxValue);
                    return;
                }
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                writer.Write((ulong)text.Length);
                if (text.Length > 0)
                {
                    writer.Write((uint)text.Length);
                    writer.Write(text);
                }
                writer.Write(0u);
            }
            else if (value == null)
            {
                writer.Write((byte)0);
            }
            else if (kind == 'F')
            {
                writer.Write((byte)8);
                writer.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            else if (kind == 'L')
            {
                writer.Write((byte)8);
                writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else
            {
                writer.Write((byte)4);
                writer.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture));
            }
        }

        private static void WriteError(BinaryWriter writer, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("SqlServerStandIn");
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            // Every SQLite failure gives the same error number, state and class, whatever its
            // cause, whereas SQL Server gives each kind of error its own number.
            writer.Write(50000);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)(text.Length / 2));
            writer.Write(text);
            writer.Write((byte)(server.Length / 2));
            writer.Write(server);
            writer.Write((byte)0);
            writer.Write(1);
        }

        private static void WriteDone(BinaryWriter writer, ushort status, ushort command, long rowCount)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rowCount);
        }

        #endregion
    }
}
