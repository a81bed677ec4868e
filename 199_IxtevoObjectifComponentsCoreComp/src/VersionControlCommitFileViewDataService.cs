/*
 * Binds VersionControlCommitFileViewData to an untyped object source through
 * EntityViewDataServiceBase. Its CopyFromEntity override has an empty body, so nothing from the
 * source object reaches the view data.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class VersionControlCommitFileViewDataService : EntityViewDataServiceBase<VersionControlCommitFileViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, VersionControlCommitFileViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
