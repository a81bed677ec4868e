/*
 * Reads a process, its work item types and one type's fields by building a request object on the
 * shared connection and running it. Each call is one blocking HTTP round trip, and list results
 * come back as the reply's Values array copied into a new List.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Services
{
    public class AzureDevOpsRestApiProcessService
    {
        private AzureRestApiConnection _restApiConnection;

        public AzureDevOpsRestApiProcessService(AzureRestApiConnection restApiConnection)
        {
            _restApiConnection = restApiConnection;
        }

        public Process ReadProcess(string processId)
        {
            var request = new GetProcessRequest(_restApiConnection, processId);

            var process = request.ExecuteRequest();

            return process;
        }

        public List<ProcessWorkItemType> ReadWorkItemTypes(string processId)
        {
            // The States expansion asks the server to fill each type's States array.
            var request = new GetProcessWorkItemTypesRequest(_restApiConnection, processId, GetWorkItemTypeExpand.States);
            var result = request.ExecuteRequest();

            // A null Values array makes ToList throw ArgumentNullException instead of returning an
            // empty list.
            return result.Values.ToList();
        }


        public List<ProcessWorkItemTypeField> ReadWorkItemTypeFields(string processId, string workItemTypeReferenceName)
        {
            var request = new GetProcessWorkItemTypeFieldsRequest(_restApiConnection, processId, workItemTypeReferenceName);
            var result = request.ExecuteRequest();

            return result.Values.ToList();
        }
    }

}
