using System;
using System.Collections.Generic;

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
	/// Handles entities and view datas of%nEnumValueMappingRowData.
  /// </summary>
  public class EnumValueMappingRowDataService : EntityViewDataServiceBase<EnumValueMappingRowData, Object>
	{
//custom-code-start: EnumValueMappingRowDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, EnumValueMappingRowData resultViewData, Object parentEntity, Object sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: EnumValueMappingRowDataService, CopyFromEntityMethod
	}
}
