/*
 * Work item operations on the shared connection. ReadProjectWorkItems runs a WIQL query for the
 * IDs of every item in the project, splits those IDs into batches of at most
 * GetProjectWorkItemsRequest.MaxIdListCount, fetches each batch with all expansions and
 * concatenates the results. The other methods each wrap one create, update, delete or attachment
 * request and return its result.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Services
{
    public class AzureDevOpsRestApiWorkItemService
    {
        private AzureRestApiConnection _restApiConnection;

        public AzureDevOpsRestApiWorkItemService(AzureRestApiConnection restApiConnection)
        {
            _restApiConnection = restApiConnection;
        }

        public List<WorkItem> ReadProjectWorkItems(string projectId, string projectName)
        {
            // Single quotes are doubled so the name stays one WIQL string literal, so Dev's
            // becomes Dev''s; a null name gives the empty literal ''.
            var escapedProjectName = projectName?.Replace("'", "''");
            var queryRawText = $"Select [System.Id] From WorkItems Where [System.TeamProject] = '{escapedProjectName}'";
            var queryRequest = new WorkItemQueryResultRequest(_restApiConnection, projectId, queryRawText);
            var queryResult = queryRequest.ExecuteRequest();
            // A null WorkItems list in the query result makes Select throw ArgumentNullException.
            var idList = queryResult.WorkItems.Select(wi => wi.Id).ToList();

            var workItemListResult = new List<WorkItem>();

            if (idList.Any())
            {
                var splittedIdListCollection = GetSplittedList(idList, GetProjectWorkItemsRequest.MaxIdListCount);
                foreach(var splittedIdList in splittedIdListCollection)
                {
                    var workItemRequest = new GetProjectWorkItemsRequest(_restApiConnection, projectId, splittedIdList, null, WorkItemExpand.All);
                    var jsonResult = workItemRequest.ExecuteRequest();
                    // A null batch result is skipped, so the returned list can hold fewer items
                    // than the query matched.
                    if (jsonResult != null)
                    {
                        workItemListResult.AddRange(jsonResult.Values);
                    }
                }
            }

            return workItemListResult;
        }

        /// <summary>
        /// Cuts idList into consecutive chunks of maxListCount, with the last chunk shorter. For
        /// example, 5 IDs with a maximum of 2 give index ranges 0-1, 2-3 and 4, after which start 5
        /// exceeds end 4 and the loop stops. A list no longer than the maximum is returned as the
        /// same instance inside a one-element collection. A maximum of zero or less with a longer
        /// list yields no chunks.
        /// </summary>
        private List<List<int>> GetSplittedList(List<int> idList, int maxListCount)
        {
            var splittedCollection = new List<List<int>>();
            if (idList.Count <= maxListCount)
            {
                splittedCollection.Add(idList);
                return splittedCollection;
            }

            var elementCount = idList.Count;
            for (int startIndex = 0, endIndex = Math.Min(elementCount, maxListCount) - 1; startIndex <= endIndex && endIndex < elementCount; startIndex = endIndex + 1, endIndex = Math.Min(elementCount, startIndex + maxListCount) - 1)
            {
                splittedCollection.Add(idList.GetRange(startIndex, (endIndex - startIndex + 1)));
            }

            return splittedCollection;
        }


        public WorkItem CreateWorkItem(string projectId, string workItemTypeName, string name, Dictionary<string, object> fieldsToUpdate, List<AttachmentReference> attachmentReferences)
        {
            var request = new CreateWorkItemRequest(_restApiConnection, projectId, workItemTypeName, name, fieldsToUpdate, attachmentReferences);
            var result = request.ExecuteRequest();

            return result;
        }

        public WorkItem UpdateWorkItem(string projectId, int workItemId, Dictionary<string, object> fieldsToUpdate, List<int> attachmentIdsToRemove, List<AttachmentReference> attachmentReferences)
        {
            var request = new UpdateWorkItemRequest(_restApiConnection, projectId, workItemId, fieldsToUpdate, attachmentIdsToRemove, attachmentReferences);
            var result = request.ExecuteRequest();

            return result;
        }

        public WorkItemDelete DeleteWorkItem(string projectId, int workItemId, bool destroy)
        {
            // destroy is passed to the delete request unchanged.
            var request = new DeleteWorkItemRequest(_restApiConnection, projectId, workItemId, destroy);
            var result = request.ExecuteRequest();

            return result;
        }


        /// <summary>
        /// Because the response type is byte[], the connection returns the raw body instead of
        /// parsing JSON.
        /// </summary>
        public byte[] GetAttachmentContent(string projectId, string attachmentId, string fileName)
        {
            var request = new GetAttachmentRequest(_restApiConnection, projectId, attachmentId, fileName);
            var result = request.ExecuteRequest();

            return result;
        }

        public AttachmentReference CreateAttachment(string projectId, string fileName, System.IO.Stream fileContent)
        {
            var request = new CreateAttachmentRequest(_restApiConnection, projectId, fileName, fileContent);
            var result = request.ExecuteRequest();

            return result;
        }
    }

}
