/*
 * Builds the view data for the dialog that picks a target when deriving a test case. It fills the
 * list of selectable targets with SelectTargetDialogSettingElementViewData items made through
 * ViewDataServiceFactory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class SelectTargetForDeriveTestCaseDialogDataService : EntityViewDataServiceBase<SelectTargetForDeriveTestCaseDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectTargetForDeriveTestCaseDialogData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var finalDepth = Math.Max(0, depth - 1);


            IEnumerable<object> entities = new List<object>();
            // The entity sequence is an empty list, so the collection starts with no items. The
            // undecremented depth is passed.
            resultViewData.SelectTargetDialogSettingElementView = ViewDataServiceFactory.QueryViewDataCollection<SelectTargetDialogSettingElementViewData>(session, entities, depth, filter);
        }
    }

 
}
