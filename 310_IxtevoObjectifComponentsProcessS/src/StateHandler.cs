using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// Handles state changing.
    /// </summary>
    public static class StateHandler
    {
        /// <summary>
        /// Executes a state change. The state change will be determined by the specified event entity id. This possibly also executes the transition's actions and guards.
        /// If the state changes the element will also be saved.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        /// <param name="eventId"></param>
        public static void ChangeState(RiaSession session, IElement contextElement, EntityId eventId)
        {
            // Only EventId is set; the interpreter resolves the transition from the event.
            ChangeProcessStateInfoData processStateInfo = new ChangeProcessStateInfoData()
            {               
                EventId = eventId
        };

            ProcessStateMachineInterpreterService.TriggerStateChange(session, contextElement, processStateInfo);
        }

        /// <summary>
        /// Executes a state change. The state change will be determined by the specified event entity id. This possibly also executes the transition's actions and guards.
        /// If the state changes the element will also be saved.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        /// <param name="eventId"></param>
        public static void ChangeState(RiaSession session, IElement contextElement, long eventId)
        {
            // Wraps the numeric id as an IEventType EntityId; the trailing 0 is passed as is.
            ChangeState(session, contextElement, new EntityId(typeof(IEventType), eventId.ToString(), 0));
        }

        /// <summary>
        /// Executes a state change. The state change will be determined by the specified event name. This possibly also executes the transition's actions and guards.
        /// If the state changes the element will also be saved.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        /// <param name="eventName"></param>
        public static void ChangeState(RiaSession session, IElement contextElement, string eventName)
        {
            // Only EventName is set, so the transition is resolved by event name instead of id.
            ChangeProcessStateInfoData processStateInfo = new ChangeProcessStateInfoData()
            {
                EventName = eventName
            };

            ProcessStateMachineInterpreterService.TriggerStateChange(session, contextElement, processStateInfo);
        }

        /// <summary>
        /// Executes the multi state change. The element will be transfered to the given taget state if possible.
        /// This possibly also executes the transition's actions and guards. If the state changes the element will also be saved.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement">element to go to the given state</param>
        /// <param name="targetStateId">EntityId of the state</param>
        /// <param name="useInnerSessionsForMultipleTransitions">if true, a new session is created for each single transition - sessions are disposed once the transition is performed</param>
        public static void MultiChangeState(RiaSession session, IElement contextElement, EntityId targetStateId, bool useInnerSessionsForMultipleTransitions)
        {
            // The target state is loaded and converted to view data because the multi-step
            // overload of TriggerStateChange takes a StateViewData.
            IState targetState = EntityService.QueryEntity<IState>(session, targetStateId);
            StateViewData targetStateViewData = ViewDataServiceFactory.QueryViewData<StateViewData>(session, targetState);
            // When useInnerSessionsForMultipleTransitions is true, each single transition runs in
            // its own session, which is disposed after that transition.
            ProcessStateMachineInterpreterService.TriggerStateChange(session, contextElement, targetStateViewData, useInnerSessionsForMultipleTransitions);
        }
    }
}
