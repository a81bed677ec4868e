/*
 * Maps a system context element, or one of its revisions, into dialog view data and writes edited
 * dialog data back onto the element. CopyFromEntity loads the dialog settings for the current
 * database user. It copies scalar fields from the element and its wrapped Instance, and asks the
 * view data factory for the nested element state and history views. When there is no element yet,
 * it initializes those nested views against the parent instead. CopyToEntity stores the dialog
 * settings before copying fields back and saving, and CreateEntity chooses the owner link from the
 * parent's runtime type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class SystemContextElementDialogDataService : EntityAndRevisionViewDataServiceBase<SystemContextElementDialogData, SystemContextElement, SystemContextElementRevision>
	{
		/// <summary>
		/// A null sourceEntity means a new element is being prepared, so only the owner id and
		/// empty nested views are filled, taken from parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SystemContextElementDialogData resultViewData, Object parentEntity, SystemContextElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// One level shallower than the incoming depth, clamped at zero: depth 3 gives 2, and
			// depth 0 or 1 both give 0.
			int modDepth = Math.Max(0, depth - 1);
			object modDialogSettings = null;

			var mDatabaseUser = session.GetDatabaseUser();
			// Settings are looked up by the database user and the runtime type of the view data,
			// and are loaded whether or not an element exists.
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, mDatabaseUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				// Grandchild counts are requested only for the top-level element, at depth 1,
				// using the element's own entity id.
				if (depth == 1)
				{
					EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, parentId);
				}

				resultViewData.Description = sourceEntity.Description;
				resultViewData.IsNotWithinContext = sourceEntity.IsNotWithinContext;
				resultViewData.Photo = sourceEntity.Photo;
				// The name is read from the wrapped Instance, not from the element itself.
				resultViewData.Name = sourceEntity.Instance.Name;

				// Nested views get the same depth and filter as this call, not the reduced depth.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				// A package owner takes precedence over a pattern owner; if neither is set,
				// OwnerEntityId is left unassigned.
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// InitViewData is used instead of QueryViewData because there is no instance to
				// query; the nested views are built from parentEntity.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
			}

			if (modDialogSettings != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, modDialogSettings, modDepth, filter);
			}
		}

		/// <summary>
		/// The order is settings, scalar fields, nested element state, then SaveOrUpdate, so the
		/// save covers every change made here.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, SystemContextElement targetEntity, SystemContextElementDialogData sourceViewData)
		{
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

			targetEntity.Description = sourceViewData.Description;
			targetEntity.IsNotWithinContext = sourceViewData.IsNotWithinContext;
			targetEntity.Photo = sourceViewData.Photo;
			targetEntity.Instance.Name = sourceViewData.Name;

			// A null Element view leaves the element state on the instance untouched.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The type checks run in order, so a parent that matches several of them, for example both
		/// IPackage and IElement, is attached as a package. A wrapper is unwrapped and the method
		/// recurses on its instance. A parent that matches none of the checks yields null.
		/// </summary>
		protected override SystemContextElement CreateEntity(RiaSession session, Object parentEntity)
		{
			SystemContextElement result = null;

			if (parentEntity is IPackage)
			{
				var parentPackage = (IPackage)parentEntity;
				result = new SystemContextElement(session);
				result.Parent = parentPackage;
			}
			else if (parentEntity is Pattern)
			{
				var parentPattern = (Pattern)parentEntity;
				result = new SystemContextElement(session);
				result.ParentAsPattern = parentPattern;
			}

			else if (parentEntity is IElement)
			{
				var parentElement = (IElement)parentEntity;
				result = new SystemContextElement(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recursion ends once the unwrapped instance matches a package, pattern or
				// element, or matches nothing.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// Unlike CopyFromEntity, this revision variant loads no dialog settings and sets no owner
		/// id, and nested views are queried without an entity type.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementDialogData resultViewData, Object parentEntity, SystemContextElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int modDepth = Math.Max(0, depth - 1);
			object modDialogSettings = null;

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, parentId);
				}

				resultViewData.Description = sourceEntity.Description;
				resultViewData.IsNotWithinContext = sourceEntity.IsNotWithinContext;
				resultViewData.Photo = sourceEntity.Photo;
				resultViewData.Name = sourceEntity.Instance.Name;

				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);
			}

			if (modDialogSettings != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, modDialogSettings, modDepth, filter);
			}
		}
	}
}
