using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// Maps use-case diagrams and their revisions to the requirement node view, with name,
	/// stereotype and owner.
	/// </summary>
	public class RequirementUseCaseDiagramNodeUseCaseDiagramViewDataService :
			EntityAndRevisionViewDataServiceBase<RequirementUseCaseDiagramNodeUseCaseDiagramViewData, UseCaseDiagram, UseCaseDiagramRevision>
	{
		protected override void CopyFromEntity(RiaSession session, RequirementUseCaseDiagramNodeUseCaseDiagramViewData resultViewData, object parentEntity, UseCaseDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{			
			if (sourceEntity != null)
			{
				// the rest of the operations only apply to existing sourceEntities

				resultViewData.UseCaseDiagramName = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The owning package takes priority; the parent pattern is used only when there is
				// no package. With neither, the owner id stays unset.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				//Here to set a owner entity id for a new UseCaseDiagram created from its parent Pattern
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{
				// default: the parent entity was provided, but no source entity was provided
				// we need the owner entity id so we can check for the correct CRUD privileges

				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
		/// <summary>
		/// Revisions give name and stereotype only, with no owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, RequirementUseCaseDiagramNodeUseCaseDiagramViewData resultViewData, object parentEntity, UseCaseDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.UseCaseDiagramName = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}
	}	
}
