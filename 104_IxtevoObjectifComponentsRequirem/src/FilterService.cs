/*
 * Exposes a requirement query to the service layer. ExecuteCommand maps an operation id string to
 * QueryRequirements, which returns null; any other id is rejected with an exception.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class FilterService : IModelService
    {
        public ViewData QueryRequirements(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return null;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnValue = null;

            // The comparison is exact and case-sensitive, so any other spelling, or a null id,
            // reaches the throw.
            if (operationId == "QueryRequirements")
            {
                returnValue = QueryRequirements(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return returnValue;
        }
    }
}
