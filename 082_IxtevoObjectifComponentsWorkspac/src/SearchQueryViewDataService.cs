/*
 * Maps QueryInstance entities to SearchQueryViewData for reading only. It copies the query's name,
 * the context element name and id of its query type, the context stereotype's name and id, and the
 * owner id. It also adds a stereotype hierarchy string, unless the session holds extended data
 * under a particular key. GetStereoTypeHierarchy is internal static, so other code in the assembly
 * can compute the hierarchy for a query without building view data.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Implements a ViewDataService for SearchQuery.
    /// </summary>
    public class SearchQueryViewDataService : EntityViewDataServiceBase<SearchQueryViewData, QueryInstance>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            SearchQueryViewData resultViewData,
            object parentEntity,
            QueryInstance sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            IList<string> stereoTypeCache;
            // The hierarchy is computed only when the session has no extended data under this key.
            // The retrieved list itself is never read, so its mere presence suppresses the lookup.
            if (sourceEntity != null
                && !session.TryGetExtendedSessionData("StereoTypeCacheArtifactRootStereoTypes", out stereoTypeCache))
            {
                resultViewData.StereoTypeHierarchy = GetStereoTypeHierarchy(session, sourceEntity);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.QueryType != null)
                {
                    // QueryObjectifType and QueryTypeId are set only when the query has a type.
                    // QueryStereoType and StereoTypeId also require a context stereotype.
                    resultViewData.QueryObjectifType = sourceEntity.QueryType.ContextElementFullName;
                    resultViewData.QueryTypeId = EntityService.GetEntityId(session, sourceEntity.QueryType);

                    if (sourceEntity.QueryType.ContextStereoType != null)
                    {
                        resultViewData.QueryStereoType = sourceEntity.QueryType.ContextStereoType.Name;
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.QueryType.ContextStereoType);
                    }
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no source query, the owner id is taken from parentEntity instead.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Gets Stereotype Hierarchy
        /// </summary>
        /// <param name="session">The RiaSession.</param>
        /// <param name="sourceEntity">The query instance.</param>
        /// <returns>The stereotype hierarchy, or an empty string.</returns>
        internal static string GetStereoTypeHierarchy(RiaSession session, QueryInstance sourceEntity)
        {
            // A null query, or one without a type, yields an empty string rather than null.
            var type = sourceEntity == null ? null : sourceEntity.QueryType;
            if (type == null)
            {
                return string.Empty;
            }

            // When the query type has no context stereotype, a global stereotype is looked up by
            // the type's full element name. If that also yields null, the result is an empty
            // string.
            var stereoType = type.ContextStereoType ?? session.TryGetGlobalStereoTypeByFullTypeName(type.ContextElementFullName);

            return stereoType == null ? string.Empty : stereoType.GetStereoTypeHierarchy(session);
        }
    }
}
