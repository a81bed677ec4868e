/*
 * Fills a ContextActorLink simple view data either from a live link or from a revision of one, and
 * supplies such links as extra children of a system context diagram. CopyFromEntity and
 * CopyFromEntityRevision copy the same waypoint, edge-join and stereotype fields. Only the live
 * path sets OwnerEntityId. LoadExtendingEntities compares the parent view data type, the extension
 * point name and the parent's runtime type against full-name strings. It then yields each filtered
 * diagram child, paired with the view data type used to show it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class ContextActorLinkSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<ContextActorLinkSimpleViewData, ContextActorLink, ContextActorLinkRevision>
    {
protected override void CopyFromEntity(
			RiaSession session,
			ContextActorLinkSimpleViewData resultViewData,
			object parentEntity,
			ContextActorLink sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
// When the link is null, only the owner id is filled, and it comes from the parent, so the view
// data still points at its container.
if(sourceEntity != null)
{
						resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				// Stereotype id and name are set together, and both stay at their defaults when
				// the link has no stereotype.
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// A link without a system context diagram leaves OwnerEntityId unset, because the
				// parent fallback below runs only for a null link.
				if (sourceEntity.SystemContextDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
				}
			}
				else if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
		}

		protected override void CopyFromEntityRevision(
			RiaSession session,
			ContextActorLinkSimpleViewData resultViewData,
			object parentEntity,
			ContextActorLinkRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter)
		{
// A null revision leaves the view data untouched, and no owner id is set on this path in any case.
if(sourceEntity != null)
{
						resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}

		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
			RiaSession session,
			Type parentViewDataType,
			string extensionPointName,
			object parentEntity,
			IEnumerable<Filter> filter)
		{
// All three checks must hold, and parentEntity must be non-null here since its runtime type is
// read.
if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramSimpleViewData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
{
	var parentItem = (AbstractDomainEntityWrapper) parentEntity;
	// Children come from GetItems with the member name and filter, and are yielded lazily, so
	// nothing is loaded until the caller enumerates.
	foreach (var item in GetItems<ContextActorLink>(session, parentItem.GetDiagramChildWrappers<ContextActorLink>(session), "DiagramChildWrappers", filter))
	{
			yield return new KeyValuePair<object, Type>(item, typeof (ContextActorLinkSimpleViewData));
	}
}
// The parent type names in the two blocks differ, so for a given parent at most one block yields.
if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramSimpleViewData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")
{
	var parentItem = (AbstractDomainEntityWrapperRevision) parentEntity;
	foreach (var item in GetItems<ContextActorLinkRevision>(session, parentItem.GetDiagramChildWrappers<ContextActorLinkRevision>(session), "DiagramChildWrappers", filter))
	{
			yield return new KeyValuePair<object, Type>(item, typeof (ContextActorLinkSimpleViewData));
	}
}
		}
	}
}
