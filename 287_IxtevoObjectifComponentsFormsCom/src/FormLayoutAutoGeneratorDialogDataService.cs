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
    /// Produces the <see cref="FormLayoutAutoGeneratorDialogData"/> based on an <see cref="Form"/>.
    /// </summary>
    public class FormLayoutAutoGeneratorDialogDataService : EntityAndRevisionViewDataServiceBase<FormLayoutAutoGeneratorDialogData, Form, FormRevision>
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
        protected override void CopyFromEntity(RiaSession session, FormLayoutAutoGeneratorDialogData resultViewData, object parentEntity, Form sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // newDepth is not used in this method.
            int newDepth = Math.Max(0, depth - 1);

            // These three lists are never filled, so FormProperties, FormJoins and
            // PseudoProperties always come from empty sources.
            IEnumerable<Object> formPropertyEntities = new List<Object>();
            IEnumerable<Object> formJoinEntities = new List<Object>();
            IEnumerable<Object> pseudoPropertyEntities = new List<Object>();

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    // The result of this call is discarded; only its side effects, if it has any,
                    // remain.
                    this.GetGrandChildCounts(session, entityId1);
                }
                if (sourceEntity.ContextStereoType != null)
                {
                    // The stereotype id and its name are copied together, and only when a context
                    // stereotype is set.
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }

            else
            {
                // A missing form still gives a dialog owned by the parent, which is used to create
                // a new form.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            // This runs whether or not there is a source entity, so the collections are always
            // assigned, even if only from empty sources.
            resultViewData.FormProperties = ViewDataServiceFactory.QueryViewDataCollection<FormPropertyViewData>(session, formPropertyEntities, depth, filter);
            resultViewData.FormJoins = ViewDataServiceFactory.QueryViewDataCollection<FormJoinViewData>(session, formJoinEntities, depth, filter);
            resultViewData.PseudoProperties = ViewDataServiceFactory.QueryViewDataCollection<FormPropertyViewData>(session, pseudoPropertyEntities, depth, filter);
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
        protected override void CopyFromEntityRevision(RiaSession session, FormLayoutAutoGeneratorDialogData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The revision path matches the entity path, but it never sets OwnerEntityId.
            int newDepth = Math.Max(0, depth - 1);

            IEnumerable<Object> formPropertyEntities = new List<Object>();
            IEnumerable<Object> formJoinEntities = new List<Object>();
            IEnumerable<Object> pseudoPropertyEntities = new List<Object>();

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    // The counts are computed here and then discarded, as in the entity path.
                    this.GetGrandChildCounts(session, entityId1);
                }
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
            }

            // Always built from empty lists, whatever the revision holds.
            resultViewData.FormProperties = ViewDataServiceFactory.QueryViewDataCollection<FormPropertyViewData>(session, formPropertyEntities, depth, filter);
            resultViewData.FormJoins = ViewDataServiceFactory.QueryViewDataCollection<FormJoinViewData>(session, formJoinEntities, depth, filter);
            resultViewData.PseudoProperties = ViewDataServiceFactory.QueryViewDataCollection<FormPropertyViewData>(session, pseudoPropertyEntities, depth, filter);
        }
        #endregion
    }
}
