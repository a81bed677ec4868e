/*
 * Ties GenericCopyToClipboardDialogData to an untyped object source through
 * EntityViewDataServiceBase. Its only override, CopyFromEntity, has an empty body, so no value is
 * read from the source object into the view data.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class GenericCopyToClipboardDialogDataService : EntityViewDataServiceBase<GenericCopyToClipboardDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, GenericCopyToClipboardDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
