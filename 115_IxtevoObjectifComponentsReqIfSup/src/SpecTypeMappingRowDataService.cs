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
	/// Handles entities and view datas of%nSpecTypeMappingRowData.
  /// </summary>
  public class SpecTypeMappingRowDataService : EntityViewDataServiceBase<SpecTypeMappingRowData, Object>
	{
//custom-code-start: SpecTypeMappingRowDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, SpecTypeMappingRowData resultViewData, Object parentEntity, Object sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// childDepth stays unused; the query below passes depth unchanged. The clamp means
			// depth 0 yields 0, and depth 3 would yield 2.
			int childDepth = Math.Max(0, depth - 1);
			// Nothing adds to this list, so AttributeDefinitionMappingRows is always assigned an
			// empty collection, which keeps the property non-null for the client.
			IEnumerable<Object> attributeDefinitionMappingRows = new List<Object>();
//custom-code-t-start: SpecTypeMappingRowDataService, CopyFromEntityMethod-Loading list
					resultViewData.AttributeDefinitionMappingRows = ViewDataServiceFactory.QueryViewDataCollection<AttributeDefinitionMappingRowData>(session, attributeDefinitionMappingRows, depth, filter);
//custom-code-t-end: SpecTypeMappingRowDataService, CopyFromEntityMethod-Loading list
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: SpecTypeMappingRowDataService, CopyFromEntityMethod
	}
}
