/*
 * Provides the view data service for the result of a drop during test set execution. Its
 * CopyFromEntity override is empty, so this service adds no values of its own to the result view
 * data.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestSetExecutionDropResultDataService : EntityViewDataServiceBase<TestSetExecutionDropResultData,object>
    {
        protected override void CopyFromEntity(RiaSession session, TestSetExecutionDropResultData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
