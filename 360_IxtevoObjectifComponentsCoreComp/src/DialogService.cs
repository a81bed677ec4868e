/*
 * Stores view data sent from a dialog: ExecuteCommand routes by operation id to InsertViewData or
 * InsertAndInitViewData, and both take the first input view data, run its create-access assertion,
 * resolve the owner's context when an owner is set, and insert it. The two differ only in the
 * reply: null, or a newly initialised view data of the same type for the same owner.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class DialogService : IModelService
    {
        public ViewData InsertAndInitViewData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData inputViewData = inputViewDatas.First();
            // The create-access assertion runs before the owner is resolved or anything is
            // inserted.
            inputViewData.AssertHasCreateAccessKind(session);

            if (inputViewData.OwnerEntityId != null)
            {
                // The returned context is discarded, so the call matters only for its effects; it
                // is skipped when the view data has no owner.
                RiaContextService.GetElementContext<object>(session, inputViewData.OwnerEntityId);
            }

            ViewDataServiceFactory.InsertViewData(session, inputViewData);
            // Built from the input's runtime type name, the owner entity and an empty filter list,
            // so the reply is a new view data of the same kind rather than the one just inserted.
            var result = ViewDataServiceFactory.InitViewData(session, inputViewData.GetType().FullName, EntityService.QueryEntity(session, inputViewData.OwnerEntityId), 0, new List<Filter>());
            return result;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "InsertAndInitViewData")
            {
                result = InsertAndInitViewData(session, contextEntity, inputViewDatas, filter);

            }
            else if (operationId == "InsertViewData")
            {
                result = InsertViewData(session, contextEntity, inputViewDatas, filter);

            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        public ViewData InsertViewData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData inputViewData = inputViewDatas.First();
            inputViewData.AssertHasCreateAccessKind(session);
            if (inputViewData.OwnerEntityId != null)
            {
                RiaContextService.GetElementContext<object>(session, inputViewData.OwnerEntityId);
            }
            ViewDataServiceFactory.InsertViewData(session, inputViewData);
            return null;
        }
    }
}
