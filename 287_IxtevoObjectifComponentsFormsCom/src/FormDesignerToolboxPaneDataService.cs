/*
 * Builds the form designer's toolbox-pane view data from an entity. It fills the Groups collection
 * by querying FormDesignerToolboxGroupViewData for a list of items through ViewDataServiceFactory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormDesignerToolboxPaneDataService: EntityViewDataServiceBase<FormDesignerToolboxPaneData, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormDesignerToolboxPaneData resultViewData,
           object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            var packages = new List<object>();

            // Groups are queried with the pane's own depth rather than childDepth, so the group
            // level does not consume a depth step.
            resultViewData.Groups = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerToolboxGroupViewData>(session, packages, depth, filter);
        }
    }
}
