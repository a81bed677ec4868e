/*
 * Maps a Goal or a GoalRevision to a dialog view that lists its child descriptive links, and
 * writes edited links back. Reading passes ChildGoalDescriptiveLinks through GetItems, then has
 * the factory build one GoalDescriptiveLinkViewData per link; only the live path also records the
 * owning entity. Writing saves the goal before handing its owned link list to the factory.
 * CreateEntity attaches a new goal to a package, pattern or element parent, and unwraps wrapper
 * parents and retries recursively.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System.Collections;
	using GoalEntityWrapperRevisions;
    using GoalEntityWrapper;

	using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

	public class GoalDialogGoalDescriptiveLinksViewDataService : EntityAndRevisionViewDataServiceBase<GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData, GoalEntityWrapper.Goal, GoalEntityWrapperRevisions.GoalRevision>
	{
		public GoalDialogGoalDescriptiveLinksViewDataService()
		{
		}

		protected override bool IgnoreVersionConflicts
		{
			get
			{
				return true;
			}
		}

		protected override void CopyFromEntity(RiaSession session, GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData resultViewData, object parentEntity, GoalEntityWrapper.Goal sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int nextDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are looked up only when depth is exactly 1; at any other depth
				// null is passed to the collection query.
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
				}

                // GetItems receives the link collection, its member name and the filter, and only
                // its result is mapped into view datas.
                IEnumerable<GoalEntityWrapper.GoalDescriptiveLink> children =
                    GetItems<GoalEntityWrapper.GoalDescriptiveLink>(session, sourceEntity.ChildGoalDescriptiveLinks, "ChildGoalDescriptiveLinks", filter);
                // The full depth, not nextDepth, is passed on to the collection query, together
                // with any grandchild counts.
                resultViewData.ChildGoalDescriptiveLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalViewDatas.GoalDescriptiveLinkViewData>(session,
                    children, depth, filter, grandChildCounts);
				// Package takes precedence as owner over ParentAsPattern; a goal with neither
				// leaves OwnerEntityId unset.
				if (sourceEntity.Package != null)
				{ 
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{ 
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{ 
				// With no source goal, the owner is taken from parentEntity; if both are null,
				// nothing is set.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

        protected override void CopyFromEntityRevision(RiaSession session, GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData resultViewData, object parentEntity, GoalEntityWrapperRevisions.GoalRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int nextDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// The revision path mirrors the live one for the link list but sets no
				// OwnerEntityId.
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
				}

                IEnumerable<GoalDescriptiveLinkRevision> children =
                    GetItems<GoalDescriptiveLinkRevision>(session, sourceEntity.ChildGoalDescriptiveLinks, "ChildGoalDescriptiveLinks", filter);
                resultViewData.ChildGoalDescriptiveLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalViewDatas.GoalDescriptiveLinkViewData>(session,
                    children, depth, filter, grandChildCounts);
			}
		}

        protected override void CopyToEntity(RiaSession session, GoalEntityWrapper.Goal targetEntity, GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData sourceViewData)
		{
            // The goal is saved first, so it is persisted in the session before its owned links
            // are processed against it.
            session.SaveOrUpdate(targetEntity);
            // The goal's own link collection and the view's edited ChildGoalDescriptiveLinks list
            // go to SaveOwnedEntityList, with the goal passed as owner.
            ViewDataServiceFactory.SaveOwnedEntityList<GoalEntityWrapper.GoalDescriptiveLink, GoalViewDatas.GoalDescriptiveLinkViewData>(session, targetEntity, targetEntity.ChildGoalDescriptiveLinks, sourceViewData.ChildGoalDescriptiveLinks);
        }

		protected override GoalEntityWrapper.Goal CreateEntity(RiaSession session, object parentEntity)
		{
			GoalEntityWrapper.Goal entity = null;
			// The parent checks run in order, so a parent that is both an IPackage and a Pattern
			// or IElement is attached through Package.
			if (parentEntity is IPackage)
			{
				var castedParentEntity = (IPackage)parentEntity;
				entity = new GoalEntityWrapper.Goal(session);
				entity.Package = castedParentEntity;
			}
			else if (parentEntity is Pattern)
			{
				var castedParentEntity = (Pattern)parentEntity;
				entity = new GoalEntityWrapper.Goal(session);
				entity.ParentAsPattern = castedParentEntity;
			}
			else if (parentEntity is IElement)
			{
				var castedParentEntity = (IElement)parentEntity;
				entity = new GoalEntityWrapper.Goal(session);
				// For an element parent, the link to the parent is set on the underlying Instance
				// rather than on a wrapper property.
				entity.Instance.Parent = castedParentEntity;
            }
            // Try to traverse the parent entities
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper that matches none of the cases above is unwrapped via GetInstance and
                // tried again; a non-wrapper parent that matches nothing yields null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
		}

	}
}
