/*
 * Fills the dialog's FunctionalScopes list. It passes a FunctionalScope collection, with the
 * caller's depth and filter, to ViewDataServiceFactory.QueryViewDataCollection typed for
 * AssignableFunctionalScopeViewData.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class AssignableFunctionalScopesDialogDataService : EntityViewDataServiceBase<AssignableFunctionalScopesDialogData, object>
	{
		protected override void CopyFromEntity(RiaSession session, AssignableFunctionalScopesDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The list is created here and nothing is added before the query, so sourceEntity and
			// parentEntity play no part in the result.
			IEnumerable<FunctionalScope> functionalScopeCollection = new List<FunctionalScope>();
			resultViewData.FunctionalScopes = ViewDataServiceFactory.QueryViewDataCollection<AssignableFunctionalScopeViewData>(session, functionalScopeCollection, depth, filter);
		}
	}
}
