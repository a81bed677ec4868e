/*
 * Describes a GET request that reads one process by id and expects a Process in reply. The id kept
 * from construction goes into the path, so 'abc' gives '_apis/process/processes/abc'. This class
 * overrides neither parameters nor content.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    public class GetProcessRequest : AzureRestApiRequest<Process>
    {
        private string _processId;

        public GetProcessRequest(AzureRestApiConnection restApiConnection, string processId)
            : base(restApiConnection)
        {
            _processId = processId;
        }

        public override RestApiRequestKind RequestKind => RestApiRequestKind.Get;

        public override string GetRequestUri()
        {
            return $"_apis/process/processes/{_processId}";
        }
    }
}
