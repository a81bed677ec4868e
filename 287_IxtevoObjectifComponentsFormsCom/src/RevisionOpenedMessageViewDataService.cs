namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Produces the <see cref="RevisionOpenedMessageViewData"/>.
    /// </summary>
    public class RevisionOpenedMessageViewDataService : EntityViewDataServiceBase<RevisionOpenedMessageViewData, Object>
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
        protected override void CopyFromEntity(RiaSession session, RevisionOpenedMessageViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            
        }
        #endregion
    }
}
