/*
 * Fills the cached view data for one stereotype that a create-with-form command may use as its
 * parent: the stereotype's Objectif type, its name and the id of the entity that owns it. The
 * owner is an organization parent when there is one, otherwise a project parent. When no
 * stereotype is given, the owner falls back to the parent entity the caller passed in.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	public class CachedCreateWithFormParentStereotypeDataService : EntityViewDataServiceBase<CachedCreateWithFormParentStereotypeData, IStereoType>
	{	

		/// <inheritdoc/>
		/// <remarks>
		/// This method is not generated anymore starting from OBJECTIF version 2.17.2.
		/// This service class shall be derived to add custom behavior.
		/// </remarks>
		protected override void CopyFromEntity(RiaSession session, CachedCreateWithFormParentStereotypeData resultViewData, Object parentEntity, IStereoType sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{

            if (sourceEntity != null)
			{
				resultViewData.EntityOrWrapperType = IStereoTypeExtension.GetObjectifType(sourceEntity);
			}
            if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				
				// An organization parent wins when both parents are set; when neither is set,
				// OwnerEntityId is left unassigned.
				if (sourceEntity.ParentAsOrganization != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
				}
				else if (sourceEntity.ParentAsProject != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
				}
				
			}
			else if (parentEntity != null)
			{
				// Without a stereotype, only the owner is filled in, and it is taken from the
				// caller's parent entity.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
