/*
 * Drives the state machine interpreter on unsaved entities built in memory. States and transitions
 * name their guards and actions by full type name, and StateHandler, ActionHandler and
 * ActionFactory look those types up. Every guard and action gets the same empty serialized
 * configuration. The RiaSession is created without running its constructor and is only passed
 * along. The deferred-action test must use one session both for queuing the action and for the
 * reflective completion call.
 */
namespace ProcessStateMachineInterpreterServer.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.StateMachines.Actions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// The interpreter with the guards and actions the process state machine (041) and requirement
    /// (104) components ship, found by the type names the states and transitions store.
    /// </summary>
    public class ProcessStateMachineInterpreterServerTests
    {
        /// <summary>
        /// A default ConfigurationType serialized to XML, used as the configuration of every guard
        /// and action in these tests.
        /// </summary>
        private static readonly string NoConfiguration = new ConfigurationType().SerializeToXml();

        // The interpreter only hands the session on along these paths; a constructed one would open
        // the database session.
        private static RiaSession Session() => (RiaSession)FormatterServices.GetUninitializedObject(typeof(RiaSession));

        [Fact]
        public void EventWhoseGuardRefusesLeavesTheElementInItsStateAndReportsTheGuardsMessage()
        {
            var organization = new Organization { Name = "Ixtevo" };
            var machine = new IStateMachine { Name = "Review process", Owner = organization };
            var draft = new IState { Name = "Draft", StateMachine = machine };
            var reviewed = new IState { Name = "Reviewed", StateMachine = machine };
            // Firing Submit from Draft would move the element to Reviewed if the guard allowed it.
            var submit = new ITransitionType { StateMachine = machine, SourceState = draft, TargetState = reviewed, EventType = new IEventType { Name = "Submit" } };
            submit.AddItemToGuards(new IStateMachineGuard { FullTypeName = typeof(ProjectUserGuard).FullName, XmlConfiguration = NoConfiguration });
            // Outside any project no project user can pass the project group guard.
            var element = new IElement { Name = "Login", Owner = organization, CurrentState = draft };

            // The event is addressed by an EntityId built from its type and id, and the guard's
            // refusal comes back as a plain Exception.
            var refusal = Assert.Throws<Exception>(() => StateHandler.ChangeState(Session(), element, new EntityId(typeof(IEventType), submit.EventType.Id.ToString(), 0)));

            // The message is the _MESSAGE_ marker followed by the guard's message key.
            Assert.Equal("_MESSAGE_|ProjectUserGuard_ErrorMessage", refusal.Message);
            // A refused transition must leave CurrentState on the same IState instance.
            Assert.Same(draft, element.CurrentState);
        }

        [Fact]
        public void EntryActionRunsAtOnceAndDispatchingStateActionWhenTheOperationCompletes()
        {
            // The extension server is on, and the action names no extension: running it fails.
            CurrentEndpoint.CurrentEndpointInformation = new EndpointInformation { IsExtensionServerEnabled = true };
            // Two separate states carry the same failing action, one as an entry action and one as
            // a state action, so each invoke type is exercised on its own.
            var entry = new IState { Name = "Draft", StateMachine = new IStateMachine() };
            entry.AddItemToActions(new IStateMachineAction { FullTypeName = typeof(RunExtensionAction).FullName, XmlConfiguration = NoConfiguration, InvokeType = InvokeType.EntryStateAction });
            var state = new IState { Name = "Draft", StateMachine = new IStateMachine() };
            state.AddItemToActions(new IStateMachineAction { FullTypeName = typeof(RunExtensionAction).FullName, XmlConfiguration = NoConfiguration, InvokeType = InvokeType.StateAction });
            var session = Session();

            // Entry actions run inside ExecuteActions, so the failure appears at once.
            var atOnce = Assert.Throws<InvalidOperationException>(() => ActionHandler.ExecuteActions(session, new IElement { CurrentState = entry }, null, InvokeType.EntryStateAction));
            Assert.StartsWith("The extension to be executed could not be found.", atOnce.Message);
            // The state action does not throw here; it waits on the session until the operation
            // completes.
            ActionHandler.ExecuteActions(session, new IElement { CurrentState = state }, null, InvokeType.StateAction);

            // what the server does when the request's operation has run
            var completed = Assert.Throws<TargetInvocationException>(() => typeof(RiaSession).GetMethod("InvokeBeforeOperationCompleted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(session, null));
            // The deferred failure carries the same message as the immediate one, which shows the
            // same action ran.
            Assert.Equal(atOnce.Message, Assert.IsType<InvalidOperationException>(completed.InnerException).Message);
        }

        /// <summary>
        /// The assign-user action must be missing for a machine whose states don't use it and
        /// present for one whose state does. CreateRevisionAction is offered in either case.
        /// </summary>
        [Fact]
        public void ActionNoLongerAcceptedIsOfferedOnlyWhereAStateStillUsesIt()
        {
            // Assigning the active user needs a requirement's state machine in a project.
            string assignUser = typeof(AssignActiveUserAsReqAssociatedUserAction).FullName;
            var organization = new Organization { Name = "Ixtevo" };
            var unused = new IStateMachine { Name = "Unused", Owner = organization };
            // The unused machine gets a state without actions, so none of its states references
            // the action.
            new IState { Name = "Draft", StateMachine = unused };
            var used = new IStateMachine { Name = "Used", Owner = organization };
            var draft = new IState { Name = "Draft", StateMachine = used };
            draft.AddItemToActions(new IStateMachineAction { FullTypeName = assignUser, XmlConfiguration = NoConfiguration, InvokeType = InvokeType.StateAction });
            var session = Session();

            // Lists the full type names of the actions offered for a machine.
            Func<IStateMachine, IEnumerable<string>> offered = machine => ActionFactory.QueryAvailableActions(session, machine).Items.Select(a => a.FullTypeName);

            Assert.DoesNotContain(assignUser, offered(unused));
            Assert.Contains(assignUser, offered(used));
            Assert.Contains(typeof(CreateRevisionAction).FullName, offered(unused));
        }
    }
}
