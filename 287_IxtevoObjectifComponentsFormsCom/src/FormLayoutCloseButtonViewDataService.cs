namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

    /// <summary>
    /// Produces the <see cref="FormLayoutCloseButtonViewData"/>.
    /// </summary>
    public class FormLayoutCloseButtonViewDataService : EntityAndRevisionViewDataServiceBase<FormLayoutCloseButtonViewData, Object, Object>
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
        protected override void CopyFromEntity(RiaSession session, FormLayoutCloseButtonViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The close button adds nothing of its own; it reuses the FormLayoutButtonViewData
            // service to fill the inherited button fields.
            ViewDataServiceFactory.QueryBaseViewData<FormLayoutButtonViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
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
        protected override void CopyFromEntityRevision(RiaSession session, FormLayoutCloseButtonViewData resultViewData, object parentEntity, Object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // This is the revision counterpart of the call above, and it too has no entityType
            // argument.
            ViewDataServiceFactory.QueryBaseViewData<FormLayoutButtonViewData>(session, resultViewData, sourceEntity, depth, filter);
        }
        #endregion
    }
}
