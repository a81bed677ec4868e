/*
 * Maps a reference property to view data in one direction only: it copies cardinality,
 * description, name and stereotype, adds the stereotype hierarchy, and sets the owner id from the
 * block or, when there is no entity, from the parent.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {

	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
	using vd = Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using System;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

	/// <summary>
	/// Derives from the entity-only base and overrides only the read path, with no revision
	/// handling.
	/// </summary>
	public class ReferencePropertyViewDataService : EntityViewDataServiceBase<vd.ReferencePropertyViewData, ReferenceProperty>{

		protected override void CopyFromEntity(RiaSession session, vd.ReferencePropertyViewData resultViewData, object parentEntity, ReferenceProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {

			// The hierarchy is computed only when both the property and its stereotype exist.
			// Otherwise StereoTypeHierarchy is left as it was.
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null) {
				resultViewData.Cardinality = sourceEntity.Cardinality;
				// Description is mapped here but not in the reference node service.
				resultViewData.Description = sourceEntity.Description;
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.Block != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}
			} else {
				// set the parent if exists
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}
	}
}
