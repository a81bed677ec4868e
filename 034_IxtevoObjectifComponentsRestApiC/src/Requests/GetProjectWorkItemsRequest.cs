/*
 * Describes a POST to a project's workitemsbatch endpoint that fetches several work items at once,
 * answered as a JsonResultArray of WorkItem. The ids, requested field names and expand option
 * given to the constructor are held until GetRequestContent copies them into a
 * WorkItemBatchRequestContent body.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    public class GetProjectWorkItemsRequest : AzureRestApiRequest<JsonResultArray<WorkItem>>
    {
        private string _projectId;
        private List<int> _workItemIds;
        private List<string> _requestedFields;
        private WorkItemExpand _expand;

        /// <summary>
        /// Fixed at 200 so callers can size their id lists. The constructor takes workItemIds as
        /// given.
        /// </summary>
        public static int MaxIdListCount => 200;

        public GetProjectWorkItemsRequest(AzureRestApiConnection restApiConnection, string projectId, List<int> workItemIds, List<string> requestedFields, WorkItemExpand expand)
            : base(restApiConnection)
        {
            _projectId = projectId;
            _workItemIds = workItemIds;
            _requestedFields = requestedFields;
            _expand = expand;
        }

        public override RestApiRequestKind RequestKind => RestApiRequestKind.Post;

        public override string GetRequestUri()
        {
            return $"{_projectId}/_apis/wit/workitemsbatch";
        }

        public override object GetRequestContent()
        {
            // https://learn.microsoft.com/en-us/rest/api/azure/devops/wit/work-items/get-work-items-batch?view=azure-devops-rest-6.0
            var workItemBatchRequestContent = new WorkItemBatchRequestContent()
            {
                WorkItemExpand = _expand,
            };

            // A null list leaves Fields or Ids unset on the body rather than sending an empty
            // array. Each list is copied into a new array, so later changes to the caller's list
            // do not alter a body already built.
            if (_requestedFields != null)
            {
                workItemBatchRequestContent.Fields = _requestedFields.ToArray();
            }

            if (_workItemIds != null)
            {
                workItemBatchRequestContent.Ids = _workItemIds.ToArray();
            }

            return workItemBatchRequestContent;
        }
    }
}
