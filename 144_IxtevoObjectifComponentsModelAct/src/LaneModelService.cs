/*
 * Handles an operation request by its id, and the only supported operation is "DeleteLane".
 * DeleteLane sorts the input view datas by type in one pass. Lane, region and diagram window data
 * are sent to the update service at once. Lane semantic data is collected and deleted by id after
 * the pass. Both methods return null.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices
{
    public class LaneModelService: IModelService
    {
        public ViewData ExecuteCommand(string operationId,
                                       RiaSession session, object contextEntity,
                                       IEnumerable<ViewData> inputViewDatas,
                                       IEnumerable<Filter> filter)
        {
            ViewData viewData = null;
            // Only the exact id "DeleteLane" is handled; any other id, including null, throws.
            if (operationId ==  "DeleteLane")
            {
                viewData = DeleteLane(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new System.Exception($"Unknown operation id: {operationId}");
            }
            return viewData;
        }
        public ViewData DeleteLane(RiaSession session, object contextEntity,
                                   IEnumerable<ViewData> inputViewDatas,
                                   IEnumerable<Filter> filter)
        {
            ViewData viewData = null;
            var toDeleteInputViewDatas = new List<ViewData>();
            foreach (ViewData inputViewData in inputViewDatas)
            {
                if ((inputViewData is ActivityLaneViewData) || (inputViewData is ActivityRegionViewData) || (inputViewData is ActivityDiagramWindowData))
                {
                    ViewDataServiceFactory.UpdateViewData(session, inputViewData);
                }
                else if (inputViewData is ActivityLaneSemanticViewData)
                {
                    // Deletion is deferred so that no semantic data is removed until every input
                    // has passed the type check.
                    toDeleteInputViewDatas.Add(inputViewData);
                }
                else
                {
                    // Updates already sent for earlier inputs stay in place when this throws, but
                    // nothing has been deleted yet.
                    throw new System.ArgumentException(nameof(inputViewDatas));
                }
            }
            foreach (ViewData toDeleteInputViewData in toDeleteInputViewDatas)
            {
                ViewDataServiceFactory.DeleteViewData(session, toDeleteInputViewData.ViewDataId);
            }
            // viewData is never assigned, so callers always receive null.
            return viewData;
        }
    }
}
