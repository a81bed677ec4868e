/*
 * Declares a view data service for ArtifactFormInfoViewData over plain object sources whose
 * CopyFromEntity copies nothing, so every field of the result keeps the value it had when passed
 * in.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    public class ArtifactFormInfoViewDataService : EntityViewDataServiceBase<ArtifactFormInfoViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ArtifactFormInfoViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

        }

    }
}
