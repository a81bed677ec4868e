using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Provides a service class to supply the
    /// <see cref="DeriveRequirementsFromProjectContextProjectEvaluationResultData"/> ViewData.
    /// </summary>
    public class DeriveRequirementsFromProjectContextProjectEvaluationResultDataService : EntityViewDataServiceBase<DeriveRequirementsFromProjectContextProjectEvaluationResultData, object>
    {
        /// <summary>
        /// Override this method if you need to copy an entity to a Pdata object.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="resultViewData">The data object.</param>
        /// <param name="parentEntity">The parent entity if any, null otherwise.</param>
        /// <param name="sourceEntity">The entity object.</param>
        /// <param name="entityType">The entity type (used by EntityAndViewDataServiceBase).</param>
        /// <param name="depth">The recursion depth (used by recursive copy process). The used parameter notifies an
        /// implementation of a copy method - such as this one - how much child objects have to be prefetched/cloned.
        /// A parameter value of zero means prefetch/clone as much as possible, a parameter value larger than zero means
        /// prefetch/clone just so much child objects that the parameter is decreased to 0. If a copy method uses the
        /// <see cref="ViewDataServiceFactory.QueryViewData"/> method with decreased values the sub-copy can use the depth parameter
        /// to decide what to do.</param>
        /// <param name="filter">Optional filter instructions if a method filters the entities to be cloned.</param>
        protected override void CopyFromEntity(RiaSession session, DeriveRequirementsFromProjectContextProjectEvaluationResultData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
