/*
 * Converts QueryPatternItem entities to QueryPatternItemViewData and back for a RiaSession, as an
 * EntityViewDataServiceBase subclass. Reading flattens the item's name, position, stereotype,
 * referenced pattern, context element and owner into names and ids. Writing resolves those ids
 * back to entities with EntityService.QueryEntity and saves through the session. New items come
 * from the two-argument CreateEntity, which attaches the item to its parent by type; the
 * three-argument overload then fills in the stereotype, query links and view data fields.
 */
#region Using Directives

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class QueryPatternItemViewDataService : EntityViewDataServiceBase<QueryPatternItemViewData, QueryPatternItem>
    {
        /// <summary>
        /// Optional references are copied only when present, so a null reference leaves the
        /// matching view data fields untouched rather than clearing them.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryPatternItemViewData resultViewData, object parentEntity, QueryPatternItem sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ReferencedPattern != null)
                {
                    resultViewData.ReferencedPatternId = EntityService.GetEntityId(session, sourceEntity.ReferencedPattern);
                    resultViewData.ReferencedPatternName = sourceEntity.ReferencedPattern.Name;
                }
                if (sourceEntity.PatternContextElement != null)
                {
                    resultViewData.PatternContextElementId = EntityService.GetEntityId(session, sourceEntity.PatternContextElement);
                    resultViewData.PatternContextElementName = sourceEntity.PatternContextElement.Name;
                }
                // Owner priority is ParentQueryInstance first, then ParentHierarchicalQuery. When
                // neither is set, the owner id is not written.
                if (sourceEntity.ParentQueryInstance != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentQueryInstance);
                    return;
                }
                if (sourceEntity.ParentHierarchicalQuery != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentHierarchicalQuery);
                    return;
                }
            }
            else if (parentEntity != null)
            {
                // A null source entity yields only an owner id taken from parentEntity; with both
                // null nothing is copied.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Order matters here. A position must exist before missing ids are back-filled, and that
        /// back-fill runs before references are reassigned and the position is reconciled.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, QueryPatternItem targetEntity, QueryPatternItemViewData sourceViewData)
        {
            if (targetEntity.Instance.ElementPosition == null)
            {
                // A transient item is saved before a position is set on it.
                if (targetEntity.IsEntityTransient)
                {
                    session.SaveOrUpdate(targetEntity);
                }

                // Math.Max keeps the position non-negative, so -1 becomes 0 and 3 stays 3.
                targetEntity.Instance.SetPosition(Math.Max(0, sourceViewData.Position));
            }

            if (sourceViewData.ElementPositionId == null)
            {
                // Without this back-fill, view data with no position id would reach the branch
                // below that sets ElementPosition to null, dropping a position created a few lines
                // earlier.
                sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            }

            if (sourceViewData.StereoTypeId == null)
            {
                // Filling the stereotype id from the entity makes the later lookup use the item's
                // current stereotype id when the view data has none.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, targetEntity.Instance.StereoType);
            }

            // The name is overwritten, and the context element, referenced pattern and stereotype
            // are reloaded by id through QueryEntity.
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.PatternContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.PatternContextElementId);
            targetEntity.ReferencedPattern = EntityService.QueryEntity<Pattern>(session, sourceViewData.ReferencedPatternId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // currentPosId is null when the item has no position. Against the view data id it
            // selects a branch: a null id clears, no EqualsIgnoreVersion match replaces, ==
            // updates the ordinal, and anything else throws.
            var currentPosId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentPosId))
            {
                targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (currentPosId == sourceViewData.ElementPositionId)
            {
                // Only the ordinal changes here, and the position entity is saved itself,
                // separately from the item saved at the end.
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                // An EqualsIgnoreVersion match that is not equal under == ends in an
                // EntityVersionConflict.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates and initialises a new item from view data. The two-argument overload returns
        /// null for an unmatched parent, in which case the stereotype assignment below throws
        /// NullReferenceException.
        /// </summary>
        protected override QueryPatternItem CreateEntity(RiaSession session, object parentEntity, QueryPatternItemViewData sourceViewData)
        {
            var newInstance = CreateEntity(session, parentEntity);
            // The new item is given the global stereotype registered for QueryPatternItem.
            newInstance.StereoType = session.GetGlobalStereoTypeByType(typeof(QueryPatternItem));

            // The parent query set by the overload is mirrored into QueryInstance or
            // HierarchicalQuery.
            if (newInstance.ParentQueryInstance != null)
            {
                newInstance.QueryInstance = newInstance.ParentQueryInstance;
            }
            if (newInstance.ParentHierarchicalQuery != null)
            {
                newInstance.HierarchicalQuery = newInstance.ParentHierarchicalQuery;
            }

            // Name, context element and referenced pattern are taken from the view data; no
            // position is set here.
            newInstance.Name = sourceViewData.Name;
            newInstance.PatternContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.PatternContextElementId);
            newInstance.ReferencedPattern = EntityService.QueryEntity<Pattern>(session, sourceViewData.ReferencedPatternId);

            return newInstance;
        }

        /// <summary>
        /// Dispatches on the parent's runtime type, and the first match wins. QueryInstance or
        /// HierarchicalQuery becomes the parent query, IElement becomes Instance.Parent, and an
        /// IDomainEntityWrapper is unwrapped and dispatched again.
        /// </summary>
        protected override QueryPatternItem CreateEntity(RiaSession session, object parentEntity)
        {
            QueryPatternItem newInstance = null;

            if (parentEntity is QueryInstance)
            {
                var queryInstance = (QueryInstance)parentEntity;
                newInstance = new QueryPatternItem(session);
                newInstance.ParentQueryInstance = queryInstance;
            }
            else if (parentEntity is HierarchicalQuery)
            {
                var hq = (HierarchicalQuery)parentEntity;
                newInstance = new QueryPatternItem(session);
                newInstance.ParentHierarchicalQuery = hq;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                newInstance = new QueryPatternItem(session);
                newInstance.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A null parentEntity throws from GetType() in the condition above. A wrapper
                // around an instance of an unmatched type makes the recursive call return null.
                newInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null for any other parent type.
            return newInstance;
        }
    }
}
