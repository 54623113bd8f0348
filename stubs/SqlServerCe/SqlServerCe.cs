// REPLACEMENT for Microsoft SQL Server Compact (System.Data.SqlServerCe), which is native Windows
// only. A small working ADO.NET provider that hands every call on to SQLite (Mono.Data.Sqlite):
// the database file named by "Data Source" is an SQLite file. LINQ to SQL switches to its SQL CE
// mode for a connection of this type name and reads rows through SqlCeDataReader, so commands
// return that type. The four constructs of SQL CE's dialect that SQLite rejects are rewritten on
// the way through (see SqlCeCommand.Rewrite). SQLite has a single file format, so
// SqlCeEngine.Upgrade has no format to convert: it checks the file and leaves it as it is.
namespace System.Data.SqlServerCe
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Common;
    using System.Text.RegularExpressions;
    using Mono.Data.Sqlite;

    public sealed class SqlCeConnection : DbConnection
    {
        internal readonly SqliteConnection Inner;
        private string connectionString;

        public SqlCeConnection()
            : this(string.Empty)
        {
        }

        public SqlCeConnection(string connectionString)
        {
            this.Inner = new SqliteConnection();
            this.ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return this.connectionString; }
            set
            {
                this.connectionString = value;
                this.Inner.ConnectionString = ToSqlite(value);
            }
        }

        public override string Database { get { return this.Inner.Database; } }

        public override string DataSource
        {
            get
            {
                object file;
                return new DbConnectionStringBuilder { ConnectionString = this.connectionString ?? string.Empty }.TryGetValue("Data Source", out file) ? file as string : null;
            }
        }

        public override string ServerVersion { get { return this.Inner.ServerVersion; } }

        public override ConnectionState State { get { return this.Inner.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            this.Inner.ChangeDatabase(databaseName);
        }

        public override void Close()
        {
            this.Inner.Close();
        }

        /// <summary>
        /// Opens an existing database file; like SQL CE, a missing file is an error, not a new database.
        /// </summary>
        public override void Open()
        {
            string file = this.DataSource;
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file))
            {
                throw new SqlCeException("The database file cannot be found: " + file);
            }

            this.Inner.Open();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The isolationLevel argument is ignored, and SQLite's default transaction is begun
            // whatever level is asked for, unlike SQL CE, which honours the ReadCommitted,
            // RepeatableRead and Serializable levels it supports.
            return new SqlCeTransaction(this, this.Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand(string.Empty, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Inner.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Keeps the key SQLite knows (the file); SQL CE's others mean nothing to it.
        /// </summary>
        internal static string ToSqlite(string connectionString)
        {
            // SQL CE's Password key is dropped here along with its other keys, so a password in
            // the connection string is never checked, unlike SQL CE, which needs it to open a
            // password-protected file.
            DbConnectionStringBuilder given = new DbConnectionStringBuilder { ConnectionString = connectionString ?? string.Empty };
            object file;
            // SQL CE lets one connection write while another still reads; SQLite does so in WAL mode.
            return given.TryGetValue("Data Source", out file) ? "Data Source=" + file + ";Version=3;Journal Mode=WAL" : string.Empty;
        }
    }

    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText)
            : this(commandText, null)
        {
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            this.CommandText = commandText;
            this.Connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get { return this.inner.CommandTimeout; } set { this.inner.CommandTimeout = value; } }

        public override CommandType CommandType { get { return this.inner.CommandType; } set { this.inner.CommandType = value; } }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get { return this.inner.UpdatedRowSource; } set { this.inner.UpdatedRowSource = value; } }

        public new SqlCeConnection Connection
        {
            get { return this.connection; }
            set
            {
                this.connection = value;
                this.inner.Connection = value == null ? null : value.Inner;
            }
        }

        protected override DbConnection DbConnection
        {
            get { return this.connection; }
            set { this.Connection = (SqlCeConnection)value; }
        }

        /// <summary>
        /// The parameter collection and the parameters CreateDbParameter returns are SQLite's own
        /// types, not SqlCeParameterCollection and SqlCeParameter, so code that casts them to the
        /// SQL CE types fails here.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection { get { return this.inner.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return this.transaction; }
            set
            {
                this.transaction = (SqlCeTransaction)value;
                this.inner.Transaction = this.transaction == null ? null : this.transaction.Inner;
            }
        }

        public override void Cancel()
        {
            this.inner.Cancel();
        }

        public override int ExecuteNonQuery()
        {
            this.Prepare();
            return this.inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            this.Prepare();
            return this.inner.ExecuteScalar();
        }

        public override void Prepare()
        {
            // Prepare only copies the rewritten CommandText into the SQLite command and compiles
            // nothing, unlike SQL CE, which prepares the statement on the server. Each Execute
            // method calls it first, so a change to CommandText takes effect at the next Execute.
            this.inner.CommandText = Rewrite(this.CommandText);
        }

        protected override DbParameter CreateDbParameter()
        {
            return this.inner.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            this.Prepare();
            return new SqlCeDataReader(this.inner.ExecuteReader(behavior));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.inner.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Rewrites what SQL CE accepts and SQLite does not: @@IDENTITY, CONVERT(type, x),
        /// INFORMATION_SCHEMA.TABLES and TOP (n).
        /// </summary>
        internal static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }

            sql = Regex.Replace(sql, @"CONVERT\s*\(\s*Int\s*,\s*@@IDENTITY\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = RewriteConvert(sql);
            sql = Regex.Replace(sql, @"INFORMATION_SCHEMA\.TABLES\s+WHERE\s+TABLE_NAME\s*=", "sqlite_master WHERE type = 'table' AND name =", RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"\bTOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                sql = sql.Remove(top.Index, top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
            }

            return sql;
        }

        /// <summary>
        /// CONVERT(type, expression) becomes CAST(expression AS type), finding the expression's
        /// closing parenthesis.
        /// </summary>
        private static string RewriteConvert(string sql)
        {
            Match m;
            while ((m = Regex.Match(sql, @"\bCONVERT\s*\(\s*(\w+(?:\s*\(\s*\d+\s*\))?)\s*,", RegexOptions.IgnoreCase)).Success)
            {
                int depth = 1, i = m.Index + m.Length;
                for (; i < sql.Length && depth > 0; i++)
                {
                    depth += sql[i] == '(' ? 1 : sql[i] == ')' ? -1 : 0;
                }

                string expression = sql.Substring(m.Index + m.Length, i - 1 - (m.Index + m.Length));
                sql = sql.Substring(0, m.Index) + "CAST(" + expression + " AS " + m.Groups[1].Value + ")" + sql.Substring(i);
            }

            return sql;
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        internal readonly SqliteTransaction Inner;
        private readonly SqlCeConnection connection;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            this.Inner = inner;
        }

        public override IsolationLevel IsolationLevel { get { return this.Inner.IsolationLevel; } }

        protected override DbConnection DbConnection { get { return this.connection; } }

        public override void Commit()
        {
            this.Inner.Commit();
        }

        public override void Rollback()
        {
            this.Inner.Rollback();
        }
    }

    /// <summary>
    /// The rows of a command, read through SQLite's reader.
    /// </summary>
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly SqliteDataReader inner;

        internal SqlCeDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public override int Depth { get { return this.inner.Depth; } }
        public override int FieldCount { get { return this.inner.FieldCount; } }
        public override bool HasRows { get { return this.inner.HasRows; } }
        public override bool IsClosed { get { return this.inner.IsClosed; } }
        public override int RecordsAffected { get { return this.inner.RecordsAffected; } }
        public override object this[int ordinal] { get { return this.GetValue(ordinal); } }
        public override object this[string name] { get { return this.GetValue(this.GetOrdinal(name)); } }

        /// <summary>
        /// The typed getters convert whatever SQLite stored with Convert, so an integer 1 read with
        /// GetBoolean gives true. SQL CE's reader returns the column's own type instead, and a
        /// mismatched getter there fails rather than converting.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(this.inner.GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(this.inner.GetValue(ordinal)); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return this.inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return this.inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return this.inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return this.inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return this.inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(this.inner.GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(this.inner.GetValue(ordinal)); }
        public override Type GetFieldType(int ordinal) { return this.inner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(this.inner.GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return this.inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(this.inner.GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(this.inner.GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(this.inner.GetValue(ordinal)); }
        public override string GetName(int ordinal) { return this.inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return this.inner.GetOrdinal(name); }
        public override string GetString(int ordinal) { return Convert.ToString(this.inner.GetValue(ordinal)); }
        public override object GetValue(int ordinal) { return this.inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return this.inner.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return this.inner.IsDBNull(ordinal); }
        public override bool NextResult() { return this.inner.NextResult(); }
        public override bool Read() { return this.inner.Read(); }
        public override DataTable GetSchemaTable() { return this.inner.GetSchemaTable(); }
        public override void Close() { this.inner.Close(); }
        public override IEnumerator GetEnumerator() { return ((IEnumerable)this.inner).GetEnumerator(); }
    }

    /// <summary>
    /// Checks and upgrades a database file.
    /// </summary>
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// True when the file is a sound database: SQLite's own integrity check answers "ok".
        /// </summary>
        public bool Verify()
        {
            try
            {
                using (SqlCeConnection connection = new SqlCeConnection(this.connectionString))
                using (SqlCeCommand command = new SqlCeCommand("PRAGMA integrity_check", connection))
                {
                    connection.Open();
                    return "ok".Equals(command.ExecuteScalar() as string, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Brings the file to the current format. SQLite has a single format, so a file that
        /// verifies is already current; one that does not is refused.
        /// </summary>
        public void Upgrade(string destinationConnectionString)
        {
            // Upgrade never reads this engine's own connection string and copies nothing: it only
            // checks that the destination file verifies. SQL CE instead writes the upgraded source
            // database into the destination named here.
            if (!new SqlCeEngine(destinationConnectionString).Verify())
            {
                throw new SqlCeException("The database file cannot be upgraded: it is not a sound database.");
            }
        }

        public void Dispose()
        {
        }
    }

    public class SqlCeException : DbException
    {
        public SqlCeException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A file in an older engine's format. SQLite has a single format, so nothing here raises it.
    /// </summary>
    public class SqlCeInvalidDatabaseFormatException : SqlCeException
    {
        public SqlCeInvalidDatabaseFormatException(string message)
            : base(message)
        {
        }
    }
}
