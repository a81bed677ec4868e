namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Produces the <see cref="FormElementReferencesViewData"/> based on an <see cref="Form"/>.
    /// </summary>
    public class FormElementReferencesViewDataService : EntityAndRevisionViewDataServiceBase<FormElementReferencesViewData, Form, FormRevision>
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
        protected override void CopyFromEntity(RiaSession session, FormElementReferencesViewData resultViewData, object parentEntity, Form sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // newDepth is computed but not used here; the child collection below receives the
            // unreduced depth.
            int newDepth = Math.Max(0, depth - 1);

            // Starts as an empty list so the collection query further down never receives null
            // when there is no source entity.
            IEnumerable<FormReference> childFormReferenceEntities = new List<FormReference>();

            if (sourceEntity != null)
            {
                childFormReferenceEntities = GetItems<FormReference>(session, sourceEntity.ChildFormReferences, "ChildFormReferences", filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildren = null;
                // Grandchild counts are fetched only at depth 1, the last level that is expanded;
                // at any other depth null is passed on.
                if (depth == 1)
                {
                    EntityId entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    grandChildren = this.GetGrandChildCounts(session, entityId1);
                }

                // The child references are queried with the caller's depth and with the grandchild
                // counts, which may be null.
                resultViewData.ChildFormReferences = ViewDataServiceFactory.QueryViewDataCollection<FormReferenceQueryInstanceIdViewData>(session, childFormReferenceEntities, depth, filter, grandChildren);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }

            else
            {
                // A missing form gives an empty view data whose owner is taken from the parent, so
                // a new form can be created under it.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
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
        protected override void CopyFromEntityRevision(RiaSession session, FormElementReferencesViewData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // As with the entity copy, newDepth is not used, and the revision children get the
            // unreduced depth.
            int newDepth = Math.Max(0, depth - 1);

            IEnumerable<FormReferenceRevision> childFormReferenceEntities = new List<FormReferenceRevision>();

            if (sourceEntity != null)
            {
                childFormReferenceEntities = GetItems<FormReferenceRevision>(session, sourceEntity.ChildFormReferences, "ChildFormReferences", filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildren = null;
                // The revision's id is used for the grandchild counts, only at depth 1.
                if (depth == 1)
                {
                    EntityId entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    grandChildren = this.GetGrandChildCounts(session, entityId1);
                }

                // A revision view data carries no owner id; only the entity path sets one.
                resultViewData.ChildFormReferences = ViewDataServiceFactory.QueryViewDataCollection<FormReferenceQueryInstanceIdViewData>(session, childFormReferenceEntities, depth, filter, grandChildren);
            }
        }
        #endregion
    }
}
