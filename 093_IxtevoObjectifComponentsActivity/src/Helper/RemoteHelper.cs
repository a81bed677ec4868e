/*
 * Forwards requests to a REST API service through ModelServiceFactory.ExecuteCommand, using a
 * fixed service id. Each getter creates an empty view data of the type it expects and sends it
 * with an operation name through ExcuteOperation. It then casts the reply back to that type.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper
{
    public static class RemoteHelper
    {
        /// <summary>
        /// Every call in this class goes to the service registered under this id.
        /// </summary>
        private const string ServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.RemoteRestApiService";

        /// <summary>
        /// The single view data is wrapped in a one-element list and sent with an empty filter
        /// list. The reply is returned uncast, as the base ViewData type.
        /// </summary>
        public static RiaFramework.RiaViewData.ViewData ExcuteOperation(RiaSession session, object contextEntity, RiaFramework.RiaViewData.ViewData viewData, string operation)
        {
            return ModelServiceFactory.ExecuteCommand(session, ServiceId, operation, contextEntity, new List<RiaFramework.RiaViewData.ViewData> { viewData }, new List<RiaFramework.RiaFilter.Filter>());
        }

        public static CumulativeFlowDiagramExchangeViewData GetCumulativeFlowDiagramDataPoints(RiaSession session, object contextEntity)
        {
            CumulativeFlowDiagramExchangeViewData viewData = new CumulativeFlowDiagramExchangeViewData();
            RiaFramework.RiaViewData.ViewData resultViewData = ExcuteOperation(session, contextEntity, viewData, "GetCumulativeFlowDiagramDataPoints");
            // The as cast returns null when the reply is missing or of another view data type, so
            // callers must handle null. The same holds for the three getters below.
            return resultViewData as CumulativeFlowDiagramExchangeViewData;
        }

        public static ActivityReferenceEarnedValueExchangeViewData GetKeyPerformanceIndicators(RiaSession session, object contextEntity)
        {
            ActivityReferenceEarnedValueExchangeViewData viewData = new ActivityReferenceEarnedValueExchangeViewData();
            RiaFramework.RiaViewData.ViewData resultViewData = ExcuteOperation(session, contextEntity, viewData, "GetKeyPerformanceIndicators");
            return resultViewData as ActivityReferenceEarnedValueExchangeViewData;
        }

        public static ActivityReferenceExchangeViewData GetRemoteActivity(RiaSession session, object contextEntity)
        {
            ActivityReferenceExchangeViewData viewData = new ActivityReferenceExchangeViewData();
            RiaFramework.RiaViewData.ViewData resultViewData = ExcuteOperation(session, contextEntity, viewData, "GetRemoteActivity");
            return resultViewData as ActivityReferenceExchangeViewData;
        }

        public static SelectRemoteActivityViewData GetRemoteActivities(RiaSession session, object contextEntity)
        {
            SelectRemoteActivityViewData viewData = new SelectRemoteActivityViewData();
            RiaFramework.RiaViewData.ViewData resultViewData = ExcuteOperation(session, contextEntity, viewData, "GetRemoteActivities");
            return resultViewData as SelectRemoteActivityViewData;
        }

    }
}
