/*
 * Populates the simple view-data of a GoalOwnsLink from the live link or from a revision of it. It
 * copies the waypoints as a string, the current edge join kind and, if a stereotype exists, that
 * stereotype's id and name. Both overrides only assign properties on the resultViewData they
 * receive. The owner id is set solely on the live path, from the goal diagram when a link is
 * given, and from parentEntity otherwise.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class GoalOwnsLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsLinkSimpleViewData, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOwnsLinkRevision>
	{
		/// <summary>
		/// Sets values only on resultViewData. When sourceEntity and parentEntity are both null,
		/// the method returns without changing it.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, GoalOwnsLinkSimpleViewData resultViewData, object parentEntity, GoalOwnsLink sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			if (null != sourceEntity)
			{
				//[Generated:Begin.CopyFromEntity:504bc246]
				// 'Derived' properties from the 'Simple' view-data are output with specialized methods when necessary.
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				// With no stereotype, the id and name fields are skipped and keep the values
				// resultViewData had before the call.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// The owner id is taken from the goal diagram. A link without one ends with no
				// OwnerEntityId, since the parent fallback is only for a missing link.
				if (null != sourceEntity.GoalDiagram)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
				}
				//[Generated:End.CopyFromEntity:504bc246]
			}
			else if (null != parentEntity)
			{
				// We need to copy the parent entity identifier to the view-data, to be able to verify rights.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		/// <summary>
		/// Copies the revision's waypoints, join kind and stereotype just as the live path does.
		/// OwnerEntityId is never written here and parentEntity is unused, so passing a null
		/// revision changes nothing.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, GoalOwnsLinkSimpleViewData resultViewData, object parentEntity, GoalOwnsLinkRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			if (null != sourceEntity)
			{
				//[Generated:Begin.CopyFromEntityRevision:80b85844]
				// 'Derived' properties from the 'Simple' view-data are output with specialized methods when necessary.
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				//[Generated:End.CopyFromEntityRevision:80b85844]
			}
		}
	}
}
