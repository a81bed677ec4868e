/*
 * Fills help-button view data from either a live entity or a revision by handing both cases to the
 * base-view-data query typed as FormLayoutButtonViewData. The help button therefore gets exactly
 * the fields a layout button gets and none of its own. Source types are object, so whatever entity
 * arrives is passed through unchanged, and parentEntity is not used.
 */
#region Using

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormLayoutHelpButtonViewDataService : EntityAndRevisionViewDataServiceBase<FormLayoutHelpButtonViewData, object, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            FormLayoutHelpButtonViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter) 
        {
            // The generic argument picks which view data's copy logic runs; the entity type is
            // forwarded with it.
            ViewDataServiceFactory.QueryBaseViewData<FormLayoutButtonViewData>(
                session, resultViewData, sourceEntity, entityType, depth, filter);
        }

        protected override void CopyFromEntityRevision(
            RiaSession session,
            FormLayoutHelpButtonViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            int depth, IEnumerable<Filter> filter) 
        {
            // Same delegation for a revision, which has no entity type argument to pass.
            ViewDataServiceFactory.QueryBaseViewData<FormLayoutButtonViewData>(
                session, resultViewData, sourceEntity, depth, filter);
        }
    }
}
