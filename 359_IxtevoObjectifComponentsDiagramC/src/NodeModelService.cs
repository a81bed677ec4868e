/*
 * Dispatches node commands by operation id. DeleteSymbol and DeleteElement both delete the view
 * data of the first input and return null, so they differ only in which id reaches them.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
    public class NodeModelService : IModelService
    {
        /// <summary>
        /// Ids are matched as exact, case-sensitive strings. Any other id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;

            if (operationId == "DeleteSymbol")
            {
                resultViewData = this.DeleteSymbol(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteElement")
            {
                resultViewData = this.DeleteElement(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }

        public ViewData DeleteElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // There is no count check. An empty sequence makes First throw
            // InvalidOperationException, and any inputs after the first are ignored.
            var inputViewData_Element = inputViewDatas.First();

            ViewDataServiceFactory.DeleteViewData(session, inputViewData_Element.ViewDataId);
            return null;
        }

        public ViewData DeleteSymbol(
            RiaSession session, 
            object contextEntity, 
            IEnumerable<ViewData> inputViewDatas, 
            IEnumerable<Filter> filter)
        {
            // Returns null
            var inputViewData_Symbol = inputViewDatas.First();

            // Only the first view data is deleted. Its entity and any further inputs are not
            // touched here.
            ViewDataServiceFactory.DeleteViewData(session, inputViewData_Symbol.ViewDataId);
            return null;
        }
    }
}
