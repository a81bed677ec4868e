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
	/// Handles entities and view datas of%nSpecTypeMappingViewData.
  /// </summary>
  public class SpecTypeMappingViewDataService : EntityViewDataServiceBase<SpecTypeMappingViewData, Object>
	{
//custom-code-start: SpecTypeMappingViewDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, SpecTypeMappingViewData resultViewData, Object parentEntity, Object sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// childDepth is computed but never passed on; the list below is queried with the full
			// depth. Math.Max keeps it at zero or above, so a depth of 0 gives 0, not -1.
			int childDepth = Math.Max(0, depth - 1);
			// The source list is always a new empty list here, so AttributeDefinitionMappings is
			// always set to an empty collection, never left null, whatever sourceEntity holds.
			IEnumerable<Object> attributeDefinitionMappings = new List<Object>();
//custom-code-t-start: SpecTypeMappingViewDataService, CopyFromEntityMethod-Loading list
					resultViewData.AttributeDefinitionMappings = ViewDataServiceFactory.QueryViewDataCollection<AttributeDefinitionMappingViewData>(session, attributeDefinitionMappings, depth, filter);
//custom-code-t-end: SpecTypeMappingViewDataService, CopyFromEntityMethod-Loading list
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: SpecTypeMappingViewDataService, CopyFromEntityMethod
	}
}
