/*
 * Sets the Messages collection of OutputMessagesViewData by passing a list, the depth and the
 * filter to ViewDataServiceFactory for OutputMessageViewData items. No other member is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class OutputMessagesViewDataService : EntityViewDataServiceBase<OutputMessagesViewData, object>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, OutputMessagesViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var cousinsDepth = System.Math.Max(0, depth - 1);

            // A fresh list is handed on, so Messages is set to a collection object rather than
            // null.
            IEnumerable<object> messagesList = new List<object>();
            
            //Cousins
            resultViewData.Messages = ViewDataServiceFactory.QueryViewDataCollection<OutputMessageViewData>(session, messagesList, depth, filter);
        }
    }
}
