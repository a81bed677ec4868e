/*
 * Starts a process state transition by packing an event id and entity ids into a
 * ChangeProcessStateInfoModel and passing it to the TriggerStateChange operation of
 * ProcessStateMachineService through ViewModelService.ExecuteOperation. Both public overloads
 * build the same model and differ only in which entity id goes to Init.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterClient
{
    /// <summary>
    /// Static StateHandler.
    /// </summary>
    public static class StateHandler
    {
        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="eventId">Target state event id.</param>
        public static void ChangeState(ViewModel contextView, EntityId eventId)
        {
            var changeStateInfo = new ChangeProcessStateInfoModel
            {
                EventId = eventId
            };

            // Uses the view model's own EntityId as the context entity, with the owner also taken
            // from the view model.
            changeStateInfo.Init(contextView.EntityId, contextView.OwnerEntityId);

            TriggerStateChange(changeStateInfo);
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="eventId">Target state event id.</param>
        public static void ChangeState(ViewModel contextView, EntityId contextEntityId, EntityId eventId)
        {
            var changeStateInfo = new ChangeProcessStateInfoModel
            {
                EventId = eventId
            };

            // Here the caller's entity id replaces the view model's own, while the owner still
            // comes from the view model.
            changeStateInfo.Init(contextEntityId, contextView.OwnerEntityId);

            TriggerStateChange(changeStateInfo);
        }

        static void TriggerStateChange(ChangeProcessStateInfoModel changeStateInfo)
        {
            // The service is named by its full type name as a string; the same model fills both
            // object arguments, and an empty view model list is passed.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService",
               "TriggerStateChange", changeStateInfo, changeStateInfo, new List<ViewModel>(), false, null);
        }
    }
}
