/*
 * Fills a diagram node view data for a use case extension point, from either a live entity or a
 * revision. Both paths copy the name, the stereotype id and name, and the stereotype hierarchy
 * taken from GetStereoTypeHierarchy. Only the live entity path also sets the owner id, taken from
 * the owning use case or, when there is no entity, from the parent.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseNodeExtensionPointViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseNodeExtensionPointViewData, UseCaseExtensionPoint, UseCaseExtensionPointRevision>
	{
		protected override void CopyFromEntity(RiaSession session, UseCaseNodeExtensionPointViewData resultViewData, object parentEntity, UseCaseExtensionPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The hierarchy is set under its own guard, ahead of the main block. Like the
			// stereotype id and name below, it needs both a non-null entity and a non-null
			// stereotype, so a missing stereotype leaves all three fields unset.
			if ((sourceEntity != null) && (sourceEntity.Instance.StereoType != null))
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				// the rest of the operations only apply to existing sourceEntities

				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The owner is the use case that holds the extension point. A point that has no
				// use case gets no owner id.
				if (sourceEntity.UseCase != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCase);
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
		/// This mirrors CopyFromEntity except that it sets no owner id and ignores parentEntity.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseNodeExtensionPointViewData resultViewData, object parentEntity, UseCaseExtensionPointRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if ((sourceEntity != null) && (sourceEntity.Instance.StereoType != null))
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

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
