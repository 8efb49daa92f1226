// Stand-in for Finisar.SQLite (the SQLite ADO.NET provider): connection, command and data adapter,
// handed on to Mono.Data.Sqlite.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
    public class SQLiteConnection : DbConnection
    {
        internal readonly SqliteConnection Inner;

        public SQLiteConnection(string connectionString) { Inner = new SqliteConnection(connectionString); }

        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new SQLiteCommand(null, this); }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public class SQLiteCommand : DbCommand
    {
        internal readonly SqliteCommand Inner = new SqliteCommand();
        SQLiteConnection connection;

        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            Inner.CommandText = commandText;
            DbConnection = connection;
        }

        public override string CommandText { get { return Inner.CommandText; } set { Inner.CommandText = value; } }
        public override int CommandTimeout { get { return Inner.CommandTimeout; } set { Inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return Inner.CommandType; } set { Inner.CommandType = value; } }
        public override bool DesignTimeVisible { get { return Inner.DesignTimeVisible; } set { Inner.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return Inner.UpdatedRowSource; } set { Inner.UpdatedRowSource = value; } }
        protected override DbParameterCollection DbParameterCollection { get { return Inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return Inner.Transaction; } set { Inner.Transaction = (SqliteTransaction)value; } }
        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (SQLiteConnection)value; Inner.Connection = connection == null ? null : connection.Inner; }
        }
        public override void Cancel() { Inner.Cancel(); }
        public override void Prepare() { Inner.Prepare(); }
        /// <summary>
        /// Parameters come back as Mono.Data.Sqlite SqliteParameter objects, and the reader below
        /// as its SqliteDataReader, rather than Finisar.SQLite's own SQLiteParameter and
        /// SQLiteDataReader types.
        /// </summary>
        protected override DbParameter CreateDbParameter() { return Inner.CreateParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Inner.ExecuteReader(behavior); }
        public override int ExecuteNonQuery() { return Inner.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Inner.ExecuteScalar(); }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public class SQLiteDataAdapter : DbDataAdapter
    {
        public SQLiteDataAdapter(SQLiteCommand selectCommand) { SelectCommand = selectCommand; }
    }
}
