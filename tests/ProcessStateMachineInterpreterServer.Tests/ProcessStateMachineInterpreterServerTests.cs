namespace ProcessStateMachineInterpreterServer.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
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

    /// <summary>A guard plug-in that never lets a transition pass.</summary>
    public class RefusingGuard : IGuard
    {
        public string Name => "Refusing";
        public string ErrorMessage => "Review is not finished.";
        public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes) => true;
        public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes) => null;
        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration) => false;
    }

    /// <summary>An action plug-in that records how it was run and asks to run when the operation completes.</summary>
    public class RecordingAction : BaseAction
    {
        public static readonly List<InvokeType> Executed = new List<InvokeType>();
        public override bool DispatchToOnBeforeOperationCompletedEventIfEntryOrStateAction => true;
        public override bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes) => true;
        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine) => new ProcessConfigurationTypeData { FullTypeName = GetType().FullName };
        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType) => Executed.Add(invokeType);
    }

    /// <summary>An action plug-in that no state machine accepts any more.</summary>
    public class RejectedAction : BaseAction
    {
        public override bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes) => false;
        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine) => new ProcessConfigurationTypeData { FullTypeName = GetType().FullName };
        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType) { }
    }

    public class ProcessStateMachineInterpreterServerTests
    {
        private static readonly string NoConfiguration = new ConfigurationType().SerializeToXml();

        [Fact]
        public void EventWhoseGuardRefusesLeavesTheElementInItsStateAndReportsTheGuardsMessage()
        {
            var machine = new IStateMachine { Name = "Review process" };
            var draft = new IState { Name = "Draft", StateMachine = machine };
            var reviewed = new IState { Name = "Reviewed", StateMachine = machine };
            var submit = new ITransitionType { StateMachine = machine, SourceState = draft, TargetState = reviewed, EventType = new IEventType { Name = "Submit" } };
            submit.AddItemToGuards(new IStateMachineGuard { FullTypeName = typeof(RefusingGuard).FullName, XmlConfiguration = NoConfiguration });
            var element = new IElement { Name = "Login", CurrentState = draft };

            var refusal = Assert.Throws<Exception>(() => StateHandler.ChangeState(new RiaSession(new SessionInfo()), element, new EntityId(typeof(IEventType), submit.EventType.Id.ToString(), 0)));

            Assert.Equal("Review is not finished.", refusal.Message);
            Assert.Same(draft, element.CurrentState);
        }

        [Fact]
        public void EntryActionRunsAtOnceAndDispatchingStateActionWhenTheOperationCompletes()
        {
            var draft = new IState { Name = "Draft", StateMachine = new IStateMachine() };
            draft.AddItemToActions(new IStateMachineAction { FullTypeName = typeof(RecordingAction).FullName, XmlConfiguration = NoConfiguration, InvokeType = InvokeType.EntryStateAction });
            draft.AddItemToActions(new IStateMachineAction { FullTypeName = typeof(RecordingAction).FullName, XmlConfiguration = NoConfiguration, InvokeType = InvokeType.StateAction });
            var element = new IElement { Name = "Login", CurrentState = draft };
            var session = new RiaSession(new SessionInfo());
            RecordingAction.Executed.Clear();

            ActionHandler.ExecuteActions(session, element, null, InvokeType.EntryStateAction);
            ActionHandler.ExecuteActions(session, element, null, InvokeType.StateAction);
            Assert.Equal(new List<InvokeType> { InvokeType.EntryStateAction }, RecordingAction.Executed);

            // what the server does when the request's operation has run
            typeof(RiaSession).GetMethod("InvokeBeforeOperationCompleted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(session, null);
            Assert.Equal(new List<InvokeType> { InvokeType.EntryStateAction, InvokeType.StateAction }, RecordingAction.Executed);
        }

        [Fact]
        public void ActionNoLongerAcceptedIsOfferedOnlyWhereAStateStillUsesIt()
        {
            var unused = new IStateMachine { Name = "Unused" };
            new IState { Name = "Draft", StateMachine = unused };
            var used = new IStateMachine { Name = "Used" };
            var draft = new IState { Name = "Draft", StateMachine = used };
            draft.AddItemToActions(new IStateMachineAction { FullTypeName = typeof(RejectedAction).FullName, XmlConfiguration = NoConfiguration, InvokeType = InvokeType.StateAction });
            var session = new RiaSession(new SessionInfo());

            Func<IStateMachine, IEnumerable<string>> offered = machine => ActionFactory.QueryAvailableActions(session, machine).Items.Select(a => a.FullTypeName).OrderBy(n => n);

            Assert.Equal(new[] { typeof(RecordingAction).FullName }, offered(unused));
            Assert.Equal(new[] { typeof(RecordingAction).FullName, typeof(RejectedAction).FullName }.OrderBy(n => n), offered(used));
        }
    }
}
