/*
 * Maps QueryCommandItem entities to and from QueryCommandItemViewData within a RiaSession, as an
 * EntityViewDataServiceBase subclass. CopyFromEntity flattens the item and its related entities
 * into names and ids obtained from EntityService.GetEntityId. CopyToEntity writes the view data
 * back, resolving each id with EntityService.QueryEntity and saving through the session. The
 * three-argument CreateEntity relies on the two-argument overload to build an item attached to its
 * parent, then adds the global stereotype and initial field values. In CopyToEntity, comparing
 * position ids decides whether the element position is cleared, replaced, updated or rejected with
 * a version conflict.
 */
#region Using Directives

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class QueryCommandItemViewDataService : EntityViewDataServiceBase<QueryCommandItemViewData, QueryCommandItem>
    {
        /// <summary>
        /// Copies the plain fields first, then each optional reference only when it is present. A
        /// null reference leaves its view data fields at whatever values they already hold.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryCommandItemViewData resultViewData, object parentEntity, QueryCommandItem sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                
                resultViewData.CommandTypeFullName = sourceEntity.CommandTypeFullName;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.StereotypeOfDynamicHierarchicalQuery = sourceEntity.StereotypeOfDynamicHierarchicalQuery;
                if (sourceEntity.ReferencedForm != null)
                {
                    resultViewData.ReferencedFormFormExecutionKind = sourceEntity.ReferencedForm.FormExecutionKind;
                    resultViewData.ReferencedFormId = EntityService.GetEntityId(session, sourceEntity.ReferencedForm);
                    resultViewData.ReferencedFormName = sourceEntity.ReferencedForm.Name;
                }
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
                if (sourceEntity.CommandContextElement != null)
                {
                    resultViewData.CommandContextElementId = EntityService.GetEntityId(session, sourceEntity.CommandContextElement);
                    resultViewData.CommandContextElementName = sourceEntity.CommandContextElement.Name;
                }
                if (sourceEntity.DynamicHierarchicalQuery != null)
                {
                    resultViewData.DynamicHierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.DynamicHierarchicalQuery);
                    resultViewData.DynamicHierarchicalQueryName = sourceEntity.DynamicHierarchicalQuery.Name;
                }
                // OwnerEntityId comes from ParentQueryInstance when set, otherwise from
                // ParentHierarchicalQuery. The early return makes the query instance win when both
                // are set, and with neither set the owner id is not written.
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
                // With no source entity, only the owner id is filled, from the given parent; with
                // both null the view data is left as it is.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes view data onto an item and saves it, in a fixed order. A missing position is
        /// created first, then missing ids in the view data are back-filled from the entity,
        /// references are resolved, and finally the position is reconciled and the item saved.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, QueryCommandItem targetEntity, QueryCommandItemViewData sourceViewData)
        {
            if (targetEntity.Instance.ElementPosition == null)
            {
                // A transient item is saved in the session before SetPosition is called on it.
                if (targetEntity.IsEntityTransient)
                {
                    session.SaveOrUpdate(targetEntity);
                }

                // Negative positions are clamped, so a view data Position of -2 becomes
                // SetPosition(0), while 5 stays 5.
                targetEntity.Instance.SetPosition(Math.Max(0, sourceViewData.Position));
            }

            if (sourceViewData.ElementPositionId == null)
            {
                // Back-filling the id from the entity keeps the null-id branch below from clearing
                // the position when the view data carried none, such as a position just created
                // above.
                sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            }

            if (sourceViewData.StereoTypeId == null)
            {
                // Likewise, a missing stereotype id is taken from the entity, so the stereotype
                // lookup below uses the item's current stereotype id rather than a null id.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, targetEntity.Instance.StereoType);
            }

            // Plain fields are overwritten unconditionally, and each reference is replaced by
            // whatever QueryEntity finds for the id in the view data.
            targetEntity.CommandTypeFullName = sourceViewData.CommandTypeFullName;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.CommandContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.CommandContextElementId);
            targetEntity.ReferencedForm = EntityService.QueryEntity<Form>(session, sourceViewData.ReferencedFormId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.DynamicHierarchicalQuery = EntityService.QueryEntity<HierarchicalQuery>(session, sourceViewData.DynamicHierarchicalQueryId);
            targetEntity.StereotypeOfDynamicHierarchicalQuery = sourceViewData.StereotypeOfDynamicHierarchicalQuery;

            // Holds the id of the item's current position, or null when it has none. Compared with
            // the view data's id, it selects one of the four branches below.
            var currentPosId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            if (sourceViewData.ElementPositionId == null)
            {
                // A null id in the view data removes the position from the item.
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentPosId))
            {
                // An id that does not match under EqualsIgnoreVersion swaps in that other
                // position, loaded from the session.
                targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (currentPosId == sourceViewData.ElementPositionId)
            {
                // The ids are equal under ==, so only the ordinal is updated and the position
                // entity itself is saved.
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                // Reached when EqualsIgnoreVersion matches but == does not, which is reported as
                // an EntityVersionConflict.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The item is saved in every branch that does not throw.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a new item for parentEntity from view data. The two-argument overload creates and
        /// attaches the item; this method then sets the global stereotype for QueryCommandItem, the
        /// query links and three view data fields.
        /// </summary>
        protected override QueryCommandItem CreateEntity(RiaSession session, object parentEntity, QueryCommandItemViewData sourceViewData)
        {
            // newInstance is null when parentEntity matches none of the overload's types, and the
            // stereotype assignment on the next line then throws a NullReferenceException.
            var newInstance = CreateEntity(session, parentEntity);
            newInstance.StereoType = session.GetGlobalStereoTypeByType(typeof(QueryCommandItem));

            // Each parent link set by the overload is mirrored into the matching QueryInstance or
            // HierarchicalQuery property.
            if (newInstance.ParentQueryInstance != null)
            {
                newInstance.QueryInstance = newInstance.ParentQueryInstance;
            }
            if (newInstance.ParentHierarchicalQuery != null)
            {
                newInstance.HierarchicalQuery = newInstance.ParentHierarchicalQuery;
            }

            newInstance.CommandTypeFullName = sourceViewData.CommandTypeFullName;
            newInstance.Name = sourceViewData.Name;
            newInstance.CommandContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.CommandContextElementId);

            return newInstance;
        }

        /// <summary>
        /// Creates an item bound to parentEntity by its runtime type, checked in order so the first
        /// match decides. QueryInstance and HierarchicalQuery become the parent query, and an
        /// IElement becomes Instance.Parent. An IDomainEntityWrapper is unwrapped with GetInstance
        /// and passed through this method again, so a wrapper around a QueryInstance ends in the
        /// first branch.
        /// </summary>
        protected override QueryCommandItem CreateEntity(RiaSession session, object parentEntity)
        {
            QueryCommandItem newInstance = null;

            if (parentEntity is QueryInstance)
            {
                var queryInstance = (QueryInstance)parentEntity;
                newInstance = new QueryCommandItem(session);
                newInstance.ParentQueryInstance = queryInstance;
            }
            else if (parentEntity is HierarchicalQuery)
            {
                var hq = (HierarchicalQuery)parentEntity;
                newInstance = new QueryCommandItem(session);
                newInstance.ParentHierarchicalQuery = hq;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                newInstance = new QueryCommandItem(session);
                newInstance.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A null parentEntity fails every is test and reaches parentEntity.GetType() in
                // the condition above, which throws NullReferenceException.
                newInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null is returned for any non-null parent of an unmatched type, such as a string.
            return newInstance;
        }
    }
}
