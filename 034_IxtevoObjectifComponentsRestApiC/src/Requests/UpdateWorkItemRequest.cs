/*
 * Builds a PATCH request that changes an existing work item, identified by project and numeric id,
 * using a JSON Patch document. GetRequestContent emits field add operations first, then relation
 * removals, then attachment additions. GetRequestParameters turns the three boolean flags into
 * request parameters. Unlike the create request, it adds no fallback title, so only the fields
 * supplied are sent.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    public class UpdateWorkItemRequest : AzureRestApiRequest<WorkItem>
    {
        /// <summary>
        /// Stores the arguments as given. The dictionary and either list may be null and are then
        /// skipped. BypassRules starts true, so bypassRules=true is sent unless a caller clears it.
        /// </summary>
        public UpdateWorkItemRequest(AzureRestApiConnection restApiConnection, string projectId, int workItemId, Dictionary<string, object> workItemFields, List<int> attachmentIdsToRemove, List<AttachmentReference> attachmentReferencesToAdd)
            : base(restApiConnection)
        {
            ProjectId = projectId;
            WorkItemId = workItemId;
            WorkItemFields = workItemFields;

            BypassRules = true;
            AttachmentIdsToRemove = attachmentIdsToRemove;
            AttachmentReferencesToAdd = attachmentReferencesToAdd;
        }

        public string ProjectId { get; private set;  }

        public int WorkItemId { get; private set; }

        public bool ValidateOnly { get; set; }

        public bool BypassRules { get; set; }

        public bool SuppressNotifications { get; set; }

        public Dictionary<string, object> WorkItemFields { get; private set; }

        public List<int> AttachmentIdsToRemove { get; private set; }

        public List<AttachmentReference> AttachmentReferencesToAdd { get; private set; }

        public override RestApiRequestKind RequestKind => RestApiRequestKind.Patch;

        public override string GetRequestContentMediaType()
        {
            return "application/json-patch+json";
        }

        public override object GetRequestContent()
        {
            var patchRequestContents = new List<PatchRequestContent>();
            // Each dictionary entry becomes an add at /fields/<key>. In JSON Patch, an add on an
            // existing member replaces its value.
            if (WorkItemFields != null)
            {
                foreach (KeyValuePair<string, object> pair in WorkItemFields)
                {
                    AddFieldToUpdate(patchRequestContents, pair.Key, pair.Value);
                }
            }

            // Removals are emitted before additions. By JSON Patch rules, operations apply in
            // order, so each removal shifts the relations after it down by one position. For
            // example, ids [1, 3] remove the entries originally at positions 1 and 4.
            if (AttachmentIdsToRemove != null && AttachmentIdsToRemove.Any())
            {
                foreach (var attachmentId in AttachmentIdsToRemove)
                {
                    AddAttachmentToRemove(patchRequestContents, attachmentId);
                }
            }

            if (AttachmentReferencesToAdd != null && AttachmentReferencesToAdd.Any())
            {
                foreach (var attachmentReference in AttachmentReferencesToAdd)
                {
                    // Only the Url of each reference is passed on, and each new attachment lands
                    // at the end of the relations list.
                    AddAttachment(patchRequestContents, attachmentReference.Url);
                }
            }

            // https://learn.microsoft.com/en-us/rest/api/azure/devops/wit/work-items/update?view=azure-devops-rest-6.0#list-of-valid-paths-for-update-operations-remarks
            return patchRequestContents.ToArray();
        }

        private void AddFieldToUpdate(List<PatchRequestContent> patchRequestContents, string fieldName, object value)
        {
            var patchRequestContent = new PatchRequestContent()
            {
                Operation = PatchOperation.Add,
                Path = $"/fields/{fieldName}",
                Value = value,
            };

            patchRequestContents.Add(patchRequestContent);
        }

        /// <summary>
        /// Builds a remove operation with no value, using the int as a position in the work item's
        /// relations array; 2 gives path /relations/2.
        /// </summary>
        private void AddAttachmentToRemove(List<PatchRequestContent> patchRequestContents, int id)
        {
            // https://learn.microsoft.com/en-us/azure/devops/boards/work-items/work-item-add-attachment?view=azure-devops
            var patchRequestContent = new PatchRequestContent()
            {
                Operation = PatchOperation.Remove,
                Path = $"/relations/{id}",
            };

            patchRequestContents.Add(patchRequestContent);
        }

        /// <summary>
        /// Same shape as the add used at creation: path /relations/- appends, and the value carries
        /// rel 'AttachedFile' and the given url.
        /// </summary>
        private void AddAttachment(List<PatchRequestContent> patchRequestContents, string attachmentUrl)
        {
            var patchRequestContent = new PatchRequestContent()
            {
                Operation = PatchOperation.Add,
                Path = $"/relations/-",
                Value = new { rel = "AttachedFile", url = attachmentUrl },
            };

            patchRequestContents.Add(patchRequestContent);
        }

        /// <summary>
        /// Returns a new dictionary on each call holding only the flags that are true, each with
        /// the string 'true'.
        /// </summary>
        public override Dictionary<string, string> GetRequestParameters()
        {
            var requestParameters = new Dictionary<string, string>();

            if (ValidateOnly)
            {
                requestParameters.Add("validateOnly", "true");
            }

            if (BypassRules)
            {
                requestParameters.Add("bypassRules", "true");
            }

            if (SuppressNotifications)
            {
                requestParameters.Add("suppressNotifications", "true");
            }

            return requestParameters;
        }

        public override string GetRequestUri()
        {
            // Example: project 'p1' and id 42 give 'p1/_apis/wit/workitems/42'. Unlike the create
            // URI, there is no '$' segment.
            return $"{ProjectId}/_apis/wit/workitems/{WorkItemId}";
        }
    }
}
