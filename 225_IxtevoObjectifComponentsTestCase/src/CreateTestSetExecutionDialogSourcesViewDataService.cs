/*
 * Builds the sources part of the create test set execution dialog. The sources are a collection of
 * TestSetExecutionSourceViewData made by ViewDataServiceFactory from a sequence of IElement, one
 * item per element.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class CreateTestSetExecutionDialogSourcesViewDataService : EntityViewDataServiceBase<CreateTestSetExecutionDialogSourcesViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, CreateTestSetExecutionDialogSourcesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);

           IEnumerable<IElement> testSetExecutionSource = new List<IElement>();
            
            // The sequence here is an empty list, so the collection is built with no items. The
            // full depth is passed, not childrenDepth.
            resultViewData.TestSetExecutionSources = ViewDataServiceFactory.QueryViewDataCollection<TestSetExecutionSourceViewData>(session, testSetExecutionSource, depth, filter);

           
        }
    }
}
