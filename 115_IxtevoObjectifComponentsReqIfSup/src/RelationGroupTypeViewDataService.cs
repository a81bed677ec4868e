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
	/// Handles entities and view datas of%nRelationGroupTypeViewData.
  /// </summary>
  public class RelationGroupTypeViewDataService : EntityViewDataServiceBase<RelationGroupTypeViewData, Object>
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
//custom-code-start: RelationGroupTypeViewDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, RelationGroupTypeViewData resultViewData, Object parentEntity, Object sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// childDepth is computed but not used; the collection query below gets the full depth.
			// The clamp keeps it at zero or above, so depth 0 gives 0.
			int childDepth = Math.Max(0, depth - 1);
			// The list is created empty and never filled, so AttributeDefinitions is always an
			// empty collection, never null. Because of this, sourceEntity and parentEntity have no
			// effect on this view data.
			IEnumerable<Object> attributeDefinitions = new List<Object>();
//custom-code-t-start: RelationGroupTypeViewDataService, CopyFromEntityMethod-Loading list
					resultViewData.AttributeDefinitions = ViewDataServiceFactory.QueryViewDataCollection<AttributeDefinitionViewData>(session, attributeDefinitions, depth, filter);
//custom-code-t-end: RelationGroupTypeViewDataService, CopyFromEntityMethod-Loading list
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: RelationGroupTypeViewDataService, CopyFromEntityMethod
	}
}
