/*
 * Wraps one open SQL Server connection and at most one current transaction, and lets other code
 * react to the transaction lifecycle through static events shared by all instances. Construction
 * opens the connection. A named BeginTransaction starts a transaction and raises
 * AfterTransactionBeginEvent. Commit raises BeforeTransactionCommitEvent while the transaction is
 * still open, and Dispose raises OnDisposeEvent before it releases the transaction and the
 * connection. Each raiser calls subscribers one at a time and only traces their exceptions, so a
 * failing subscriber never stops the operation that raised the event. A string-keyed dictionary
 * lets subscribers attach their own state to the session.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework;
    using Ixtevo.RiaFramework.RiaServices;

    using log4net;

    public partial class SqlSession : SessionBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SqlSession));

        private System.Data.SqlClient.SqlConnection _sqlConnection;
        private System.Data.SqlClient.SqlTransaction _sqlTransaction;

        public delegate void AfterTransactionBeginEventHandler(SqlSession sender, EventArgs e);
        /// <summary>
        /// These events are static, so one subscription applies to every session in the process;
        /// the handler finds the session through sender.
        /// </summary>
        public static event AfterTransactionBeginEventHandler AfterTransactionBeginEvent;

        public delegate void BeforeTransactionCommitEventHandler(SqlSession sender, EventArgs e);
        public static event BeforeTransactionCommitEventHandler BeforeTransactionCommitEvent;

        public delegate void OnDisposeEventHandler(SqlSession sender, EventArgs e);
        public static event OnDisposeEventHandler OnDisposeEvent;

        public System.Data.SqlClient.SqlConnection SqlConnection
        {
            get { return _sqlConnection; }
        }

        public System.Data.SqlClient.SqlTransaction SqlTransaction
        {
            get { return _sqlTransaction; }
        }

        public SqlSession(string connectionString)
        {
            _logger.Info("new SqlSession(string connectionString)");

            _sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString);
            // The connection is opened during construction, so a connection failure makes the
            // constructor throw.
            Open();
        }

        public SqlSession(System.Data.SqlClient.SqlConnection sqlConnection)
        {
            _logger.Info("new SqlSession(SqlConnection sqlConnection)");

            _sqlConnection = sqlConnection;
            Open();
        }

        public void Open()
        {
            if (_sqlConnection == null)
            {
                throw new System.Exception("no connection instance found.");
            }

            // A connection that is already open is used as it is.
            if (_sqlConnection.State != System.Data.ConnectionState.Open)
            {
                _sqlConnection.Open();
            }
        }
        
        public void BeginTransaction(string transactionName)
        {
            // Named transactions default to RepeatableRead isolation.
            BeginTransaction(System.Data.IsolationLevel.RepeatableRead, transactionName);
        }

        public void BeginTransaction(System.Data.IsolationLevel isolationLevel, string transactionName)
        {
            _logger.InfoFormat("SqlSession.BeginTransaction(IsolationLevel = {0}, Name = {1})", isolationLevel, transactionName);

            if (_sqlConnection == null)
            {
                throw new System.Exception("no connection instance found.");
            }

            _sqlTransaction = _sqlConnection.BeginTransaction(isolationLevel, transactionName);
            // The event is raised only after the transaction exists, so handlers can run commands
            // on SqlTransaction.
            RaiseAfterTransactionBeginEvent();
        }

        public override void Commit()
        {
            _logger.Info("SqlSession.Commit()");

            if (_sqlTransaction == null)
            {
                throw new System.Exception("no transaction instance found.");
            }

            // Handlers run before Commit, so their commands join this transaction. Their
            // exceptions are only traced, so the commit still goes ahead.
            RaiseBeforeTransactionCommitEvent();
            
            _sqlTransaction.Commit();
            _lastTransactionEnd = TransactionEnd.Committed;
            // Clearing the field makes IsTransactionActive false. Dispose handlers rely on this to
            // tell a finished transaction from one left open.
            _sqlTransaction = null;
        }

        public override void Rollback()
        {
            _logger.Info("SqlSession.Rollback()");

            if (_sqlTransaction == null)
            {
                throw new System.Exception("no transaction instance found.");
            }

            // Unlike Commit, no event is raised on rollback.
            _sqlTransaction.Rollback();
            _lastTransactionEnd = TransactionEnd.RolledBack;
            _sqlTransaction = null;
        }
        
        public override Guid SessionId
        {
            get
            {
                if (_sqlConnection == null)
                {
                    return Guid.Empty;
                }

                // Once Dispose has cleared the connection, this returns Guid.Empty instead.
                return _sqlConnection.ClientConnectionId;
            }
        }

        public override bool IsTransactionActive
        {
            get
            {
                return _sqlTransaction != null;
            }
        }

        public override void BeginTransaction(System.Data.IsolationLevel isolationLevel)
        {
            _logger.InfoFormat("SqlSession.BeginTransaction(IsolationLevel = {0})", isolationLevel);

            // Unlike the named overload, this does not raise AfterTransactionBeginEvent and does
            // not check for a missing connection.
            _sqlTransaction = _sqlConnection.BeginTransaction(isolationLevel);
        }

        public System.Data.ConnectionState State
        {
            get { return _sqlConnection.State; }
        }

        public string Database
        {
            get { return _sqlConnection.Database; }
        }

        public string DataSource
        {
            get { return _sqlConnection.DataSource; }
        }

        /// <summary>
        /// Commit, Rollback and Dispose never clear this, so entries outlive the transaction that
        /// set them.
        /// </summary>
        private readonly Dictionary<string, object> _extendedSessionData = new Dictionary<string, object>();

        public TDataType GetExtendedSessionData<TDataType>(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // A missing key throws KeyNotFoundException, and a stored value of another type throws
            // InvalidCastException.
            return (TDataType)_extendedSessionData[key];
        }

        public bool TryGetExtendedSessionData<TDataType>(string key, out TDataType data)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            object obj;
            if (_extendedSessionData.TryGetValue(key, out obj))
            {
                data = (TDataType)obj;
                return true;
            }

            data = default(TDataType);
            return false;
        }

        public void SetExtendedSessionData(string key, object data)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // Replaces any existing value under the same key; a null value is stored as is.
            _extendedSessionData[key] = data;
        }

        public void RemoveExtendedSessionData(string key)
        {
            // Unlike the other accessors, which throw on a null key, this ignores null and unknown
            // keys.
            if (key == null)
            {
                return;
            }

            if (_extendedSessionData.ContainsKey(key))
            {
                _extendedSessionData.Remove(key);
            }
        }

        private void RaiseAfterTransactionBeginEvent()
        {
            // Copying the event to a local keeps an unsubscribe on another thread from nulling it
            // between the check and the loop.
            var eventDelegate = AfterTransactionBeginEvent;
            if (eventDelegate == null)
            {
                return;
            }

            // Each subscriber is invoked on its own, so one that throws does not skip the rest;
            // only the exception message is traced.
            foreach (AfterTransactionBeginEventHandler handler in eventDelegate.GetInvocationList().Cast<AfterTransactionBeginEventHandler>())
            {
                try
                {
                    handler(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.Message);
                }
            }
        }
        
        private void RaiseBeforeTransactionCommitEvent()
        {
            var eventDelegate = BeforeTransactionCommitEvent;
            if (eventDelegate == null)
            {
                return;
            }

            foreach (BeforeTransactionCommitEventHandler handler in eventDelegate.GetInvocationList().Cast<BeforeTransactionCommitEventHandler>())
            {
                try
                {
                    handler(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.Message);
                }
            }
        }
        
        private void RaiseOnDisposeEvent()
        {
            var eventDelegate = OnDisposeEvent;
            if (eventDelegate == null)
            {
                return;
            }

            foreach (OnDisposeEventHandler handler in eventDelegate.GetInvocationList().Cast<OnDisposeEventHandler>())
            {
                try
                {
                    handler(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.Message);
                }
            }
        }

        public void Dispose()
        {
            _logger.Info("SqlSession.Dispose()");

            // Raised first, while the transaction and connection are still set, so handlers can
            // still run SQL and can see IsTransactionActive.
            RaiseOnDisposeEvent();

            if (_sqlTransaction != null)
            {
                _sqlTransaction.Dispose();
                _sqlTransaction = null;
            }

            // A connection that is not Open is neither closed nor disposed, and the session keeps
            // its reference.
            if (_sqlConnection != null && _sqlConnection.State == System.Data.ConnectionState.Open)
            {
                _sqlConnection.Close();
                _sqlConnection.Dispose();
                _sqlConnection = null;
            }
        }
    }
}
