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
	/// Handles entities and view datas of%nAttributeDefinitionMappingViewData.
  /// </summary>
  public class AttributeDefinitionMappingViewDataService : EntityViewDataServiceBase<AttributeDefinitionMappingViewData, Object>
	{
//custom-code-start: AttributeDefinitionMappingViewDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, AttributeDefinitionMappingViewData resultViewData, Object parentEntity, Object sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// childDepth is not used below; the collection query takes the unreduced depth.
			// Math.Max clamps it so a depth of 0 stays 0 rather than -1.
			int childDepth = Math.Max(0, depth - 1);
			// The list starts empty and nothing fills it, so EnumValueMappings always comes back
			// as an empty collection instead of null, regardless of the source entity.
			IEnumerable<Object> enumValueMappings = new List<Object>();
//custom-code-t-start: AttributeDefinitionMappingViewDataService, CopyFromEntityMethod-Loading list
					resultViewData.EnumValueMappings = ViewDataServiceFactory.QueryViewDataCollection<EnumValueMappingViewData>(session, enumValueMappings, depth, filter);
//custom-code-t-end: AttributeDefinitionMappingViewDataService, CopyFromEntityMethod-Loading list
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: AttributeDefinitionMappingViewDataService, CopyFromEntityMethod
	}
}
