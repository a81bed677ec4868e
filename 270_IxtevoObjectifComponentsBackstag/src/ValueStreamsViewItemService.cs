/*
 * Returns one detail item of the value streams view: the name from the incoming
 * SimpleElementViewData picks a detail item from ValueStreamsViewDetailItemFactory, which then
 * builds view data for the context value stream. ExecuteCommand forwards its one known operation
 * id here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public class ValueStreamsViewItemService : IModelService
    {
        public ViewData QueryValueStreamsViewDetailItem(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            var vs = contextEntity as ValueStream;
            if (vs == null) {
                throw new ArgumentException("contextEntity must be of type ValueStream");
            }

            var viewdata = inputViewDatas.OfType<SimpleElementViewData>().FirstOrDefault();
            if (viewdata == null) {
                throw new ArgumentException("inputViewData must be of type SimpleElementViewData");
            }

            // A name with no registered detail item is not an error; the caller simply receives
            // null.
            if (!ValueStreamsViewDetailItemFactory.TryGetDetailViewItem(viewdata.Name, out var detailViewItem)) {
                return null;
            }

            // The detail item builds its result from the value stream alone; the other inputs and
            // the filter are not passed on.
            return detailViewItem.Query(session, vs);
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "QueryValueStreamsViewDetailItem") {
                result = QueryValueStreamsViewDetailItem(session, contextEntity, inputViewDatas, filter);
            } else {
                // Every id except QueryValueStreamsViewDetailItem is rejected.
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

    }
}
