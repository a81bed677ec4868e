/*
 * Fills the Word import results list by handing a requirement sequence to the factory's collection
 * query for ImportRequirementsFromWordResultViewData.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ImportRequirementsFromWordResultsViewDataService : EntityViewDataServiceBase<ImportRequirementsFromWordResultsViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, ImportRequirementsFromWordResultsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildCountsDepth = Math.Max(0, depth - 1);

            IEnumerable<Requirement> reqsList = new List<Requirement>();

            // The collection is queried at this view's own depth, not at depth minus one, and the
            // caller's filters are passed through unchanged.
            resultViewData.Results = ViewDataServiceFactory.QueryViewDataCollection<ImportRequirementsFromWordResultViewData>(session, reqsList, depth, filter);
        }
    }
}
