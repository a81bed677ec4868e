/*
 * Maps spec hierarchy entities to view data and back, and creates new ones under a given parent.
 * Reading copies the name, stereotype, requirement, position and owner ids, then recurses into
 * child hierarchies as the same view data type at the same depth. Writing updates the name,
 * stereotype and position, saves the entity, and then reconciles its owned child list. Position
 * writes follow a multi-user rule: a different id swaps the position, an equal id updates it in
 * place, and a match only ignoring version raises a lock exception.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;


namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    
    public class SystemSpecHierarchyViewDataService : EntityViewDataServiceBase<SystemSpecHierarchyViewData, SpecHierarchy>
    {
        protected override void CopyFromEntity(RiaSession session, SystemSpecHierarchyViewData resultViewData, object parentEntity, 
            SpecHierarchy sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            // if sourceEntity is null -> root item
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                // Stays null except at depth 1. At that depth the grandchild counts for this
                // entity are loaded and handed to the child collection query below.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name ;
                if (sourceEntity.Requirement != null)
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                // The position id and value are set only when the instance has an element
                // position; otherwise both are left untouched.
                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }
                // The stereotype id and name are likewise set only when the instance carries a
                // stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Children are first taken from SpecHierarchies under that property name and the
                // filter. They are then converted as SystemSpecHierarchyViewData, so the tree
                // recurses through this same view data type.
                var specHierarchyViewDataCollection =
                    GetItems(session, sourceEntity.SpecHierarchies, "SpecHierarchies", filter);
                //The Depth and Filter of the type is the same as the Depth and Filter of the service.
                resultViewData.SpecHierarchies =
                    ViewDataServiceFactory.QueryViewDataCollection<SystemSpecHierarchyViewData>(session, specHierarchyViewDataCollection, depth, filter, grandChildCounts);
                // The specification wins over the parent hierarchy as owner. For a null source,
                // the id of parentEntity is used instead.
                if (sourceEntity.Specification != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Specification);
                else if (sourceEntity.ParentSpecHierarchy != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSpecHierarchy);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        protected override void CopyToEntity(RiaSession session, SpecHierarchy targetEntity, SystemSpecHierarchyViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType =
                    EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // Null when the instance has no position yet; it is compared below with the incoming
            // id.
            var currentPositionId = targetEntity.Instance.ElementPosition == null
                ? null
                : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            // There are four cases. No incoming id clears the position. An id that differs even
            // ignoring version loads that other position. An id equal to the current one under ==
            // keeps the position and writes the new Position value. An id that matches only when
            // version is ignored raises a MultiUserException.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentPositionId))
            {
                targetEntity.Instance.ElementPosition =
                    EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (currentPositionId == sourceViewData.ElementPositionId)
            {
                // Only the Position number changes, and the position object is saved by its own
                // call, apart from the hierarchy saved below.
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.ElementLockByAnotherUser);
            }
            // The hierarchy's own changes go into the session before its owned children are
            // reconciled against the view data's SpecHierarchies.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.SpecHierarchies, sourceViewData.SpecHierarchies);
        }

        /// <summary>
        /// The parent's type decides which link the new hierarchy gets: a specification sets
        /// Specification, a hierarchy sets ParentSpecHierarchy, and an element sets the instance's
        /// Parent. A domain entity wrapper is unwrapped and the call repeats on its instance. Any
        /// other parent type yields null.
        /// </summary>
        protected override SpecHierarchy CreateEntity(RiaSession session, object parentEntity)
        {
            SpecHierarchy entity = null;
            if (parentEntity is Specification)
            {
                Specification parent = (Specification)parentEntity;
                entity = new SpecHierarchy(session);
                entity.Specification = parent;
            }
            else if (parentEntity is SpecHierarchy)
            {
                SpecHierarchy parent = (SpecHierarchy)parentEntity;
                entity = new SpecHierarchy(session);
                entity.ParentSpecHierarchy = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new SpecHierarchy(session);
                entity.Instance.Parent = parent;
            } else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion lets a wrapped specification, hierarchy or element go through the same
                // checks as an unwrapped one.
                entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
