/*
 * Project queries on the shared connection: the project list, one project's properties, and a work
 * item type's fields within a project. Each method builds one request, runs it synchronously and
 * copies the returned Values array into a new List.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Services
{
    public class AzureDevOpsRestApiProjectService
    {
        private AzureRestApiConnection _restApiConnection;

        public AzureDevOpsRestApiProjectService(AzureRestApiConnection restApiConnection)
        {
            _restApiConnection = restApiConnection;
        }

        public List<TeamProjectReference> GetProjects()
        {
            var request = new GetProjectsRequest(_restApiConnection);
            var result = request.ExecuteRequest();
            // A null result yields null rather than an empty list, so callers must check for it; a
            // null Values array would still make ToList throw.
            if (result == null)
            {
                return null;
            }

            return result.Values.ToList();
        }

        public List<ProjectProperty> ReadProjectProperties(string projectId)
        {
            var request = new GetProjectPropertiesRequest(_restApiConnection, projectId);
            var result = request.ExecuteRequest();
            if (result == null)
            {
                return null;
            }

            return result.Values.ToList();
        }

        public List<WorkItemTypeFieldWithReferences> ReadWorkItemTypeFields(string projectId, string workItemTypeReferenceName, string fieldsExpandLevel)
        {
            // fieldsExpandLevel is passed to the request unchanged; here a null result makes the
            // Values access throw NullReferenceException.
            var request = new GetProjectWorkItemTypeFieldsRequest(_restApiConnection, projectId, workItemTypeReferenceName, fieldsExpandLevel);
            var result = request.ExecuteRequest();

            return result.Values.ToList();
        }
    }

}
