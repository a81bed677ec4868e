/*
 * Describes a GET request that lists the work item types of a process, answered as a
 * JsonResultArray of ProcessWorkItemType. The process id goes into the path and an expand option
 * goes into the '$expand' parameter. The two constructors differ only in whether that option is
 * passed in or defaults to GetWorkItemTypeExpand.None.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    public class GetProcessWorkItemTypesRequest : AzureRestApiRequest<JsonResultArray<ProcessWorkItemType>>
    {
        private string _processId;
        private string _expand;

        public GetProcessWorkItemTypesRequest(AzureRestApiConnection restApiConnection, string processId)
            : base(restApiConnection)
        {
            _processId = processId;
            // The default lets the two-argument form still send a '$expand' value.
            _expand = GetWorkItemTypeExpand.None;
        }

        public GetProcessWorkItemTypesRequest(AzureRestApiConnection restApiConnection, string processId, string expand)
            : base(restApiConnection)
        {
            _processId = processId;
            _expand = expand;
        }

        public override RestApiRequestKind RequestKind => RestApiRequestKind.Get;

        public override string ApiVersion => "5.0-preview.2";

        public override string GetRequestUri()
        {
            return $"_apis/work/processes/{_processId}/workitemtypes";
        }

        /// <summary>
        /// The '$expand' key is added on every call, even when a null value came in through the
        /// second constructor.
        /// </summary>
        public override Dictionary<string, string> GetRequestParameters()
        {
            return new Dictionary<string, string>()
            {
                { "$expand", _expand }
            };
        }
    }
}
