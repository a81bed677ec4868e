/*
 * Builds view data for an activity diagram referenced from a view group item, and supplies the
 * diagrams for that item's ReferencedElements extension point. LoadExtendingEntities yields each
 * referenced diagram paired with ViewGroupItemReferencedActivityDiagramViewData as its view data
 * type. CopyFromEntity then fills one such view data per diagram, using the session for id lookups
 * and nested view-data queries.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using System;
	using System.Collections.Generic;

	public class ViewGroupItemReferencedActivityDiagramViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedActivityDiagramViewData, ActivityDiagram>
	{
		#region Protected Methods

		protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedActivityDiagramViewData resultViewData, object parentEntity, ActivityDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Null-conditional access means a missing entity or Instance simply skips the
			// hierarchy, so this can run before the null check below.
			var stereoType = sourceEntity?.Instance?.StereoType;

			if (stereoType != null)
			{
				resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				// Grandchild counts are requested with the diagram's id only when depth is 1.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The element state is a nested view data that the factory builds from the
				// diagram's Instance, passing on the same entity type, depth and filter.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);


				if (sourceEntity.Activity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Activity);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// With no source entity, the state view is initialised from parentEntity instead
				// of being queried, so the result still carries one.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		#endregion

		#region Public static methods

		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// All three name checks must match for anything to be yielded; otherwise the sequence
			// is empty. Because && short-circuits, parentEntity.GetType runs only after the
			// view-data type and extension point match. As an iterator, the method does none of
			// this until the result is enumerated.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
			{
				var @this = (AbstractDomainEntityWrapper)parentEntity;
				foreach (var referencedElement in GetItems<ActivityDiagram>(session, @this.GetDomainDependencyServer<ActivityDiagram>(session), "DomainDependencyServer", filter))
				{
					yield return new KeyValuePair<object, Type>(referencedElement, typeof(ViewGroupItemReferencedActivityDiagramViewData));
				}
				yield break;
			}
		}

		#endregion
	}
}
