/*
 * Produces stereotype-per-state view data for a dashboard KPI or chart item by delegating to a
 * named service operation. Calculate parses the item's XML configuration and picks the plain or
 * the hierarchy operation from IncludeElementHierarchy. It then resolves a context stereotype
 * through GetStereoTypeViewData, which first follows the stereotype name path stored in the
 * configuration and falls back to the stored stereotype id. A non-global stereotype is then
 * swapped for the one with the same name in the element's project or organization. The resolved
 * stereotype is converted to view data and passed as the only argument of the service command.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.PostImportServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardCalculation
{
    public class DashBoardStereoTypePerStateCalculation : IDashBoardSingleItemCalculation
    {
        /// <summary>
        /// These are the service and operation names passed to ModelServiceFactory.ExecuteCommand;
        /// HierarchyOperationId is used instead of OperationId when the configuration includes the
        /// element hierarchy.
        /// </summary>
        private string ServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardChartItemService"; }
        }

        private string OperationId
        {
            get { return "QueryStereoTypePerState"; }
        }

        private string HierarchyOperationId
        {
            get { return "QueryStereoTypePerStateWithHierarchy"; }
        }

        #region IDashBoardCalculation

        /// <inheritdoc />
        public DashBoardCalculationHeavinessKind HeavinessKind
        {
            get { return DashBoardCalculationHeavinessKind.Light; }
        }

        /// <inheritdoc />
        public ViewData Calculate(RiaSession session, IElement contextElement)
        {
            // Without item view data there is no configuration to read, so this overload returns
            // null.
            return null;
        }

        /// <inheritdoc />
        public ViewData Calculate(RiaSession session, IElement contextElement, ViewData contextViewData)
        {
            if (contextElement == null)
            {
                return null;
            }

            // The context stays null when contextViewData is neither a KPI item nor a chart item,
            // and that leads to the exception after both checks.
            var context = default(ContextStereoTypeViewData);
            string serviceOperationId = string.Empty;

            if (contextViewData is DashBoardItemKPIViewData kpiViewData)
            {
                var chartConfiguration = kpiViewData.KPIConfiguration;
                if (string.IsNullOrEmpty(chartConfiguration))
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationIsEmpty");
                }

                // KPI and chart configurations are handled the same way through
                // IContextConfiguration; only the property that holds the XML differs.
                var configuration = KPIConfiguration.FromXml(chartConfiguration);
                serviceOperationId = configuration.IncludeElementHierarchy ? this.HierarchyOperationId : this.OperationId;
                context = GetStereoTypeViewData(session, contextElement, configuration);
            }

            if (contextViewData is DashBoardItemChartViewData chartViewData)
            {
                var chartConfiguration = chartViewData.ChartConfiguration;
                if (string.IsNullOrEmpty(chartConfiguration))
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationIsEmpty");
                }

                var configuration = ChartConfiguration.FromXml(chartConfiguration);
                serviceOperationId = configuration.IncludeElementHierarchy ? this.HierarchyOperationId : this.OperationId;
                context = GetStereoTypeViewData(session, contextElement, configuration);
            }

            if (context == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_QueryContextStereoTypeFailed");
            }

            // The command's result is returned only if it is a StereoTypePerStateViewData, because
            // the as cast turns any other result type into null.
            return ModelServiceFactory.ExecuteCommand(
                session,
                ServiceId,
                serviceOperationId,
                contextElement,
                new[] { context }) as StereoTypePerStateViewData;
        }
        #endregion IDashBoardCalculation

        #region private methods

        /// <summary>
        /// gets stereoTypeViewData from configuration
        /// </summary>
        private static ContextStereoTypeViewData GetStereoTypeViewData(RiaSession session, IElement contextElement, IContextConfiguration configuration)
        {
            // The name-path lookup takes priority over the stored id, so a path that still
            // resolves wins even if ContextStereoTypeId points elsewhere; the id is used when the
            // path is empty or does not resolve.
            var stereoType = GetStereoTypeByHierarchy(session, contextElement, configuration);
            if (stereoType == null)
            {
                // ContextStereoTypeId is the id string that PostImportDashboardService writes back
                // after an import from the same name path.
                stereoType = EntityService.QueryEntity<IStereoType>(session, new EntityId(typeof(IStereoType), configuration.ContextStereoTypeId));
            }
            if (stereoType == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_QueryContextStereoTypeFailed");
            }

            // This step runs whichever source produced the stereotype, so a stereotype found by id
            // is also re-mapped into the element's context.
            stereoType = GetContextStereoType(session, stereoType, contextElement);

            return ViewDataServiceFactory.QueryViewData<ContextStereoTypeViewData>(session, stereoType);
        }

        /// <summary>
        /// gets the hierarchical stereotype based on a configuration
        /// </summary>
        private static IStereoType GetStereoTypeByHierarchy(RiaSession session, IElement contextElement, IContextConfiguration configuration)
        {
            if (string.IsNullOrEmpty(configuration.ContextStereoTypeHierarchy))
            {
                return null;
            }

            return PostImportDashboardService.TryGetStereoTypeByHierarchy(session, contextElement, configuration.ContextStereoTypeHierarchy);
        }

        /// <summary>
        /// gets the stereotype within the given context
        /// if the stereotype is contextual, try to refer to the stereotype defined by the current context (project or organization)
        /// if no stereotype with the same name and type can be found in the current context, an exception is thrown
        /// </summary>
        private static IStereoType GetContextStereoType(RiaSession session, IStereoType stereoType, IElement contextElement)
        {
            // A global stereotype needs no context lookup, so the same instance is returned.
            if (stereoType.IsGlobal())
            {
                return stereoType;
            }

            var contextedStereoType = default(IStereoType);
            bool result = false;
            // Only Project and Organization contexts are searched; any other context leaves result
            // false and ends in the exception below.
            var currentContext = contextElement.GetElementContext(session);
            switch (currentContext)
            {
                case Project prj:
                    result = prj.TryGetStereoTypeByName(session, stereoType.Name, out contextedStereoType);
                    break;
                case Organization orga:
                    result = orga.TryGetStereoTypeByName(session, stereoType.Name, out contextedStereoType);
                    break;
            }

            // Because the !result test comes first, contextedStereoType is never dereferenced
            // after a failed lookup; a same-named stereotype of a different Objectif type is also
            // rejected.
            if (!result || stereoType.GetObjectifType() != contextedStereoType.GetObjectifType())
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_QueryContextStereoTypeFailed");
            }

            return contextedStereoType;
        }
        #endregion private methods
    }
}
