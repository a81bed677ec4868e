/*
 * Runs a WIQL query with a POST to {projectId}/_apis/wit/wiql and reads the reply as a
 * WorkItemQueryResult. The project and the query text are fixed at construction.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
  public class WorkItemQueryResultRequest : AzureRestApiRequest<WorkItemQueryResult>
  {
    private string _projectId;
    private string _query;
    public WorkItemQueryResultRequest(AzureRestApiConnection restApiConnection, string projectId, string query) : base(restApiConnection)
    {
      _projectId = projectId;
      _query = query;
    }

    public override RestApiRequestKind RequestKind => RestApiRequestKind.Post;

    public override string GetRequestUri()
    {
      return _projectId + "/_apis/wit/wiql";
    }

    public override object GetRequestContent()
    {
      // Each call builds a new body object that wraps the stored query text under the JSON key
      // query.
      return new WorkItemQueryRequestContent() { Query = _query };
    }
  }
}
