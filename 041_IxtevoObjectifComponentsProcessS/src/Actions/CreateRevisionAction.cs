/*
 * Makes a revision of the context element when the state machine runs this action. GetAction
 * describes it as a configuration entry that may be added only once per target. Entry and state
 * invocations create the revision at once, with a separate path for element groups. Every other
 * invoke type queues the element on the session and hooks a static handler onto the session's
 * before-commit event. That handler flushes the session, creates every queued revision and then
 * unhooks itself.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class CreateRevisionAction : BaseAction
    {
        public override string Name
        {
            get
            {
                return "CreateRevisionAction";
            }
        }

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            return true;
        }

        public override bool DispatchToOnBeforeOperationCompletedEventIfEntryOrStateAction
        {
            get
            {
                return true;
            }
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            ProcessConfigurationTypeData processData = new ProcessConfigurationTypeData()
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = false
            };

            return processData;
        }

        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition,
            IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            CreateRevision(session, contextElement, invokeType);
        }

        public void CreateRevision(RiaSession session, IElement contextElement, InvokeType invokeType)
        {
            // Only entry-state and state actions create the revision at once; every other invoke
            // type defers the work to the commit of the session's transaction.
            bool isCreatingRevisionImmediately = invokeType == InvokeType.EntryStateAction || invokeType == InvokeType.StateAction;

            if (isCreatingRevisionImmediately)
            {
                // create revision now instead of registering hook in before transaction
                if (contextElement is ElementGroup)
                {
                    // Element groups go through a group-specific revision call instead of the
                    // plain one.
                    RevisionService.CreateElementGroupRevision(session, contextElement as ElementGroup, true);
                }
                else
                {
                    RevisionService.CreateRevision(session, contextElement, true);
                }
            }
            else
            {
                // create revision before transaction
                session.AppendEntityToCreateRevision(contextElement.Id, contextElement, false);
                // Removing before adding keeps the handler registered at most once per session,
                // even when several elements are queued in the same transaction. Because the
                // handler is static, its delegates compare equal no matter which action instance
                // added them.
                session.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommitEvent;
                session.BeforeTransactionCommitEvent += RiaSession_BeforeTransactionCommitEvent;
            }
        }

        private static void RiaSession_BeforeTransactionCommitEvent(RiaSession sender, EventArgs e)
        {
            // The handler can fire with nothing queued, so an empty queue is a no-op.
            if (sender == null) return;

            if (sender.EntitiesToVersionOnBeforeCommit == null) return;
            try
            {
                // The session is flushed before the queued revisions are created, so pending
                // session work comes first.
                sender.Flush();
                RevisionService.CreateRevisions(sender, false);
            }
            finally
            {
                // The handler is removed in finally, so it runs once per registration even when
                // revision creation throws.
                sender.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommitEvent;
            }
        }
    }
}
