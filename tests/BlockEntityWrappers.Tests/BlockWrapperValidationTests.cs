namespace BlockEntityWrappers.Tests
{
    using System;
    using System.Data;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>Stands for the persistence session (the real one needs a database); nothing here is stored.</summary>
    public class NoPersistenceSession : SessionBase
    {
        private readonly Guid _id = Guid.NewGuid();

        public NoPersistenceSession(RiaSession riaSession, bool readOnly) { }

        public override Guid GetSessionId() => _id;
        public override Guid SessionId => _id;
        public override void BeginTransaction(IsolationLevel isolationLevel) { }
        public override void Commit() { }
        public override void Rollback() { }
        public override void CloseTransaction() { }
        public override void Flush() { }
        public override void Clear() { }
        public override bool IsTransactionActive => false;
        public override bool TransactionWasRolledBack => false;
        public override bool TransactionWasCommitted => false;
        public override void Save(object obj) { }
        public override void Update(object obj) { }
        public override void SaveOrUpdate(object obj) { }
        public override void Delete(object obj) { }
        public override T Get<T>(object id) => default(T);
        public override void Reconnect() { }
        public override bool LocksDB => false;
        protected override bool RequestDbLock() => false;
        protected override void ReleaseDbLock() { }
        protected override void DisposeManagedResources() { }
        protected override void DisposeUnmanagedResources() { }
    }

    public class BlockWrapperValidationTests
    {
        [Fact]
        public void ANewGeneralisationWithoutTwoEndsOfOneKindIsRefused()
        {
            new GeneralisationRelationshipValidationExtension().SetExtensionDelegates();

            var generalisation = new GeneralisationRelationship(new RiaSession(new SessionInfo()));

            Assert.Equal("_MESSAGE_|GeneralisationRelationshipValidationExtension_Exceptions_GeneralisationNA", generalisation.Validate());
        }
    }
}
