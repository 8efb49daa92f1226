using System;
using System.Data;
using System.Text;
using log4net;
using log4net.Config;
using PrinoVex.Archiving.Engine;
using Finisar.SQLite;

namespace PrinoVex.Archiving.Engine
{
    public class DataAccessLayer
    {
        /// <summary>
        /// Selects which provider's classes the three factories below construct, so the connection
        /// string must be in that provider's format.
        /// </summary>
        public enum StoreType
        {
            SqlServer,
            Oracle,
            SQLite
        }

        /// <summary>
        /// Static logger shared by every instance, which lets the static PrepareReadQuery log too;
        /// it is assigned once in the static constructor.
        /// </summary>
        public static ILog m_objLogFile;
        /// <summary>
        /// Defaults to SQLite, but the constructor always overwrites it with its argument.
        /// </summary>
        StoreType m_databaseType = StoreType.SQLite;
        string _connectString = null;
        /// <summary>
        /// Holds whichever connection the latest ExecuteQuery, DeleteRecord, ReadRecord or OpenConn
        /// call created; each of those replaces it, and CloseConn acts on it.
        /// </summary>
        IDbConnection m_connection = null;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataAccessLayer(string ConnectString, StoreType Database)
        {
            _connectString = ConnectString;
            m_databaseType = Database;

            // With no arguments, log4net reads its settings from the application configuration
            // file, and this runs again for every new instance.
            XmlConfigurator.Configure();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static DataAccessLayer()
        {
            m_objLogFile = LogManager.GetLogger("");
        }

        /// <summary>
        /// Changing this after construction makes later factory calls build another provider's
        /// objects from the unchanged connect string.
        /// </summary>
        public StoreType DatabaseType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_databaseType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_databaseType = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        IDbConnection getConnection()
        {
            try
            {
                IDbConnection conn = null;
                // A StoreType value that matches no case leaves conn null, and callers then fail
                // on it inside their own try blocks.
                switch (m_databaseType)
                {
                    case StoreType.SqlServer:
                        conn = (System.Data.SqlClient.SqlConnection)new System.Data.SqlClient.SqlConnection(_connectString);
                        break;
                    case StoreType.SQLite:
                        conn = (Finisar.SQLite.SQLiteConnection)new Finisar.SQLite.SQLiteConnection(_connectString);
                        break;
                    case StoreType.Oracle:
                        conn = (System.Data.OracleClient.OracleConnection)new System.Data.OracleClient.OracleConnection(_connectString);
                        break;

                }
                return conn;
            }
            catch (Exception ex)
            {
                // Log entries share one layout across the class: local time, class name, method
                // name, stack trace, then the exception message on a new line.
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("getConnection") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        IDbCommand getCommand(string query, IDbConnection conn)
        {
            try
            {
                IDbCommand cmd = null;
                switch (m_databaseType)
                {
                    case StoreType.SqlServer:
                        // The casts require conn to come from getConnection under the same
                        // StoreType; a connection from another provider throws
                        // InvalidCastException, which is logged and yields null.
                        cmd = new System.Data.SqlClient.SqlCommand(query, (System.Data.SqlClient.SqlConnection)conn);
                        break;
                    case StoreType.SQLite:
                        cmd = new Finisar.SQLite.SQLiteCommand(query, (Finisar.SQLite.SQLiteConnection)conn);
                        break;
                    case StoreType.Oracle:
                        cmd = new System.Data.OracleClient.OracleCommand(query, (System.Data.OracleClient.OracleConnection)conn);
                        break;
                }
                return cmd;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("getCommand") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        IDataAdapter getDataAdapter(IDbCommand cmd)
        {
            try
            {
                IDataAdapter adapter = null;
                switch (m_databaseType)
                {
                    case StoreType.SqlServer:
                        // Likewise, cmd must be the command type for m_databaseType, as getCommand
                        // builds it.
                        adapter = new System.Data.SqlClient.SqlDataAdapter((System.Data.SqlClient.SqlCommand)cmd);
                        break;
                    case StoreType.SQLite:
                        adapter = new Finisar.SQLite.SQLiteDataAdapter((Finisar.SQLite.SQLiteCommand)cmd);
                        break;
                    case StoreType.Oracle:
                        adapter = new System.Data.OracleClient.OracleDataAdapter((System.Data.OracleClient.OracleCommand)cmd);
                        break;
                }
                return adapter;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("getDataAdapter") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateRecord(string tableName, string[] fields, string[] data)
        {
            StringBuilder insertQry;
            bool res;
            try
            {
                // Any exception raised while building the text, including the one
                // PrepareInsertQuery rethrows, ends in this catch and becomes false.
                insertQry = PrepareInsertQuery(tableName, fields, data);
                res = ExecuteQuery(insertQry);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("CreateRecord") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
                return false;
            }
            // True only when the insert reported at least one affected row.
            return res;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StringBuilder PrepareInsertQuery(string tableName, string[] fields, string[] data)
        {
            StringBuilder query = new StringBuilder(100);
            try
            {
                int id = 0;
                string f_s = null;
                string d_s = null;
                // Example: table "email", fields {"Name","Age"}, data {"O'Neil","42"} yields
                // INSERT INTO EMAIL(Name ,Age ) values('O''Neil' ,42).
                for (int i = 0; i < fields.Length; i++)
                {
                    f_s = f_s + fields[i] + " ,";
                    // A value counts as numeric only if it parses as an int and prints back
                    // identically, so "42" stays bare while "007", "+5", "4.2" or a value beyond
                    // int range is quoted as text.
                    bool isNumeric = int.TryParse(data[i], out id) && id.ToString() == data[i];
                    if (isNumeric)
                    {
                        d_s = d_s + data[i] + ",";
                    }
                    else
                    {
                        // Null becomes an empty quoted string, and each single quote is doubled so
                        // it stays inside the SQL literal.
                        d_s = d_s + "'" + (data[i] ?? string.Empty).Replace("'", "''") + "' ,";
                    }
                }
                // Dropping the last character removes the trailing comma from both lists; fields
                // must be non-empty, because with none f_s is still null and this throws, and data
                // needs at least as many entries as fields.
                f_s = f_s.Substring(0, f_s.Length - 1);
                f_s += ") values(";
                d_s = d_s.Substring(0, d_s.Length - 1);
                query.Append("INSERT INTO " + tableName.ToUpper() + "(");
                query.Append(f_s + d_s + ")");
                return query;
            }
            catch(Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("prepareInsertQuery") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
                // Unlike the other builders this rethrows, so CreateRecord's catch turns the
                // failure into false.
                throw ex;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void utf8Encoding(string[] data, int i)
        {
            try
            {
                // Null and empty entries are left unchanged.
                if (data[i] == "" || data[i] == null)
                {
                    return;
                }
                // Replaces the entry in the caller's array with the string decoded from its own
                // UTF-8 bytes.
                byte[] inputEncoding = System.Text.Encoding.UTF8.GetBytes(data[i]);
                data[i] = System.Text.Encoding.UTF8.GetString(inputEncoding);
            }
            catch(Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("utf8Encoding") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
                throw ex;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool UpdateRecord(string tableName, string[] fields, string[] data, string id)
        {
            StringBuilder query = null;
            try
            {
                query = PrepareUpdateQuery(tableName, fields, data, id);
                // If PrepareUpdateQuery failed it has returned null, and ExecuteQuery then fails
                // on it, logs and returns false.
                return ExecuteQuery(query);
            }
            catch (Exception ex)
            {
                // This entry also appends the query text, which is null when the builder failed.
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("UpdateRecord") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message + System.Environment.NewLine + query);
                return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ExecuteQuery(StringBuilder query)
        {
            IDbCommand cmd = null;
            try
            {
                // Each call builds and opens a new connection, records it in m_connection and
                // closes it in the finally block, so no connection stays open between calls.
                m_connection = getConnection();
                cmd = getCommand(query.ToString(), m_connection);
                m_connection.Open();
                if (cmd.ExecuteNonQuery() > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other entries this one has no timestamp, but it includes the failing
                // SQL text.
                m_objLogFile.Error(" DataAccessLayer" + "    ->  " + ("ExecuteQuery") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message + System.Environment.NewLine + query);
            }
            finally
            {
                if (m_connection != null && m_connection.State == System.Data.ConnectionState.Open)
                {
                    m_connection.Close();
                }
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StringBuilder PrepareUpdateQuery(string tableName, string[] fields, string[] data, string id)
        {
            StringBuilder query = new StringBuilder(100);
            try
            {
                // Example: table "task", fields {"Status","Count"}, data {"Done","3"} and id "ID =
                // 5" give UPDATE TASK SET Status = 'Done' ,Count =  3   WHERE ID = 5 once the
                // trailing comma is trimmed.
                query.Append("UPDATE " + tableName.ToUpper() + " SET ");
                int uid = 0;
                for (int i = 0; i < fields.Length; i++)
                {
                    // Uses the same numeric rule as the insert builder: only text that parses as
                    // an int and prints back unchanged is written unquoted.
                    bool isNumeric = int.TryParse(data[i], out uid) && uid.ToString() == data[i];
                    if (isNumeric)
                    {
                        query.Append(fields[i] + " =  " + data[i] + "  ,");
                    }
                    else
                    {
                        query.Append(fields[i] + " = '" + (data[i] ?? string.Empty).Replace("'", "''") + "' ,");
                    }
                }
                string ss = query.ToString();
                query = new StringBuilder("");
                // Drops the final comma; with an empty fields array it drops the space after SET
                // instead and leaves no assignments.
                query.Append(ss.Substring(0, ss.Length - 1));
                // id is inserted verbatim as the whole WHERE condition, not as a key value; when
                // it is null the statement updates every row in the table.
                if (id != null)
                {
                    query.Append(" WHERE " + id);
                }
                return query;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("PrepareUpdateQuery") + "    ->  " + ex.StackTrace + System.Environment.NewLine + ex.Message);
            }
            // Failures are logged and reported as a null builder rather than rethrown.
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DeleteRecord(string tableName,  string id)
        {
            StringBuilder query = new StringBuilder(100);
            IDbCommand cmd = null;
            // This is built before the try, so a null tableName throws to the caller instead of
            // being logged.
            query.Append("DELETE FROM  " + tableName.ToUpper());
            // As in updates, id is a complete condition, and null deletes every row.
            if (id != null)
            {
                query.Append(" WHERE " + id);
            }
            try
            {
                m_connection = getConnection();
                cmd = getCommand(query.ToString(), m_connection);
                m_connection.Open();
                if (cmd.ExecuteNonQuery() > 0)
                {
                    // True only when at least one row was removed; matching no rows gives false.
                    return true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("DeleteRecord") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
            finally
            {
                if (m_connection != null && m_connection.State == System.Data.ConnectionState.Open)
                {
                    m_connection.Close();
                }
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataSet ReadRecord(string tableName, string[] fields, string filter)
        {
            DataSet ds = null;
            IDataAdapter adapter = null;
            IDbCommand cmd = null;
            // Built outside the try, but PrepareReadQuery catches its own errors and returns null,
            // which then fails at query.ToString() inside the try and is logged.
            StringBuilder query = PrepareReadQuery(tableName, fields, filter);
            try
            {
                m_connection = getConnection();
                // The connection is opened before the adapter runs; Fill leaves an already-open
                // connection open, so the finally block closes it.
                m_connection.Open();
                cmd = getCommand(query.ToString(), m_connection);
                adapter = getDataAdapter(cmd);
                ds = new DataSet();
                // Fill adds one result table to the new DataSet; any failure makes the method
                // return null instead.
                adapter.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("ReadRecord") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
            finally
            {
                if (m_connection != null && m_connection.State == System.Data.ConnectionState.Open)
                {
                    m_connection.Close();
                }
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static StringBuilder PrepareReadQuery(string tableName, string[] fields, string filter)
        {
            StringBuilder query;
            try
            {
                query = new StringBuilder(100);
                // DISTINCT removes duplicate rows from every read result.
                query.Append("SELECT DISTINCT ");
                if (fields != null)
                {
                    // Example: fields {"EmailID","Subject"}, table "email" and filter "EmailID =
                    // 3" give SELECT DISTINCT EmailID,Subject FROM EMAIL WHERE EmailID = 3.
                    query.Append(string.Join(",", fields));
                }
                if (tableName != null)
                {
                    query.Append(" FROM " + tableName.ToUpper());
                }
                if (filter != null && filter != "")
                {
                    filter = filter.Trim();
                    // After trimming, a filter that starts with "order by" in any letter case is
                    // appended as it is, so "  ORDER BY ReceivedTime" sorts without a WHERE; any
                    // other filter becomes the WHERE condition.
                    if (!filter.StartsWith("order by", StringComparison.OrdinalIgnoreCase))
                    {
                        query.Append(" WHERE " + filter);
                    }
                    else
                    {
                        query.Append(" " + filter);
                    }
                }
                return query;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("PrepareReadQuery") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
            return null;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitialiseDataBase()
        {
            try
            {
                string query = null;

                Synchronous();

                query = "DROP INDEX EmailIndex; ";
                // Each statement goes through ExecuteQuery on its own connection, which logs its
                // errors, so a failing DROP, for instance when the index does not yet exist, does
                // not stop the CREATE.
                this.ExecuteQuery(new StringBuilder(query));

                // Creates a composite index on Email keyed by EmailID and then ReceivedTime.
                query = "CREATE INDEX [EmailIndex] ON [Email] ([EmailID],[ReceivedTime])";
                this.ExecuteQuery(new StringBuilder(query));

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("InitialiseDataBase") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Synchronous()
        {
            try
            {
                string query = null;
                query = "pragma synchronous = off";
                this.ExecuteQuery(new StringBuilder(query));

                query = "pragma temp_store = memory";
                this.ExecuteQuery(new StringBuilder(query));
            }
            catch (Exception ex)
            {
                // Errors here are logged under the InitialiseDataBase label, not this method's
                // name.
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("InitialiseDataBase") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void IndexQuery()
        {
            IDbCommand cmd = null;
            IDbConnection conns = null;
            string query = null;
            try
            {
                // A local connection is used rather than m_connection, so both statements share it
                // and CloseConn does not touch it.
                conns = getConnection();
                conns.Open();

                query = "DROP INDEX EmailIndex; ";
                cmd = getCommand(query.ToString(), conns);
                // If the DROP throws, the CREATE is skipped and only the error is logged, unlike
                // InitialiseDataBase, where each statement runs independently.
                cmd.ExecuteNonQuery();

                query = "CREATE INDEX [EmailIndex] ON [Email] ([EmailID],[ReceivedTime])";
                cmd = getCommand(query.ToString(), conns);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("IndexQuery") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
            finally
            {
                if (conns != null && conns.State == System.Data.ConnectionState.Open)
                {
                    conns.Close();
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CloseConn()
        {
            try
            {
                // Returns true whenever a connection object exists, whatever state it is in.
                if (this.m_connection != null)
                {
                    this.m_connection.Close();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("CloseConn") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
                return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OpenConn()
        {
            try
            {
                // Replaces m_connection with a newly opened connection; the record methods do not
                // reuse it, because each creates and stores its own.
                m_connection = getConnection();
                m_connection.Open();
            }
            catch (Exception ex)
            {
                // If getConnection returned null, Open throws and the failure is only logged.
                m_objLogFile.Error(System.DateTime.Now.ToString() + " DataAccessLayer" + "    ->  " + ("OpenConn") + "    ->  " + (ex.StackTrace) + System.Environment.NewLine + ex.Message);
            }
        }
    }
}
