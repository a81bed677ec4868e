/*
 * Copies an RtfTextPropertyViewData into a new view data of the same type. This lets in-memory
 * items pass through the generic collection projection that ReviewCommentDialogDataService uses.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class RtfTextPropertyViewDataService : EntityViewDataServiceBase<RtfTextPropertyViewData, object>
    {
        /// <summary>
        /// A source that is not an RtfTextPropertyViewData, including null, leaves PropertyName,
        /// Value and Position at their defaults.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RtfTextPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if(sourceEntity is RtfTextPropertyViewData sourceRtfTextProperty)
            {
                resultViewData.PropertyName = sourceRtfTextProperty.PropertyName;
                resultViewData.Value = sourceRtfTextProperty.Value;
                resultViewData.Position = sourceRtfTextProperty.Position;
            }
        }

    }
}
