/*
 * Answers three queries about activities and their ports, dispatched by operation id. One returns
 * the activity-with-ports view data. One returns the state machine of a port element's stereotype.
 * One builds, for each requested stereotype, the list of states flagged as accepted for input or
 * output. The dispatcher casts the first input view data to the type each query expects.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class ActivityWithPortsService : IModelService
    {
        public ViewData QueryActivityWithPorts(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextElement = contextEntity as IElement;
            // A null context, or one that is not an IElement, becomes null here, fails the check,
            // and throws.
            if (!(contextElement is Activity))
            {
                throw new Exception("Context element must be of kind activity");
            }

            return ViewDataServiceFactory.QueryViewData<ActivityWithPortsViewData>(session, contextElement);
        }

        /// <inheritdoc />
        public ViewData ExecuteCommand(
            string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "QueryActivityWithPorts")
            {
                result = QueryActivityWithPorts(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableAcceptedStates")
            {
                // An empty input gives null, which the callee answers with null. An input of
                // another type makes the cast throw InvalidCastException.
                result = QueryAvailableAcceptedStates(session, contextEntity, (ActivityWithPortsActivityPortViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "QueryDefaultAcceptedStates")
            {
                result = QueryDefaultAcceptedStates(session, contextEntity, (DefaultAcceptedStatesRequestViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        public ViewData QueryAvailableAcceptedStates(RiaSession session, object contextEntity, ActivityWithPortsActivityPortViewData inputViewData, IEnumerable<Filter> filter)
        {
            // Without a port element id there is nothing to look up, so null is returned before
            // any entity query.
            if (inputViewData == null || inputViewData.ElementId == null)
            {
                return null;
            }

            IElement element = session.QueryEntity<IElement>(inputViewData.ElementId);
            // The state machine comes from the element's stereotype. It is resolved within the
            // element's own context, which is derived from the session context.
            IStateMachine graph = element.StereoType.GetContextStateMachine(session, element.GetElementContext(session, SessionExtension.GetContext(session)));

            if (graph == null)
            {
                // The message is a pipe-separated text with a resource key, followed by the
                // stereotype name as its argument.
                throw new Exception(
                    string.Format("_MESSAGE_|ActivityComponent_Exceptions_NoStateMachineFoundForStereotype|{0}", element.StereoType.Name));
            }

            return ViewDataServiceFactory.QueryViewData<AvailableAcceptedStatesViewData>(session, graph);
        }

        public ViewData QueryDefaultAcceptedStates(RiaSession session, object contextEntity, DefaultAcceptedStatesRequestViewData inputViewData, IEnumerable<Filter> filter)
        {
            var result = new DefaultAcceptedStatesResponseViewData();
            result.IsInput = inputViewData.IsInput;
            result.DefaultAcceptedStates = new ViewDataCollection<DefaultAcceptedStatesViewData>();
            // The element context is computed once from contextEntity and reused for every
            // stereotype and every state property lookup below.
            IElement context = contextEntity.CastToIElement().GetElementContext(session, SessionExtension.GetContext(session));

            // Stereotypes without a state machine are skipped, so the response can hold fewer
            // entries than ids requested. A repeated id yields a repeated entry.
            foreach (EntityId stereotypeId in inputViewData.StereotypeIds)
            {
                IStateMachine graph = session.QueryEntity<IStereoType>(stereotypeId).GetContextStateMachine(session, context);

                if (graph == null)
                {
                    continue;
                }

                var defaultAcceptedStatesViewData = new DefaultAcceptedStatesViewData();
                defaultAcceptedStatesViewData.StereotypeId = stereotypeId;
                defaultAcceptedStatesViewData.AcceptedStates = new ViewDataCollection<AcceptedActivityPortStateViewData>();
                foreach (IState state in graph.States.OfType<IState>())
                {
                    // IsInput true checks "IsAcceptedInput" and false checks "IsAcceptedOutput",
                    // each evaluated in the shared context.
                    if (state.GetPropertyValueAsBool(inputViewData.IsInput ? "IsAcceptedInput" : "IsAcceptedOutput", context))
                    {
                        var acceptedStateViewData = new AcceptedActivityPortStateViewData();
                        acceptedStateViewData.StateElementName = state.Name;
                        acceptedStateViewData.StateElementId = session.GetEntityId(state);
                        acceptedStateViewData.Icon = state.Icon;
                        defaultAcceptedStatesViewData.AcceptedStates.Add(acceptedStateViewData);
                    }
                }

                // The entry is added even when no state qualified, leaving it with an empty
                // AcceptedStates collection.
                result.DefaultAcceptedStates.Add(defaultAcceptedStatesViewData);
            }

            return result;
        }
    }
}
