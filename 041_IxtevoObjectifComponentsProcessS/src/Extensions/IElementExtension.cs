/*
 * Gives process elements their state-machine behaviour on save and update. Changing the Owner of
 * an element that is not deleted fires an "OwnerChanged" state change. Saving an element that has
 * no current state queues it in the session's extended data and hooks the session's
 * before-completion event. When that event fires, each queued element that is still not deleted
 * and still stateless gets its stereotype's initial state, and its actions run. The queue and the
 * handler both last for one operation.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Extensions
{
	public class IElementExtension : EntityExtensionBase<IElement>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.AfterInsertOrUpdate;
		}

		public override void OnUpdate(ISession session, IElement entity, string propertyName)
		{

			// Only a change to the Owner property triggers this, and deleted elements are skipped.
			if (!entity.IsEntityDeleted && propertyName == "Owner"
				&& session.TryGetRiaSession(out RiaSession riaSession))
			{
				StateHandler.ChangeState(riaSession, entity, "OwnerChanged");
			}
		}

		#region VS-11992 SetInitialStateOnSavingElement
		private const string SetStatesOnElementsSessionDataKey = "SetStatesOnElementsSessionDataKey";

		public override void OnSave(ISession session, IElement entity)
		{
			if (session != null && entity.CurrentState == null
					&& session.TryGetRiaSession(out RiaSession riaSession))
			{
				// Removing before adding keeps repeated saves in the same session from registering
				// the handler twice.
				riaSession.BeforeOperationCompletedEvent -= RiaSessionBeforeOperationCompletedEvent;
				riaSession.BeforeOperationCompletedEvent += RiaSessionBeforeOperationCompletedEvent;

				if (!riaSession.TryGetExtendedSessionData(SetStatesOnElementsSessionDataKey,
					out List<IElement> elements))
				{
					elements = new List<IElement>();
				}
				// An element saved several times in one operation is queued only once.
				if (!elements.Contains(entity))
				{
					elements.Add(entity);
				}
				// Stored back because the list may have just been created.
				riaSession.SetExtendedSessionData(SetStatesOnElementsSessionDataKey, elements);
			}
		}

		public void RiaSessionBeforeOperationCompletedEvent(RiaSession sender, EventArgs e)
		{
			IElement elementContext = null;
			try
			{
				if (sender.TryGetExtendedSessionData(SetStatesOnElementsSessionDataKey,
					out List<IElement> elements))
				{
					var context = sender.GetContextOrDefault();
					foreach (IElement element in elements)
					{
						// do not execute initial state transition on newly created but later removed elements
						if (!element.IsEntityDeleted && element.CurrentState == null &&
								element.TryGetElementContext(sender, context, out elementContext))
						{
							// The initial state is set first, then entry-state actions and state
							// actions run in that order.
							element.CurrentState =
								element.StereoType.GetInitialState(sender, elementContext);
							ActionHandler.ExecuteActions(sender, element, null, InvokeType.EntryStateAction);
							ActionHandler.ExecuteActions(sender, element, null, InvokeType.StateAction);
						}
					}
				}
			}
			finally
			{
				// in case we are in Session/TransactionBase it is enough to remove data and unregister from the event.
				// to be on the safe side at an exception this happens in finally
				sender.RemoveExtendedSessionData(SetStatesOnElementsSessionDataKey);
				// After this, the handler fires again only if a later OnSave registers it.
				sender.BeforeOperationCompletedEvent -= RiaSessionBeforeOperationCompletedEvent;
			}
		}
		#endregion
	}
}
