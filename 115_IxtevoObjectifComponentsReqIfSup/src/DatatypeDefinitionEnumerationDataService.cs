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
	/// Handles entities and view datas of%nDatatypeDefinitionEnumerationData.
  /// </summary>
  public class DatatypeDefinitionEnumerationDataService : EntityViewDataServiceBase<DatatypeDefinitionEnumerationData, Object>
	{
//custom-code-start: DatatypeDefinitionEnumerationDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, DatatypeDefinitionEnumerationData resultViewData, Object parentEntity, Object sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// childDepth is not passed on; the query takes the unreduced depth. Math.Max stops it
			// going below zero, so depth 0 gives 0.
			int childDepth = Math.Max(0, depth - 1);
			// Nothing fills this list, so Values is always an empty collection, never null,
			// whatever sourceEntity is.
			IEnumerable<Object> values = new List<Object>();
//custom-code-t-start: DatatypeDefinitionEnumerationDataService, CopyFromEntityMethod-Loading list
					resultViewData.Values = ViewDataServiceFactory.QueryViewDataCollection<DatatypeDefinitionEnumerationValueData>(session, values, depth, filter);
//custom-code-t-end: DatatypeDefinitionEnumerationDataService, CopyFromEntityMethod-Loading list
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: DatatypeDefinitionEnumerationDataService, CopyFromEntityMethod
	}
}
