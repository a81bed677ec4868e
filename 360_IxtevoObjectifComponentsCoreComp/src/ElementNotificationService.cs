/*
 * Lets the signed-in database user start or stop watching an element, either as a whole or only
 * for one state of it, and builds the view that shows which of these watches exist. Each watch is
 * an ElementNotification held in the user's ElementNotifications and keyed by the pair of observed
 * element and observed state, where a null state means the whole element. Callers reach the three
 * operations through ExecuteCommand by operation id. Adding and removing both find the optional
 * state in the same way, from the first StateNotificationViewData in the input, so the pair they
 * match on is the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// Every public operation has the same signature that ExecuteCommand forwards to it, and none
    /// of them reads the filter argument.
    /// </summary>
    public class ElementNotificationService : IModelService
    {
        /// <summary>
        /// Creates at most one notification for each (element, state) pair, and always returns
        /// null, so the caller gets no view data back.
        /// </summary>
        public ViewData AddElementToObserveElements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement contextElement;
            var contextUser = session.GetDatabaseUserOrDefault();

            // With no resolved user, a null entity, or an entity that is not an element, the
            // method does nothing at all and throws no error.
            if (contextUser == null || contextEntity == null || !contextEntity.TryCastToIElement(out contextElement))
            {
                return null;
            }
            // The state stays null unless the input carries a StateNotificationViewData, so a call
            // without one watches the whole element.
            IState state = null;
            var stateNotificationViewData = inputViewDatas.OfType<StateNotificationViewData>().FirstOrDefault();

            if (stateNotificationViewData != null)
                state = session.QueryEntity<IState>(stateNotificationViewData.EntityId);

            // ElementNotification already exists 
            if (contextUser.ElementNotifications.Any(elemNotification => elemNotification.ObservedElement == contextElement && elemNotification.ObservedState == state))
                return null;

            // create a new Element Notification 
            var notification = new ElementNotification
            {
                DatabaseUserToNotify = contextUser,
                ObservedElement = contextElement,
                ObservedState = state
            };
            // The notification is created only when no entry matches both the element and the
            // exact state (null included). Calling twice with the same input therefore leaves a
            // single entry.
            session.SaveOrUpdate(notification);
            return null;
        }

        /// <summary>
        /// Mirrors AddElementToObserveElements: it finds the same (element, state) pair in the same
        /// way and returns null whether or not anything was deleted.
        /// </summary>
        public ViewData RemoveElementFromObserveElements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement contextElement;
            var contextuser = session.GetDatabaseUserOrDefault();

            if (contextuser == null || contextEntity == null || !contextEntity.TryCastToIElement(out contextElement))
            {
                return null;
            }

            IState state = null;
            var stateNotificationViewData = inputViewDatas.OfType<StateNotificationViewData>().FirstOrDefault();

            if (stateNotificationViewData != null)
                state = session.QueryEntity<IState>(stateNotificationViewData.EntityId);

            // Only the first match is deleted. A whole-element watch (null state) and the watches
            // for single states are separate entries, so removing one leaves the others in place.
            var notificationToDelete = contextuser.ElementNotifications.FirstOrDefault(elemNotification => elemNotification.ObservedElement == contextElement && elemNotification.ObservedState == state);
            if (notificationToDelete != null)
            {
                // Delete Notification
                session.Delete(notificationToDelete);
            }
            return null;
        }

        /// <summary>
        /// Dispatches on an exact, case-sensitive string comparison of operationId.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
                                            IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "AddElementToObserveElements")
            {
                result = AddElementToObserveElements(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RemoveElementFromObserveElements")
            {
                result = RemoveElementFromObserveElements(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetElementNotificationView")
            {
                result = GetElementNotificationView(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id other than the three handled above fails here instead of returning null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Unlike the add and remove operations, this one throws when the user or the entity is
        /// missing, and it finds the element through LocateElementsServices, which can give a
        /// context element or a dependency target.
        /// </summary>
        public ViewData GetElementNotificationView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextUser = session.GetDatabaseUserOrDefault();
            if (contextUser == null || contextEntity == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // locate element context or dependency target
            var contextElement = LocateElementsServices.GetContextElementOrDependencyTarget(session, contextEntity, inputViewDatas);


            if (contextElement == null)
            {
                throw new Exception("Element is not observeable");
            }

            // Only an entry with a null state counts as watching the whole element. Watches on
            // single states are reported one by one in the loop below.
            var elementNotification = contextUser.ElementNotifications.FirstOrDefault(elemNotification => elemNotification.ObservedElement == contextElement && elemNotification.ObservedState == null);
            var viewData = session.QueryViewData<CurrentElementNotificationViewData>(contextElement);

            viewData.IsElementObserved = elementNotification != null;

            var stateNotificationVDs = new List<StateNotificationViewData>();
            // An element with no current state gets an empty StateNotifications collection, not a
            // null one.
            if (contextElement.CurrentState != null)
            {
                // Lists every state of the current state's state machine, ordered by Position, and
                // not only the current state, so the user can pick any state to watch.
                foreach (var state in contextElement.CurrentState.StateMachine.States.OfType<IState>().OrderBy(state => state.Position))
                {
                    var stateNotificationViewData = session.QueryViewData<StateNotificationViewData>(state);

                    var stateNotification = contextUser.ElementNotifications.FirstOrDefault(elemNotification => elemNotification.ObservedElement == contextElement && elemNotification.ObservedState == state);
                    stateNotificationViewData.IsStateObserved = stateNotification != null;
                    stateNotificationVDs.Add(stateNotificationViewData);
                }
            }

            viewData.StateNotifications = new ViewDataCollection<StateNotificationViewData>(stateNotificationVDs);
            return viewData;
        }

    }
}
