/*
 * Fills a SelectFromQueryDialogData from a QueryInstance: the query type's context element name
 * and a stereotype hierarchy string, the instance name and owner id, and a nested grid view data
 * for the instance. When no instance is given, the text fields fall back to empty strings and the
 * owner id is taken from the parent entity instead.
 */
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
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

    /// <summary>
    /// Produces the <see cref="SelectFromQueryDialogData"/>.
    /// </summary>
    public class SelectFromQueryDialogDataService : EntityViewDataServiceBase<SelectFromQueryDialogData, QueryInstance>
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
        protected override void CopyFromEntity(RiaSession session, SelectFromQueryDialogData resultViewData, object parentEntity, QueryInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero so the nested grid is built one level shallower without going
            // negative, e.g. depth 2 gives 1, depth 0 gives 0.
            int newDepth = Math.Max(0, depth - 1);

            var queryInstance = sourceEntity;
            var queryType = sourceEntity?.QueryType;
            resultViewData.QueryContextEntityTypeName = queryType?.ContextElementFullName ?? string.Empty;
            // Preset to empty so the field is never left null when there is no query type or no
            // stereotype is found.
            resultViewData.QueryContextEntityStereoTypeHierarchy = string.Empty;
            if(queryType != null)
            {
                var contextStereoType = queryType.ContextStereoType;
                // The lookup by full type name is only a fallback, used when the query type has no
                // stereotype of its own but does name a context element.
                if (contextStereoType == null && !string.IsNullOrEmpty(queryType.ContextElementFullName))
                {
                    contextStereoType = session.TryGetGlobalStereoTypeByFullTypeName(queryType.ContextElementFullName);
                }
                // If neither the query type nor the lookup yields a stereotype, the hierarchy
                // stays an empty string.
                resultViewData.QueryContextEntityStereoTypeHierarchy = contextStereoType?.GetStereoTypeHierarchy(session) ?? string.Empty;
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId1);
                }

                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }

            else
            {
                // Without a source instance, the parent entity serves as owner so the dialog data
                // still records where it belongs.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            if(queryInstance != null)
            {
                    // Uses newDepth rather than depth, so each nesting level reduces the traversal
                    // depth by one.
                    resultViewData.QueryGridView = ViewDataServiceFactory.QueryViewData<QueryComponent.QueryViewDatas.QueryGridViewData>(session, queryInstance, newDepth, filter);
            }

        }
        #endregion
    }
}
