/*
 * Binds GitHubFileResultData to an untyped object source through EntityViewDataServiceBase.
 * CopyFromEntity has an empty body, so no source value is copied into the view data.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class GitHubFileResultDataService : EntityViewDataServiceBase<GitHubFileResultData, object>
    {
        protected override void CopyFromEntity(RiaSession session, GitHubFileResultData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
