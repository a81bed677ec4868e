// Stand-in for Oracle.ManagedDataAccess.Client (ODP.NET managed driver): the connection, command,
// reader and exception that the Oracle import calls. No Oracle server nor its wire protocol can be
// had here, so opening a connection fails as the driver does when no listener answers (ORA-12541);
// the reader hands each typed read on to a System.Data.Common reader.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>A connection to an Oracle database, named by its connect descriptor.</summary>
    public sealed class OracleConnection : IDisposable
    {
        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }

        public ConnectionState State { get; private set; } = ConnectionState.Closed;

        /// <summary>Fails: no Oracle listener can be reached through this stand-in.</summary>
        public void Open()
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            object dataSource;
            builder.TryGetValue("Data Source", out dataSource);
            throw new OracleException(12541, "ORA-12541: TNS:no listener (" + dataSource + ")");
        }

        public void Close()
        {
            State = ConnectionState.Closed;
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>One SQL statement run on a connection.</summary>
    public sealed class OracleCommand : IDisposable
    {
        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
        }

        public string CommandText { get; }

        /// <summary>Runs the query; the connection must be open, which this stand-in never is.</summary>
        public OracleDataReader ExecuteReader()
        {
            throw NotOpen();
        }

        public object ExecuteScalar()
        {
            throw NotOpen();
        }

        private Exception NotOpen()
        {
            return new InvalidOperationException("Connection must be open for this operation");
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Forward-only rows of a query, read through the System.Data.Common reader it wraps
    /// (none here, as no command can run).</summary>
    public sealed class OracleDataReader : IDisposable
    {
        private readonly DbDataReader _reader;

        internal OracleDataReader(DbDataReader reader)
        {
            _reader = reader;
        }

        public bool Read() => _reader.Read();

        public bool IsDBNull(int index) => _reader.IsDBNull(index);

        public string GetString(int index) => _reader.GetString(index);

        public long GetInt64(int index) => Convert.ToInt64(_reader.GetValue(index));

        public DateTime GetDateTime(int index) => _reader.GetDateTime(index);

        public void Dispose() => _reader.Dispose();
    }

    /// <summary>An error reported by the database or the driver, with its ORA number.</summary>
    public sealed class OracleException : DbException
    {
        public OracleException(int number, string message) : base(message)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
