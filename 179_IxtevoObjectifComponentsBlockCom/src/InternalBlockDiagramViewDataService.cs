/*
 * Fills an InternalBlockDiagramViewData either from a live InternalBlockDiagram or from one of its
 * revisions. Both paths copy the name, the stereotype id, name and hierarchy, a
 * current-element-state view, and a lazily loaded collection of extending children registered
 * under "AdditionalChildren". Depth decides how those children are loaded: above zero they are
 * loaded directly, otherwise precomputed child counts are passed along. Only the live-entity path
 * sets OwnerEntityId, and only it initialises a blank state view when no source entity is given.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class InternalBlockDiagramViewDataService : EntityAndRevisionViewDataServiceBase<InternalBlockDiagramViewData, InternalBlockDiagram, InternalBlockDiagramRevision>
	{
		protected override void CopyFromEntity(RiaSession session, InternalBlockDiagramViewData resultViewData, object parentEntity, InternalBlockDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			int depth2 = Math.Max(0, depth - 1);
			IEnumerable<KeyValuePair<object, Type>> source = new List<KeyValuePair<object, Type>>();
			Dictionary<string, long> dictionary = null;
			// With depth above zero the extending entities are loaded without counts and
			// dictionary stays null. With depth zero or less, the stored counts in childCounts are
			// used instead.
			if (sourceEntity != null && depth > 0)
			{
				source = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
			}
			else if (sourceEntity != null)
			{
				// On this path childCounts is dereferenced, so it must be non-null whenever a
				// source entity is given at depth zero or less.
				dictionary = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
				source = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
			}
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are looked up only when depth is exactly 1. At any other
				// depth, null is handed to QueryLazyViewDataCollection below.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Unlike the collection query, this call passes entityType along with the
				// unreduced depth.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, source, depth, filter, grandChildCounts, dictionary);
				// The early return only skips the end of the method. If Block is null,
				// OwnerEntityId is left at its default.
				if (sourceEntity.Block != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
					return;
				}
			}
			else
			{
				// With no source entity the view data is prepared for a new diagram under
				// parentEntity. OwnerEntityId stays unset if parentEntity is null as well.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// Same steps as CopyFromEntity but for a revision: OwnerEntityId is never set, and a null
		/// sourceEntity leaves resultViewData untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, InternalBlockDiagramViewData resultViewData, object parentEntity, InternalBlockDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			int num = Math.Max(0, depth - 1);
			IEnumerable<KeyValuePair<object, Type>> source = new List<KeyValuePair<object, Type>>();
			Dictionary<string, long> dictionary = null;
			if (sourceEntity != null && depth > 0)
			{
				source = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
			}
			else if (sourceEntity != null)
			{
				dictionary = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
				source = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
			}
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					// Here the id is taken from the revision object itself, not from a live
					// entity.
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// This overload takes no entity type, unlike the live-entity path.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, depth, filter);
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, source, depth, filter, grandChildCounts, dictionary);
			}
		}
	}
}
