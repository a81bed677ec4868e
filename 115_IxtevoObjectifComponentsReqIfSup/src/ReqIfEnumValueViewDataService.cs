using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel.Design;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
	/// <summary>
	/// Handles entities and view datas of%nReqIfEnumValueViewData.
  /// </summary>
  public class ReqIfEnumValueViewDataService : EntityViewDataServiceBase<ReqIfEnumValueViewData, IEnumPropertyTypeValue>
	{
		/// <summary>
		/// Copies the view data's properties from the source entity.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">The result view data.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="sourceEntity">The source entity.</param>
		/// <param name="entityType">The type of the source entity if known; otherwise equal to the type of the source entity.</param>
		/// <param name="depth">The view data graph depth that is to be prepared for the target view data.</param>
		/// <param name="filter">An optional entity filter. Null if no filter is to be applied.</param>
//custom-code-start: ReqIfEnumValueViewDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, ReqIfEnumValueViewData resultViewData, Object parentEntity, IEnumPropertyTypeValue sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Existing value: Name, Uuid and the owner are copied from the value itself, and the
			// return skips the parentEntity fallback below.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Uuid = sourceEntity.Uuid;
				// The owner is the value's Parent. When Parent is null, OwnerEntityId keeps its
				// default, and parentEntity is not consulted because of the return below.
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
				return;
			}
			// Reached only for a new value without an entity. The owner then comes from the parent
			// the caller supplied.
			if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: ReqIfEnumValueViewDataService, CopyFromEntityMethod
	}
}
