/*
 * Declares the view data service for the result of importing a JSON Schema into an extension
 * schema, over plain objects. CopyFromEntity has an empty body and copies nothing.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionSchemaJsonSchemaImportResultViewDataService : EntityViewDataServiceBase<ExtensionSchemaJsonSchemaImportResultViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaJsonSchemaImportResultViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

    }
}
