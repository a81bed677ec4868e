/*
 * Returns the view data behind a dashboard view item, chosen by the runtime type of the context
 * element after unproxying. A query instance yields a query grid, and a hierarchical query yields
 * a hierarchical grid. A customized view type is handed to a tree-query service operation with no
 * view data and no filters. Any other element, and any failure along the way, ends as a
 * QueryViewItemFailed exception.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardCalculation
{
    public class DashBoardViewCalculation : IDashBoardSingleItemCalculation
    {
        private const string QueryCustomizedViewServiceId = "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService";
        private const string QueryCustomizedViewOperationId = "QueryCustomizedViewType";
                
        #region IDashBoardCalculation

        /// <inheritdoc />
        public DashBoardCalculationHeavinessKind HeavinessKind
        {
            // This calculation is declared Heavy, while the other calculations in this folder
            // report Light.
            get { return DashBoardCalculationHeavinessKind.Heavy; }
        }

        /// <inheritdoc />
        public ViewData Calculate(RiaSession session, IElement contextElement, ViewData contextViewData)
        {
            if (contextElement == null)
            {
                return null;
            }

            // A transient element is rejected before any lookup, and because this check sits
            // outside the try it keeps its own message key unwrapped.
            if (contextElement.IsEntityTransient)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextElementView");
            }

            try
            {
                var element = EntityService.UnproxyEntity(session, contextElement);

                // The type checks run in this order and the first match returns; an element that
                // matches none of them reaches the throw below.
                if (element is QueryInstance queryInstance)
                {
                    return ViewDataServiceFactory.QueryViewData<QueryGridViewData>(session, queryInstance);
                }

                if (element is HierarchicalQuery hierarchicalQuery)
                {
                    return ViewDataServiceFactory.QueryViewData<HierarchicalQueryGridViewData>(session, hierarchicalQuery);
                }

                if (element is CustomizedViewType customizedViewType)
                {
                    return ModelServiceFactory.ExecuteCommand(
                        session,
                        QueryCustomizedViewServiceId,
                        QueryCustomizedViewOperationId,
                        customizedViewType,
                        Array.Empty<ViewData>(), Enumerable.Empty<Filter>());
                }

                // This is thrown inside the try, so callers see it wrapped as QueryViewItemFailed,
                // with "_MESSAGE_|DashBoardService_Exception_ContextElementView" appended as the
                // detail.
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ContextElementView");
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("_MESSAGE_|DashBoardService_Exception_QueryViewItemFailed|{0}", ex.Message), ex);
            }
        }

        /// <inheritdoc />
        public ViewData Calculate(RiaSession session, IElement contextElement)
        {
            return null;
        }
        #endregion IDashBoardCalculation
    }
}
