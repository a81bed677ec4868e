using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
   /// <summary>
   /// Provides services related to Requirements.
   ///</summary>
   public class RequirementRequestService : IModelService
   {
      /// <summary>
      /// Locates the requirement from InputViewData if exists and queries its context (EntityContextViewData)
      /// </summary>
      /// <param name="session">The RiaSession.</param>
      /// <param name="contextEntity">The contextEntity.</param>
      /// <param name="inputViewDatas">The input ViewDatas.</param>
      /// <param name="filter">The group by filter.</param>
      /// <returns>The QueryResult.</returns>
      public ViewData LocateRequirementAndQueryContext(RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
      {
            ElementLocatorViewData elementLocatorViewData = null;
            // Only the first input is considered, and any further inputs are ignored.
            if (inputViewDatas.Any())
            {
                // The as cast yields null when the first input is not a locator, and the caller's
                // contextEntity is then used unchanged.
                elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }
            if (elementLocatorViewData != null)
            {
                // A located requirement replaces the passed contextEntity. If the lookup returns
                // null, the method returns null instead of using the original context.
                contextEntity = LocateElementsServices.QueryEntity<Requirement>(session, elementLocatorViewData);
            }
            // A null result means no requirement could be resolved, so no context view data is
            // built.
            if (contextEntity == null)
            {
                return null;
            }
            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity, 0);
        }

        /// <summary>
        /// Executes the given operation.
        /// </summary>
        /// <param name="operationId">Id of the operation the service should execute.</param>
        /// <param name="session">The RiaSession.</param>
        /// <param name="contextEntity">The contextEntity.</param>
        /// <param name="inputViewDatas">The input ViewDatas.</param>
        /// <param name="filter">The group by filter.</param>
        /// <returns>ViewData representing the QueryResult.</returns>
        /// <exception cref="Exception">Throws Exception if the operationId is unknown.</exception>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
      {
         ViewData result = null;
         // Only this one operation id is supported, and it must match exactly.
         if (operationId == "LocateRequirementAndQueryContext")
         {
            result = this.LocateRequirementAndQueryContext(session, contextEntity, inputViewDatas, filter);
         }
         else
         {
            throw new Exception(string.Format("Unknown operation id: {0}", operationId));
         }

         return result;
      }
   }
}
