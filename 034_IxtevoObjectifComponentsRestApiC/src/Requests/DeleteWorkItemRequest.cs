/*
 * Deletes one work item with a DELETE to {projectId}/_apis/wit/workitems/{id} and expects a
 * WorkItemDelete back. When Destroy is set, destroy=true is added to the query; when it is false,
 * no parameter is sent at all.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
  public class DeleteWorkItemRequest : AzureRestApiRequest<WorkItemDelete>
  {
    public string ProjectId { get; private set; }
    public int WorkItemId { get; private set; }
    /// <summary>
    /// Destroy can still be changed after construction, because it is read only when the parameters
    /// are built.
    /// </summary>
    public bool Destroy { get; set; }
    public DeleteWorkItemRequest(AzureRestApiConnection restApiConnection, string projectId, int workItemId, bool destroy)  : base(restApiConnection)
    {
      ProjectId = projectId;
      WorkItemId = workItemId;
      Destroy = destroy;
    }

    public override RestApiRequestKind RequestKind => RestApiRequestKind.Delete;

    public override Dictionary<string, string> GetRequestParameters()
    {
      Dictionary<string, string> result = new Dictionary<string, string>();
      if (Destroy)
      {
        result.Add("destroy", "true");
      }

      return result;
    }

    public override string GetRequestUri()
    {
      // Example: project "p1" and id 42 give p1/_apis/wit/workitems/42.
      return string.Format("{0}/_apis/wit/workitems/{1}", ProjectId, WorkItemId);
    }
  }
}
