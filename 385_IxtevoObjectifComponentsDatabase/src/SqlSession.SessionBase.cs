namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
    using System;

    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// The rest of the session contract for a plain SQL Server session: commands run at once, so
    /// there is nothing to flush or clear, no entity is mapped and no database lock is taken.
    /// </summary>
    public partial class SqlSession
    {
        private enum TransactionEnd
        {
            None,
            Committed,
            RolledBack
        }

        private TransactionEnd _lastTransactionEnd;

        public override Guid GetSessionId()
        {
            return SessionId;
        }

        public override void CloseTransaction()
        {
            if (_sqlTransaction != null)
            {
                _sqlTransaction.Dispose();
                _sqlTransaction = null;
            }
        }

        public override void Flush()
        {
            // Every SqlCommand has run against the database already; nothing is pending.
        }

        public override void Clear()
        {
            // A SQL session keeps no entities in memory.
        }

        public override bool TransactionWasRolledBack
        {
            get { return _lastTransactionEnd == TransactionEnd.RolledBack; }
        }

        public override bool TransactionWasCommitted
        {
            get { return _lastTransactionEnd == TransactionEnd.Committed; }
        }

        public override void Save(object obj)
        {
            throw new NotSupportedException("A SqlSession maps no entities; use SQL commands on its connection.");
        }

        public override void Update(object obj)
        {
            throw new NotSupportedException("A SqlSession maps no entities; use SQL commands on its connection.");
        }

        public override void SaveOrUpdate(object obj)
        {
            throw new NotSupportedException("A SqlSession maps no entities; use SQL commands on its connection.");
        }

        public override void Delete(object obj)
        {
            throw new NotSupportedException("A SqlSession maps no entities; use SQL commands on its connection.");
        }

        public override T Get<T>(object id)
        {
            throw new NotSupportedException("A SqlSession maps no entities; use SQL commands on its connection.");
        }

        public override void Reconnect()
        {
            Open();
        }

        public override bool LocksDB
        {
            get { return false; }
        }

        protected override bool RequestDbLock()
        {
            // The database lock belongs to the entity sessions; a SQL session never holds it.
            return false;
        }

        protected override void ReleaseDbLock()
        {
        }

        protected override void DisposeManagedResources()
        {
            // Disposing through SessionBase (a using block) closes the connection as Dispose does.
            Dispose();
        }

        protected override void DisposeUnmanagedResources()
        {
        }
    }
}
