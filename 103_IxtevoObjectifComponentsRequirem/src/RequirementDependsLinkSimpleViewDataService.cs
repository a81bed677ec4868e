/*
 * Fills a lightweight view of a requirement dependency link, from either a live link or a revision
 * of it, with its drawing data (waypoints and edge join kind) and with the ids of related objects.
 * The related objects are the linked relationship, that relationship's stereotype and, for live
 * links only, the owning diagram. Nothing nested is queried, so the result never depends on depth
 * or filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
	public class RequirementDependsLinkSimpleViewDataService
		: EntityAndRevisionViewDataServiceBase<RequirementDependsLinkSimpleViewData, RequirementDependsLink, RequirementDependsLinkRevision> {

		/// <summary>
		/// There are three cases. A present link copies its fields. A missing link with a parent
		/// only records the parent's id as OwnerEntityId. If both are null, the view data is left
		/// untouched.
		/// </summary>
		protected override void CopyFromEntity(
				RiaSession session,
				RequirementDependsLinkSimpleViewData resultViewData,
				Object parentEntity,
				RequirementDependsLink sourceEntity,
				Type entityType,
				Int32 depth,
				IEnumerable<Filter> filter) {
			if (sourceEntity != null) {
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				if (sourceEntity.DependsReqRship != null) {
					// The stereotype shown is the relationship's, not the link's own. A
					// relationship without a stereotype leaves StereoTypeId and StereoTypeName
					// unset, but DependsReqRshipId is still filled.
					if ( sourceEntity.DependsReqRship.Instance.StereoType != null ) {
						resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.DependsReqRship.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.DependsReqRship.Instance.StereoType.Name;
					}
					resultViewData.DependsReqRshipId = session.GetEntityId(sourceEntity.DependsReqRship);
				}
				// A requirements diagram wins over a block diagram if both are set. With neither
				// set, OwnerEntityId stays unset.
				if (sourceEntity.RequirementsDiagram != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.RequirementsDiagram);
				} else if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.BlockDiagram);
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}
		}

		/// <summary>
		/// This is the same mapping for a revision, except that OwnerEntityId is never set, either
		/// from a diagram or from the parent. A null revision leaves the view data untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(
				RiaSession session,
				RequirementDependsLinkSimpleViewData resultViewData,
				Object parentEntity,
				RequirementDependsLinkRevision sourceEntity,
				Int32 depth,
				IEnumerable<Filter> filter) {
			if (sourceEntity != null) {
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				if (sourceEntity.DependsReqRship != null) {
					if ( sourceEntity.DependsReqRship.Instance.StereoType != null ) {
						resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.DependsReqRship.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.DependsReqRship.Instance.StereoType.Name;
					}
					resultViewData.DependsReqRshipId = session.GetEntityId(sourceEntity.DependsReqRship);
				}
			}
		}
	}
}
