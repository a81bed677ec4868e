/*
 * Describes a GET request that lists the fields of one work item type within a process, answered
 * as a JsonResultArray of ProcessWorkItemTypeField. Both identifiers from the constructor go into
 * the path, so process 'p' and type 'T.Bug' give
 * '_apis/work/processes/p/workItemTypes/T.Bug/fields'.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    public class GetProcessWorkItemTypeFieldsRequest : AzureRestApiRequest<JsonResultArray<ProcessWorkItemTypeField>>
    {
        private string _processId;
        private string _workItemTypeReferenceName;

        public GetProcessWorkItemTypeFieldsRequest(AzureRestApiConnection restApiConnection, string processId, string workItemTypeReferenceName)
            : base(restApiConnection)
        {
            _processId = processId;
            _workItemTypeReferenceName = workItemTypeReferenceName;
        }

        public override RestApiRequestKind RequestKind => RestApiRequestKind.Get;

        /// <summary>
        /// Pins the version string for this endpoint, overriding the value of the base class.
        /// </summary>
        public override string ApiVersion => "5.0-preview.2";

        public override string GetRequestUri()
        {
            return $"_apis/work/processes/{_processId}/workItemTypes/{_workItemTypeReferenceName}/fields";
        }
    }
}
