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
	/// Handles entities and view datas of%nAttributeDefinitionMappingRowData.
  /// </summary>
  public class AttributeDefinitionMappingRowDataService : EntityViewDataServiceBase<AttributeDefinitionMappingRowData, Object>
	{
//custom-code-start: AttributeDefinitionMappingRowDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, AttributeDefinitionMappingRowData resultViewData, Object parentEntity, Object sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// childDepth is not passed on; the query receives the original depth. Math.Max keeps
			// the value from going below zero, so depth 0 gives 0.
			int childDepth = Math.Max(0, depth - 1);
			// The list is never filled, so EnumValueMappingRows is always an empty collection,
			// never null, whatever sourceEntity is.
			IEnumerable<Object> enumValueMappingRows = new List<Object>();
//custom-code-t-start: AttributeDefinitionMappingRowDataService, CopyFromEntityMethod-Loading list
					resultViewData.EnumValueMappingRows = ViewDataServiceFactory.QueryViewDataCollection<EnumValueMappingRowData>(session, enumValueMappingRows, depth, filter);
//custom-code-t-end: AttributeDefinitionMappingRowDataService, CopyFromEntityMethod-Loading list
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: AttributeDefinitionMappingRowDataService, CopyFromEntityMethod
	}
}
