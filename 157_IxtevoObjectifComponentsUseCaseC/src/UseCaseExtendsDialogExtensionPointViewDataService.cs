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
	/// Supplies extension-point names and owning use cases for the extends dialog; this service
	/// does not write back.
	/// </summary>
	public class UseCaseExtendsDialogExtensionPointViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseExtendsDialogExtensionPointViewData, UseCaseExtensionPoint, UseCaseExtensionPointRevision>
	{
		protected override void CopyFromEntity (RiaSession session, UseCaseExtendsDialogExtensionPointViewData resultViewData, object parentEntity, UseCaseExtensionPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// the rest of the operations only apply to existing sourceEntities
				resultViewData.Name = sourceEntity.Instance.Name;
				// An extension point with no use case leaves OwnerEntityId unset, even when a
				// parent entity was passed.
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
		/// Only the name is taken from a revision.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseExtendsDialogExtensionPointViewData resultViewData, object parentEntity, UseCaseExtensionPointRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
			}
		}
	}
}
