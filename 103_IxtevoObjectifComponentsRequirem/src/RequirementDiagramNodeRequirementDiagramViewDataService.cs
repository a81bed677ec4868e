/*
 * Maps a requirements diagram, or one of its revisions, into the view data for a diagram node: its
 * name, its stereotype and its owning entity. The base class calls the two copy methods. Both read
 * through the wrapped Instance, and only the live-entity path sets OwnerEntityId.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class RequirementDiagramNodeRequirementDiagramViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDiagramNodeRequirementDiagramViewData, RequirementsDiagram, RequirementsDiagramRevision>
	{
		protected override void CopyFromEntity(RiaSession session, RequirementDiagramNodeRequirementDiagramViewData resultViewData, object parentEntity, RequirementsDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				// Stereotype id and name are set together, and both stay untouched when the
				// diagram has no stereotype.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The owner comes from Package first. ParentAsPattern is used only when no package
				// is set, and with neither the owner id stays unset.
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
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Revisions fill only the name and the stereotype and derive no owner. A null revision
		/// leaves the view data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, RequirementDiagramNodeRequirementDiagramViewData resultViewData, object parentEntity, RequirementsDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}
	}
}
