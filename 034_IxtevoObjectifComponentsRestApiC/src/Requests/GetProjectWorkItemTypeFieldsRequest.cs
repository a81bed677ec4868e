/*
 * Lists the fields of one work item type in a project with a GET to
 * {projectId}/_apis/wit/workitemtypes/{type}/fields and reads them as a JSON result array of
 * WorkItemTypeFieldWithReferences. All three inputs are fixed at construction.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
  public class GetProjectWorkItemTypeFieldsRequest : AzureRestApiRequest<JsonResultArray<WorkItemTypeFieldWithReferences>>
  {
    private string _projectId;
    private string _workItemTypeReferenceName;
    private string _fieldsExpandLevel;

    public GetProjectWorkItemTypeFieldsRequest(AzureRestApiConnection restApiConnection, string projectId, string workItemTypeReferenceName, string fieldsExpandLevel) : base(restApiConnection)
    {
      _projectId = projectId;
      _workItemTypeReferenceName = workItemTypeReferenceName;
      _fieldsExpandLevel = fieldsExpandLevel;
    }

    public override RestApiRequestKind RequestKind => RestApiRequestKind.Get;

    public override Dictionary<string, string> GetRequestParameters()
    {
      Dictionary<string, string> result = new Dictionary<string, string>();
      // A null, empty or whitespace level adds no $expand parameter, so the query string is empty.
      if (!string.IsNullOrWhiteSpace(_fieldsExpandLevel))
      {
        result.Add("$expand", _fieldsExpandLevel);
      }

      return result;
    }

    public override string GetRequestUri()
    {
      // The type reference name is joined as is: p1 and Microsoft.VSTS.WorkItemTypes.Bug give
      // p1/_apis/wit/workitemtypes/Microsoft.VSTS.WorkItemTypes.Bug/fields.
      return _projectId + "/_apis/wit/workitemtypes/" + _workItemTypeReferenceName + "/fields";
    }
  }
}
