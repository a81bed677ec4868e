namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

    /// <summary>
    /// Produces the <see cref="FormControlVariationsViewData"/>.
    /// </summary>
    public class FormControlVariationsViewDataService : EntityAndRevisionViewDataServiceBase<FormControlVariationsViewData, Object, Object>
    {
        #region additional copy methods

        /// <summary>
        /// Create the result view data from an entity.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">The type of the entity being processed.</param>
        /// <param name="depth">The depth for object graph traversal.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntity(RiaSession session, FormControlVariationsViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // All the copying is handed to the FormControlLabeledViewData service, which fills the
            // shared base fields of this view data. This call passes entityType.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
		}

        /// <summary>
        /// Create the result view data from an entity revision.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="depth">The depth for object graph traversal.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntityRevision(RiaSession session, FormControlVariationsViewData resultViewData, object parentEntity, Object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The revision overload passes no entityType, because revisions have none; otherwise
            // it delegates in the same way as the entity path.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter);
        }
        #endregion
    }
}
