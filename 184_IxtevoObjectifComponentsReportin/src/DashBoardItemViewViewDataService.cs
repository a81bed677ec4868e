/*
 * Maps dashboard views to item view data and back, and creates new views. Reading an existing view
 * first resolves its dashboard item through DashBoardItemFactory. When that item names a
 * calculation type, the calculation is resolved and its view data is queried at depth 0; either
 * lookup failing throws. The plain fields, context element and owner id are copied afterwards.
 * Creating with view data gives the view an empty name and a stereotype looked up in the view's
 * element context.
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
	public class DashBoardItemViewViewDataService : EntityViewDataServiceBase<DashBoardItemViewViewData, DashBoardView>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardItemViewViewData resultViewData,
			object parentEntity, DashBoardView sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// SetItemInfos runs before any field is copied, so an unknown item type name or a
			// missing calculation aborts the whole read.
			if (sourceEntity != null)
				SetItemInfos(session, resultViewData, sourceEntity);

			if (sourceEntity != null)
			{
				// Only at depth 1 is the view's entity id fetched and passed to
				// GetGrandChildCounts; deeper reads skip both.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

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
		/// The item is requested with DashBoardItemDetailedType.Undefined, so only the type name
		/// selects it. The calculation is looked up by the full name of the type the item reports.
		/// An item reporting no calculation type leaves Calculation untouched.
		/// </summary>
		private static void SetItemInfos(RiaSession session, DashBoardItemViewViewData resultViewData,
			DashBoardView sourceEntity)
		{
			if (!DashBoardItemFactory.TryGetDashBoardItem(session, sourceEntity.DashBoardItemTypeName,
				DashBoardItemDetailedType.Undefined, out IDashBoardItem dashboardItem))
			{
				throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
			}

			Type calculationType = dashboardItem.GetDashBoardCalculation();
			if (calculationType != null)
			{
				if (!DashBoardCalculationFactory.TryGetDashBoardCalculation(calculationType.FullName,
					out IDashBoardCalculation calculation))
				{
					throw new Exception("_MESSAGE_|DashBoardService_Exception_CalculationNull");
				}

				resultViewData.Calculation =
					ViewDataServiceFactory.QueryViewData<DashBoardCalculationViewData>(session, calculation, 0);
			}
		}

		protected override void CopyToEntity(RiaSession session, DashBoardView targetEntity,
			DashBoardItemViewViewData sourceViewData)
		{
			targetEntity.DashBoardItemTypeName = sourceViewData.DashBoardItemTypeName;
			targetEntity.Position = sourceViewData.Position;
			targetEntity.GroupId = sourceViewData.GroupId;
			targetEntity.Instance.Name = sourceViewData.Name;
			var oldContextElementId = targetEntity.ContextElement == null ? null : EntityService.GetEntityId(session, targetEntity.ContextElement);
			// A null incoming id clears the context element, and an id that differs even ignoring
			// version loads the new element. An identical id renames and saves the existing one,
			// and a version-only mismatch failing == throws MultiUserException EntityDeleted.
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
		/// Wrapped parents are unwrapped and resolved again; a non-null parent of any other kind
		/// yields null.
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
			DashBoardItemViewViewData sourceViewData)
		{
			// This overload builds on this class's own two-argument CreateEntity rather than the
			// base one.
			var result = CreateEntity(session, parentEntity);
			result.Name = string.Empty;
			// The element context is read only after the view has been attached to its parent, and
			// the stereotype is looked up for that context under the name DashBoardView.
			result.StereoType = session.GetContextOrGlobalStereoType(nameof(DashBoardView), result.Instance.GetElementContext(session));
			return result;
		}
	}
}
