/*
 * Declares the view data service for JSON Schema API data over plain objects. Its CopyFromEntity
 * body is empty, so the view data keeps what it held.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class JsonSchemaApiViewDataService : EntityViewDataServiceBase<JsonSchemaApiViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, JsonSchemaApiViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

    }
}
