using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    /// <summary>
    /// Serves the single command "LocateElementGroupAndQueryContext"; any other operation id is
    /// rejected by ExecuteCommand.
    /// </summary>
    public class ReplicationRequestService : IModelService
    {
        /// <summary>
        /// Loads a <see cref="ViewData"/> object with the context of the ElementGroup that contains the Element described by the given input.
        /// </summary>
        /// <param name="session">the <see cref="RiaSession"/> for which the command is executed</param>
        /// <param name="contextEntity">The context entity this command has been called for. NULL if doesn't make sense for this command</param>
        /// <param name="inputViewDatas">ViewData that is needed to create the response</param>
        /// <param name="filter">Additional filter to filter the response</param>
        /// <returns>EntityContextViewData of the container ElementGroup, or null if none was found</returns>
        public ViewData LocateElementGroupAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input ViewData is looked at, and only if it is an
            // ElementLocatorViewData. Any further inputs and the filter are ignored.
            ElementLocatorViewData ilvdElem = null;
            if (inputViewDatas.Any())
            {
                ilvdElem = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }
            // With no locator (empty input, or a first item of another type), the caller's
            // contextEntity is used as given.
            if (ilvdElem != null)
            {
                // A locator replaces the supplied contextEntity even when the lookup finds
                // nothing. In that case the method returns null and does not fall back to the
                // original context.
                contextEntity = LocateElementsServices.QueryEntity<ElementGroup>(session, ilvdElem);
            }
            if (contextEntity == null)
            {
                return null;
            }
            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
        }

        #region ExecuteCommand

        /// <summary>
        /// Method to execute a request for a custom command name through the <see cref="ReplicationRequestService"/>.  
        /// </summary>
        /// <param name="operationId">the name of the command method which shall be executed</param>
        /// <param name="session">the <see cref="RiaSession"/> for which the command is executed</param>
        /// <param name="contextEntity">The context entity this command has been called for. NULL if doesn't make sense for this command</param>
        /// <param name="inputViewDatas">ViewData that is needed to create the response</param>
        /// <param name="filter">Additional filter to filter the response</param>
        /// <returns><see cref="ViewData"/> which is the response of this command.</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData response = null;

            // The id must match the method name exactly, including case.
            if (operationId == "LocateElementGroupAndQueryContext")
            {
                response = LocateElementGroupAndQueryContext(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Unknown ids throw rather than returning null, so a null response always means
                // "nothing found".
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return response;
        }

        #endregion ExecuteCommand

    }
}
