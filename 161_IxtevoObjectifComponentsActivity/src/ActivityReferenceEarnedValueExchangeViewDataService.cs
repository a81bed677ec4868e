/*
 * Builds the earned-value exchange view data for an activity. When the source is an Activity,
 * AgileEarnedValueService computes its key performance indicators. Each indicator is then turned
 * into KeyPerformanceIndicatorExchangeViewData by the view data factory.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Utils;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityReferenceEarnedValueExchangeViewDataService : EntityViewDataServiceBase<ActivityReferenceEarnedValueExchangeViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, ActivityReferenceEarnedValueExchangeViewData resultViewData,
                        object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts empty, so a source that is not an Activity still produces an empty indicator
            // collection and the property is never left unset.
            IEnumerable<KeyPerformanceIndicator> data = new List<KeyPerformanceIndicator>();
            Activity sourceAc = sourceEntity as Activity;
            if (sourceAc != null)
            {
                IEnumerable<HierarchicalRequirementProgressData> requirementProgressData;
                data = new AgileEarnedValueService().CalculateKeyPerformanceIndicators(session, sourceAc, out requirementProgressData);
            }
            // The depth and filter are passed on unchanged, so the nested indicator view data are
            // built at the same depth as this one.
            resultViewData.KeyPerformanceIndicators = 
                ViewDataServiceFactory.QueryViewDataCollection<KeyPerformanceIndicatorExchangeViewData>(session, data, depth, filter);
        }
    }
}
