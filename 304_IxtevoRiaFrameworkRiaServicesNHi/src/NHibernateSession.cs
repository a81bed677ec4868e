/*
 * Adapts an NHibernate ISession to the framework's SessionBase. The constructor opens the session
 * with an EntityListenerInterceptor, one ITransaction field tracks the current transaction, and
 * Save, Update, Delete and Get forward to NHibernate. Begin, commit, rollback, flush and clear are
 * each bracketed by static before and after events shared by every instance. Their handlers run
 * one by one, with exceptions traced and swallowed. The class can also hold a database-wide lock:
 * RequestDbLock creates a global temporary table through a second session on the same connection,
 * and Commit, Rollback and managed disposal release it.
 */
namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;

    using log4net;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    using NHibernate;
    using NHibernate.Engine;

    /// <summary>
    /// Implementation of <see cref="SessionBase"/> for NHibernate.
    /// </summary>
    public class NHibernateSession : SessionBase
    {
        #region private fields

        /// <summary>
        /// Opened in the constructor and set to null by DisposeUnmanagedResources; members that
        /// dereference it must not run after disposal.
        /// </summary>
        private ISession _session = null;

        /// <summary>
        /// The current transaction; Rollback, CloseTransaction and disposal set it back to null but
        /// Commit keeps it, so TransactionWasCommitted stays true afterwards.
        /// </summary>
        private ITransaction _transaction = null;

        private RiaSession _riaSession = null;

        /// <summary>
        /// A second session on the same ADO connection as _session; RequestDbLock sets it, and it
        /// is cleared when the request fails or when ReleaseDbLock runs its cleanup.
        /// </summary>
        private ISession _dbLockSession = null;

        /// <summary>
        /// Used twice: once to create the lock table and again, freshly begun, to drop it.
        /// </summary>
        private ITransaction _dbLockTransaction = null;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(NHibernateSession));

        #endregion // private fields

        # region public events

        /// <summary>
        /// Every event delegate has the same shape; handlers get the raising session as sender and
        /// a new empty EventArgs.
        /// </summary>
        public delegate void NHibernateSessionCreatedEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void BeforeTransactionBeginEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void BeforeSessionFlushEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void BeforeSessionClearEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void BeforeTransactionCommitEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void BeforeTransactionRollbackEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void AfterTransactionBeginEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void AfterSessionFlushEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void AfterSessionClearEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void AfterTransactionCommitEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void AfterTransactionRollbackEventHandler(NHibernateSession sender, EventArgs e);

        public delegate void OnDisposeEventHandler(NHibernateSession sender, EventArgs e);

        /// <summary>
        /// The events are static, so one subscription receives notifications from every
        /// NHibernateSession in the process; the sender tells the sessions apart.
        /// </summary>
        public static event NHibernateSessionCreatedEventHandler RiaSessionCreatedEvent;

        public static event BeforeTransactionBeginEventHandler BeforeTransactionBeginEvent;

        public static event AfterTransactionBeginEventHandler AfterTransactionBeginEvent;

        public static event BeforeTransactionCommitEventHandler BeforeTransactionCommitEvent;

        public static event AfterTransactionCommitEventHandler AfterTransactionCommitEvent;

        public static event BeforeSessionFlushEventHandler BeforeSessionFlushEvent;

        public static event AfterSessionFlushEventHandler AfterSessionFlushEvent;

        public static event BeforeSessionClearEventHandler BeforeSessionClearEvent;

        public static event AfterSessionClearEventHandler AfterSessionClearEvent;

        public static event BeforeTransactionRollbackEventHandler BeforeTransactionRollbackEvent;

        public static event AfterTransactionRollbackEventHandler AfterTransactionRollbackEvent;

        public static event OnDisposeEventHandler OnDisposeEvent;

        public NHibernateSession(RiaSession riaSession, bool readOnly)
        {
            _riaSession = riaSession;

            // The shared SessionFactory is rebuilt through EntityService before the first session,
            // or after it was closed.
            if (NHibernateEntityService.SessionFactory == null || NHibernateEntityService.SessionFactory.IsClosed)
            {
                try
                {
                    EntityService.ReconnectToDataBase();
                }
                catch (DatabaseVersionConflictException)
                {
                    // Rethrown unchanged so callers can catch the version conflict by type; any
                    // other failure is wrapped with a generic message.
                    throw;
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to create NHibernateSession. Not connected to database.", ex);
                }
            }

            // The interceptor is passed to OpenSession and only afterwards given the session,
            // since the session does not exist before that call.
            var listenerInterceptor = new EntityListenerInterceptor();
            this._session = NHibernateEntityService.SessionFactory.OpenSession(listenerInterceptor);
            // Read-only sessions never flush on their own (FlushMode.Never), so changes reach the
            // database only through an explicit Flush; others flush at transaction commit.
            this._session.FlushMode = readOnly ? FlushMode.Never : FlushMode.Commit;
            listenerInterceptor.SetSession(this._session);

            Trace.TraceInformation("Open NHibernate Session.");

            // Raised last, so handlers see a fully configured session; a handler exception is
            // traced and does not abort construction.
            RaiseNHibernateSessionCreatedEvent();
        }

        #endregion // public events

        #region public properties

        public ISession NHibernateISession
        {
            get
            {
                return this._session;
            }
        }

        #endregion // public properties

        /// <summary>
        /// Returns the same id that ISessionExtensions uses to look up the RiaSession for an
        /// NHibernate session, or Guid.Empty after disposal or without an implementor.
        /// </summary>
        public override Guid GetSessionId()
        {
            if (this._session == null)
            {
                return Guid.Empty;
            }

            ISessionImplementor impl = this._session.GetSessionImplementation();
            if (impl == null)
            {
                return Guid.Empty;
            }
            return impl.SessionId;
        }

        public override void BeginTransaction(IsolationLevel isolationLevel)
        {
            // The before-event fires even if beginning the transaction then fails.
            this.RaiseBeforeTransactionBeginEvent();

            try
            {
                this._transaction = this._session.BeginTransaction(isolationLevel);
            }
            catch (Exception)
            {
                // On a first failure, a closed connection is reopened and the begin is retried
                // once; a second failure propagates and the after-event is not raised.
                if (this._session.Connection.State == ConnectionState.Closed)
                {
                    this._session.Connection.Open();
                }

                this._transaction = this._session.BeginTransaction(isolationLevel);
            }

            this.RaiseAfterTransactionBeginEvent();
        }

        public override void Commit()
        {
            if (this._transaction != null)
            {
                this.RaiseBeforeTransactionCommitEvent();
                // If the commit throws, the lock is not released and the after-event is skipped;
                // Rollback or disposal can still release the lock later.
                this._transaction.Commit();
                this.ReleaseDbLock();
                this.RaiseAfterTransactionCommitEvent();
            }
        }

        public override void Flush()
        {
            this.RaiseBeforeSessionFlushEvent();
            // The events wrap only explicit flushes; the flush NHibernate performs during
            // transaction commit does not raise them.
            this._session.Flush();
            this.RaiseAfterSessionFlushEvent();
        }

        public override void Clear()
        {
            this.RaiseBeforeSessionClearEvent();
            this._session.Clear();

            // session.Clear() does not call Interceptor.OnClear()
            try
            {
                EntityListenerInterceptor interceptor = (EntityListenerInterceptor)this._session.GetSessionImplementation().Interceptor;
                if (interceptor != null)
                {
                    // Any exception here, including a failed cast when a different interceptor is
                    // installed, is swallowed and the after-event still fires.
                    interceptor.OnSessionClear();
                }
            }
            catch (Exception)
            {
                // this should not happen because of the "casting".
            }

            this.RaiseAfterSessionClearEvent();
        }

        public override void Rollback()
        {
            // Without a transaction nothing happens, not even the events.
            if (this._transaction != null)
            {
                this.RaiseBeforeTransactionRollbackEvent();
                try
                {
                    // Errors from rollback and dispose are swallowed and the field is cleared in
                    // every case, so the lock release and after-event below always run.
                    this._transaction.Rollback();
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        this._transaction.Dispose();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        this._transaction = null;
                    }
                }

                this.ReleaseDbLock();
                this.RaiseAfterTransactionRollbackEvent();
            }
        }

        public override void CloseTransaction()
        {
            if (this._transaction != null)
            {
                // A transaction that is still pending is committed, not rolled back, so closing
                // keeps its changes; this direct Commit raises no commit events and does not
                // release the DB lock.
                if (!this._transaction.WasCommitted && !this._transaction.WasRolledBack)
                {
                    this._transaction.Commit();
                }

                try
                {
                    this._transaction.Dispose();
                }
                catch (Exception e)
                {
                    // Dispose failures are only logged, so the field is still cleared.
                    _logger.Fatal(e.Message, e);
                }

                this._transaction = null;
            }
        }

        public override Guid SessionId
        {
            get
            {
                // Gives the same value as GetSessionId; Guid.Empty once the session is disposed.
                if (this._session == null)
                {
                    return Guid.Empty;
                }

                return this._session.GetSessionImplementation().SessionId;
            }
        }

        #region Transaction

        public override bool IsTransactionActive
        {
            // All three report false when no transaction exists, for example after Rollback has
            // nulled it.
            get { return this._transaction != null && this._transaction.IsActive; }
        }

        public override bool TransactionWasRolledBack
        {
            get { return this._transaction != null && this._transaction.WasRolledBack; }
        }

        public override bool TransactionWasCommitted
        {
            get { return this._transaction != null && this._transaction.WasCommitted; }
        }

        #endregion // Transaction

        public override void Save(object obj)
        {
            // These forward to NHibernate; for a read-only session the resulting changes are
            // written only on an explicit Flush.
            this._session.Save(obj);
        }

        public override void Update(object obj)
        {
            this._session.Update(obj);
        }

        public override void SaveOrUpdate(object obj)
        {
            this._session.SaveOrUpdate(obj);
        }

        public override void Delete(object obj)
        {
            this._session.Delete(obj);
        }

        public override T Get<T>(object id)
        {
            return this._session.Get<T>(id);
        }

        public override void Reconnect()
        {
            // Reconnect is attempted only for a disconnected session.
            if (!this._session.IsConnected)
            {
                this._session.Reconnect();
            }
        }

        protected override void DisposeManagedResources()
        {
            // Managed disposal only releases the lock; the session and transaction are closed in
            // DisposeUnmanagedResources.
            this.ReleaseDbLock();
        }

        protected override void DisposeUnmanagedResources()
        {
            // Transaction and session are disposed in separate try blocks, so a failure in the
            // first still lets the second run, and both fields end up null.
            try
            {
                if (this._transaction != null)
                {
                    this._transaction.Dispose();
                }
            }
            catch (Exception e)
            {
                _logger.Fatal(e.Message, e);
            }
            finally
            {
                this._transaction = null;
            }

            try
            {
                if (this._session != null)
                {
                    this._session.Dispose();
                }
            }
            catch (Exception e)
            {
                _logger.Fatal(e.Message, e);
            }
            finally
            {
                this._session = null;
            }
        }

        #region Locking DB

        public override bool LocksDB
        {
            get
            {
                // True from a lock request until the request fails or ReleaseDbLock has cleaned
                // up.
                return this._dbLockSession != null;
            }
        }

        /// <summary>
        /// Takes an exclusive database lock by creating a global temporary table named after the
        /// database, using a second session that shares the connection of _session. It refuses when
        /// sys.sysprocesses shows this database used from more than one distinct net_address; for
        /// example, a count of 1 proceeds and 2 leads to the exception below. On any failure the
        /// method logs, disposes the lock session and transaction, and returns false. True means
        /// the table was created and committed.
        /// </summary>
        protected override bool RequestDbLock()
        {
            _logger.Info("Requesting DB-Lock.");

            try
            {
                this._dbLockSession = NHibernateEntityService.SessionFactory.OpenSession(this._session.Connection);
                this._dbLockTransaction = this._dbLockSession.BeginTransaction();

                // DB-Lock may not be set if there are other processes connected to DB. 
                string sql1 = "Select Count(Distinct(net_address)) from sys.sysprocesses where dbid > 0 and DB_NAME(dbid) = :databaseName and hostprocess > 0;";
                object objConnectionCount = this._dbLockSession.CreateSQLQuery(sql1).SetString("databaseName", this._session.Connection.Database).UniqueResult();
                int connectionCount = 0;
                // A result that is null or not an integer counts as 0 and lets the lock proceed.
                if (objConnectionCount != null && Int32.TryParse(objConnectionCount.ToString(), out connectionCount) && connectionCount > 1)
                {
                    // try to lookup processes that have open connections to DB.
                    List<string> procesNames = new List<string>();
                    try
                    {
                        string sql2 = "Select Distinct(hostprocess) from sys.sysprocesses where dbid > 0 and DB_NAME(dbid) = :databaseName and hostprocess > 0;";
                        // The query is evaluated lazily in the loop; a hostprocess value that is
                        // not an integer stops the lookup, keeping the names gathered so far.
                        IEnumerable<int> connectedProcessIds =
                            this._dbLockSession.CreateSQLQuery(sql2).SetString("databaseName", this._session.Connection.Database).List<string>().Select(s => int.Parse(s.Trim()));
                        int myProcessId = Process.GetCurrentProcess().Id;
                        foreach (int connectedProcessId in connectedProcessIds)
                        {
                            // The current process is skipped; ids are looked up on this machine
                            // only, so processes that are not found here are left out.
                            if (connectedProcessId != myProcessId)
                            {
                                Process otherProcess = null;
                                try
                                {
                                    otherProcess = Process.GetProcessById(connectedProcessId);
                                    if (otherProcess != null)
                                    {
                                        string processName = otherProcess.ProcessName;
                                        try
                                        {
                                            // MainModule can throw for processes this one may not
                                            // inspect; the bare process name is then kept.
                                            if (otherProcess.MainModule != null)
                                            {
                                                processName += String.Format("[{0}]", otherProcess.MainModule.FileName);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        procesNames.Add(processName);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Thrown inside the outer try, so the catch below logs it and the method
                    // returns false; the list of processes reaches only the log.
                    throw new Exception("Unable to lock DB. Other processes detected that have open connections to Database. Following processes were identified: " + String.Join(", ", procesNames));
                }

                // Dots become underscores and ']' is doubled for bracket quoting; for example,
                // database Sales.Db gives [##mT_Productline_Sales_Db_DbLockTable]. If the table
                // already exists, creation fails and the request returns false.
                this._dbLockSession.CreateSQLQuery(String.Format("CREATE TABLE [##mT_Productline_{0}_DbLockTable] (DbLockId INT PRIMARY KEY);", this._session.Connection.Database.Replace('.', '_').Replace("]", "]]"))).ExecuteUpdate();
                // The table outlives this commit; it stays in tempdb until ReleaseDbLock drops it
                // or its connection closes.
                this._dbLockTransaction.Commit();

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to set DB-Lock.", ex);

                try
                {
                    if (this._dbLockTransaction != null)
                    {
                        this._dbLockTransaction.Dispose();
                    }

                    if (this._dbLockSession != null)
                    {
                        this._dbLockSession.Close();
                        this._dbLockSession.Dispose();
                    }
                }
                catch (Exception e)
                {
                    _logger.Fatal(e.Message, e);
                }

                this._dbLockTransaction = null;
                this._dbLockSession = null;
            }

            return false;
        }

        protected override void ReleaseDbLock()
        {
            // Runs only while the lock session and its connection are open; otherwise the fields
            // are left as they are.
            if (this._dbLockSession != null && this._dbLockSession.IsOpen && this._dbLockSession.Connection.State == ConnectionState.Open)
            {
                try
                {
                    this._dbLockTransaction = this._dbLockSession.BeginTransaction();

                    // Rebuilds the name used in RequestDbLock. The unquoted form is bound as a
                    // parameter with a tempdb.. prefix, because global temporary tables live in
                    // tempdb, and ']' is doubled only inside the brackets.
                    string lockTableName = String.Format("##mT_Productline_{0}_DbLockTable", this._session.Connection.Database.Replace('.', '_'));
                    this._dbLockSession.CreateSQLQuery(String.Format("IF OBJECT_ID(:lockTableName) is not null Drop Table [{0}];", lockTableName.Replace("]", "]]"))).SetString("lockTableName", "tempdb.." + lockTableName).ExecuteUpdate();
                    this._dbLockTransaction.Commit();
                    _logger.Info("DB-Lock released.");
                }
                catch (Exception ex)
                {
                    _logger.Warn("Failed to release DB-Lock. Lock will be removed automatically when underlaying connection from Pool is closed.", ex);
                }
                finally
                {
                    try
                    {
                        // Cleanup runs whether or not the drop succeeded, so LocksDB reports false
                        // afterwards.
                        this._dbLockTransaction.Dispose();
                    }
                    catch (Exception ex)
                    {
                        _logger.Fatal(ex.Message, ex);
                    }

                    this._dbLockTransaction = null;

                    try
                    {
                        this._dbLockSession.Close();
                        this._dbLockSession.Dispose();
                    }
                    catch (Exception ex)
                    {
                        _logger.Fatal(ex.Message, ex);
                    }

                    this._dbLockSession = null;
                }
            }
        }

        #endregion


        #region Events

        private void RaiseNHibernateSessionCreatedEvent()
        {
            // Copying the static event to a local keeps the null check and the call on the same
            // delegate, even if handlers are added or removed meanwhile.
            NHibernateSessionCreatedEventHandler handler = RiaSessionCreatedEvent;
            if (handler != null)
            {
                // Handlers run one at a time, so a throwing handler only produces a trace message
                // and the rest still run; all Raise methods below follow this pattern.
                foreach (NHibernateSessionCreatedEventHandler h in handler.GetInvocationList().Cast<NHibernateSessionCreatedEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raised by BeginTransaction before its first attempt.
        /// </summary>
        private void RaiseBeforeTransactionBeginEvent()
        {
            BeforeTransactionBeginEventHandler handler = BeforeTransactionBeginEvent;
            if (handler != null)
            {
                foreach (BeforeTransactionBeginEventHandler h in handler.GetInvocationList().Cast<BeforeTransactionBeginEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raised only once a transaction was obtained, on the first or the retry attempt.
        /// </summary>
        private void RaiseAfterTransactionBeginEvent()
        {
            AfterTransactionBeginEventHandler handler = AfterTransactionBeginEvent;
            if (handler != null)
            {
                foreach (AfterTransactionBeginEventHandler h in handler.GetInvocationList().Cast<AfterTransactionBeginEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raised by Commit while a transaction is set; the implicit commit in CloseTransaction
        /// does not raise it.
        /// </summary>
        private void RaiseBeforeTransactionCommitEvent()
        {
            BeforeTransactionCommitEventHandler handler = BeforeTransactionCommitEvent;
            if (handler != null)
            {
                foreach (BeforeTransactionCommitEventHandler h in handler.GetInvocationList().Cast<BeforeTransactionCommitEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raised after ReleaseDbLock has run.
        /// </summary>
        private void RaiseAfterTransactionCommitEvent()
        {
            AfterTransactionCommitEventHandler handler = AfterTransactionCommitEvent;
            if (handler != null)
            {
                foreach (AfterTransactionCommitEventHandler h in handler.GetInvocationList().Cast<AfterTransactionCommitEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raised by Flush whether or not a transaction is open.
        /// </summary>
        private void RaiseBeforeSessionFlushEvent()
        {
            BeforeSessionFlushEventHandler handler = BeforeSessionFlushEvent;
            if (handler != null)
            {
                foreach (BeforeSessionFlushEventHandler h in handler.GetInvocationList().Cast<BeforeSessionFlushEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        private void RaiseAfterSessionFlushEvent()
        {
            AfterSessionFlushEventHandler handler = AfterSessionFlushEvent;
            if (handler != null)
            {
                foreach (AfterSessionFlushEventHandler h in handler.GetInvocationList().Cast<AfterSessionFlushEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        private void RaiseBeforeSessionClearEvent()
        {
            BeforeSessionClearEventHandler handler = BeforeSessionClearEvent;
            if (handler != null)
            {
                foreach (BeforeSessionClearEventHandler h in handler.GetInvocationList().Cast<BeforeSessionClearEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raised after the interceptor's OnSessionClear, or after that call failed silently.
        /// </summary>
        private void RaiseAfterSessionClearEvent()
        {
            AfterSessionClearEventHandler handler = AfterSessionClearEvent;
            if (handler != null)
            {
                foreach (AfterSessionClearEventHandler h in handler.GetInvocationList().Cast<AfterSessionClearEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raised only when Rollback finds a transaction.
        /// </summary>
        private void RaiseBeforeTransactionRollbackEvent()
        {
            BeforeTransactionRollbackEventHandler handler = BeforeTransactionRollbackEvent;
            if (handler != null)
            {
                foreach (BeforeTransactionRollbackEventHandler h in handler.GetInvocationList().Cast<BeforeTransactionRollbackEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raised even when rollback or dispose threw, since those errors are swallowed.
        /// </summary>
        private void RaiseAfterTransactionRollbackEvent()
        {
            AfterTransactionRollbackEventHandler handler = AfterTransactionRollbackEvent;
            if (handler != null)
            {
                foreach (AfterTransactionRollbackEventHandler h in handler.GetInvocationList().Cast<AfterTransactionRollbackEventHandler>())
                {
                    try
                    {
                        h.Invoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

        #endregion // Events
    }
}
