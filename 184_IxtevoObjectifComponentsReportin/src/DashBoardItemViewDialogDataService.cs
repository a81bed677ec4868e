/*
 * Maps dashboard views to dialog view data and back, and creates new views under a parent.
 * CopyFromEntity takes pattern and organization membership and the owning pattern from the parent
 * dashboard when there is no source view yet, so a dialog for a new item still has its context.
 * CopyToEntity writes the fields back and reconciles the context element by id before saving. New
 * views are attached according to the kind of parent and get the global DashBoardView stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class DashBoardItemViewDialogDataService : EntityViewDataServiceBase<DashBoardItemViewDialogData, DashBoardView>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardItemViewDialogData resultViewData,
			object parentEntity, DashBoardView sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A DashBoard parent takes precedence over the source view for both membership flags,
			// even when a source view exists.
			if (parentEntity is DashBoard)
			{
				resultViewData.IsInPattern = CheckIsInPattern(((DashBoard) parentEntity).Instance);
				resultViewData.IsInOrganization = CheckIsInOrganization(session, ((DashBoard) parentEntity).Instance);
			}
			else if (sourceEntity != null)
			{
				resultViewData.IsInPattern = CheckIsInPattern(sourceEntity.Instance);
				resultViewData.IsInOrganization = CheckIsInOrganization(session, sourceEntity.Instance);
			}

			// The owning pattern comes from the parent dashboard's instance when there is no view,
			// otherwise from the view's own instance; both ids become null when no pattern is
			// found.
			if (sourceEntity == null)
			{
				var dashboard = parentEntity as DashBoard;
				if (dashboard != null)
				{
					IElement parentElement = dashboard.Instance;
					if (parentElement != null)
					{
						var pattern = parentElement.GetOwningPattern();
						resultViewData.OwningPatternId = pattern != null ? EntityService.GetEntityId(session, pattern) : null;
						resultViewData.OwningPatternHierarchicalId = pattern != null ? pattern.HierarchicalOwnerId : null;
					}
				}
			}
			else
			{
				var pattern = sourceEntity.Instance.GetOwningPattern();
				resultViewData.OwningPatternId = pattern != null ? EntityService.GetEntityId(session, pattern) : null;
				resultViewData.OwningPatternHierarchicalId = pattern != null ? pattern.HierarchicalOwnerId : null;
			}

			// OwnerEntityId points to the view's dashboard for an existing view, or to the parent
			// entity for a new one.
			if (sourceEntity != null)
			{
				resultViewData.DashBoardItemTypeName = sourceEntity.DashBoardItemTypeName;
				resultViewData.Position = sourceEntity.Position;
				resultViewData.GroupId = sourceEntity.GroupId;
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.ContextElement != null)
				{
					resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
					resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
				}

				if (sourceEntity.DashBoard != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DashBoard);
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Walks up the Owner chain recursively and stops at the first Pattern owner; the element
		/// itself being a Pattern does not count. Example: an element whose owner's owner is a
		/// Pattern yields true on the second call, and a chain reaching a null owner yields false.
		/// </summary>
		private bool CheckIsInPattern(IElement element)
		{
			if (element == null || element.Owner == null)
			{
				return false;
			}
			else if (element.Owner is Pattern)
			{
				return true;
			}
			else
			{
				return CheckIsInPattern(element.Owner);
			}
		}

		/// <summary>
		/// A null element gives false; otherwise the result is true only when the element's context
		/// resolved for the session is an Organization.
		/// </summary>
		private bool CheckIsInOrganization(RiaSession session, IElement element)
		{
			if (element == null)
			{
				return false;
			}
			else
			{
				var context = element.GetElementContext(session);
				return context is Organization;
			}
		}

		protected override void CopyToEntity(RiaSession session, DashBoardView targetEntity,
			DashBoardItemViewDialogData sourceViewData)
		{
			targetEntity.DashBoardItemTypeName = sourceViewData.DashBoardItemTypeName;
			targetEntity.Position = sourceViewData.Position;
			targetEntity.GroupId = sourceViewData.GroupId;
			targetEntity.Instance.Name = sourceViewData.Name;
			var oldContextElementId = targetEntity.ContextElement == null ? null : EntityService.GetEntityId(session, targetEntity.ContextElement);
			// A null incoming id clears the context element, and an id that differs even ignoring
			// version loads the new element. An identical id keeps the element, renames it and
			// saves it; ids equal ignoring version that fail == throw MultiUserException
			// EntityDeleted.
			if (sourceViewData.ContextElementId == null)
			{
				targetEntity.ContextElement = null;
			}
			else if (!sourceViewData.ContextElementId.EqualsIgnoreVersion(oldContextElementId))
			{
				targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);
			}
			else if (oldContextElementId == sourceViewData.ContextElementId)
			{
				targetEntity.ContextElement.Name = sourceViewData.ContextElementName;
				session.SaveOrUpdate(targetEntity.ContextElement);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Wrapped parents are unwrapped with GetInstance and passed through this method again. A
		/// non-null parent of any other kind yields null.
		/// </summary>
		protected override DashBoardView CreateEntity(RiaSession session, object parentEntity)
		{
			DashBoardView result = null;
			if (parentEntity is DashBoard)
			{
				var parentDashboard = (DashBoard) parentEntity;
				result = new DashBoardView(session);
				result.DashBoard = parentDashboard;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement) parentEntity;
				result = new DashBoardView(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return result;
		}

		protected override DashBoardView CreateEntity(RiaSession session, object parentEntity,
			DashBoardItemViewDialogData sourceViewData)
		{
			// The stereotype is the global one for DashBoardView, whatever the parent's context.
			var result = base.CreateEntity(session, parentEntity, sourceViewData);
			result.StereoType = session.GetGlobalStereoTypeByType(typeof(DashBoardView));
			return result;
		}
	}
}
