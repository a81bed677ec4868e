/*
 * Fills a QueryTypePropertySelectionViewData from a QueryType with its context element names,
 * owner, joins and selectable properties. The joins come from GetItems with the given filter, and
 * the properties come from QueryPropertyViewDataService.GetAvailableQueryProperties with no name
 * filter. Both are converted through ViewDataServiceFactory at a fixed depth. A null source sets
 * at most the owner ID from the parent entity and converts empty collections.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// View data service for query type property selection view data.
    /// </summary>
    public class QueryTypePropertySelectionViewDataService : EntityViewDataServiceBase<QueryTypePropertySelectionViewData, QueryType>
    {
        /// <summary>
        /// Copies the content of source entity to target view data
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData"></param>
        /// <param name="parentEntity"></param>
        /// <param name="sourceEntity"></param>
        /// <param name="entityType"></param>
        /// <param name="depth"></param>
        /// <param name="filter"></param>
        protected override void CopyFromEntity(RiaSession session, 
             QueryTypePropertySelectionViewData resultViewData, 
             object parentEntity, 
             QueryType sourceEntity, 
             Type entityType, 
             int depth, 
             IEnumerable<Filter> filter)
        {
            // Both collections start empty, so a null source still produces empty view data
            // collections instead of null ones.
            IEnumerable<QueryJoin> queryJoins = new List<QueryJoin>();
            if (sourceEntity != null)
            {
                queryJoins = GetItems(session, sourceEntity.QueryJoins, "QueryJoins", filter);
            }

            IEnumerable<object> queryProperties = new List<object>();
            if (sourceEntity != null)
            {
                // No filter names are passed, so every stage of the property search runs and all
                // available properties are listed.
                queryProperties = QueryPropertyViewDataService.GetAvailableQueryProperties(session, sourceEntity);

                resultViewData.ContextElementFullName = sourceEntity.ContextElementFullName;
                // The short name is the part after the last dot, so "A.B.Customer" gives
                // "Customer". A name without dots gives index -1 + 1 = 0, which keeps the whole
                // string.
                resultViewData.ContextElementName = sourceEntity.ContextElementFullName.Substring(
                                                                sourceEntity.ContextElementFullName.LastIndexOf('.') + 1);


                Type entityOrEntityWrapperType;
                if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(sourceEntity.ContextElementFullName, out entityOrEntityWrapperType))
                {
                    // The semantic name prefers the context stereotype's name, then the entity's
                    // SemanticEntityName attribute, then the short name. An unresolvable type also
                    // falls back to the short name.
                    SemanticEntityNameAttribute semanticTypeAttribute = SemanticEntityNameAttribute.GetFromType(entityOrEntityWrapperType);
                    if (sourceEntity.ContextStereoType != null)
                    {
                        resultViewData.ContextElementSemanticName = sourceEntity.ContextStereoType.Name;
                    }
                    else if (semanticTypeAttribute != null)
                    {
                        resultViewData.ContextElementSemanticName = semanticTypeAttribute.SemanticEntityName;
                    }
                    else
                    {
                        resultViewData.ContextElementSemanticName = resultViewData.ContextElementName;
                    }
                }
                else
                {
                    resultViewData.ContextElementSemanticName = resultViewData.ContextElementName;
                }
            }


            // The incoming depth is ignored; this fixed value is passed to both the join
            // conversion and the property conversion.
            depth = 32767;
            if (sourceEntity != null)
            {
                // Grandchild counts stay null here and are passed as such to the join conversion.
                GrandChildCounts grandChildCounts = null;

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                }
                resultViewData.QueryJoins = ViewDataServiceFactory.QueryViewDataCollection<QueryJoinViewData>(session,
                                                                                                                queryJoins,
                                                                                                                depth,
                                                                                                                filter,
                                                                                                                grandChildCounts);
                // The owner ID comes from the query type's Owner when it has one; without a source
                // entity, it comes from the parent entity instead.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }


            // This conversion also runs for a null source, so QueryProperties is built from the
            // empty list in that case.
            resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryPropertyViewData>(session, queryProperties, depth, filter);
        }
    }
}
