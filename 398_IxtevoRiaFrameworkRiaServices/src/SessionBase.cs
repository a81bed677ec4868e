namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Data;

    /// <summary>
    /// The persistence layer's session under a <see cref="RiaSession"/> (its
    /// <see cref="RiaSession.PlatformSpecificSession"/>): the unit of work, the transaction and the
    /// database lock. An implementation has a public constructor (RiaSession, bool readOnly) and
    /// is found by <see cref="RiaSession"/> among the application's assemblies.
    /// </summary>
    public abstract class SessionBase : IDisposable
    {
        private bool _disposed;

        public abstract Guid GetSessionId();

        public abstract Guid SessionId { get; }

        public abstract void BeginTransaction(IsolationLevel isolationLevel);

        public abstract void Commit();

        public abstract void Rollback();

        public abstract void CloseTransaction();

        public abstract void Flush();

        public abstract void Clear();

        public abstract bool IsTransactionActive { get; }

        public abstract bool TransactionWasRolledBack { get; }

        public abstract bool TransactionWasCommitted { get; }

        public abstract void Save(object obj);

        public abstract void Update(object obj);

        public abstract void SaveOrUpdate(object obj);

        public abstract void Delete(object obj);

        public abstract T Get<T>(object id);

        public abstract void Reconnect();

        /// <summary>
        /// True while this session holds the database lock.
        /// </summary>
        public abstract bool LocksDB { get; }

        protected abstract bool RequestDbLock();

        protected abstract void ReleaseDbLock();

        /// <summary>
        /// Takes the database lock for a locking conversation; false when it is refused. The lock
        /// is released when the session is disposed.
        /// </summary>
        internal bool LockDb()
        {
            return this.LocksDB || this.RequestDbLock();
        }

        protected abstract void DisposeManagedResources();

        protected abstract void DisposeUnmanagedResources();

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed resources (the lock) go first, then the session itself; a second call does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
            this._disposed = true;
            if (disposing)
            {
                this.DisposeManagedResources();
            }
            this.DisposeUnmanagedResources();
        }

        ~SessionBase()
        {
            this.Dispose(false);
        }
    }
}
