/*
 * Builds a POST request that creates a work item of a given type in a project, sent as a JSON
 * Patch document. GetRequestContent turns the caller's field dictionary, a fallback title and any
 * attachment references into an array of PatchRequestContent add operations. GetRequestParameters
 * turns the three boolean flags into request parameters, and GetRequestUri places the project id
 * and type name in the path. The flags are read only when GetRequestParameters runs, so they can
 * still be changed after construction.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    public class CreateWorkItemRequest : AzureRestApiRequest<WorkItem>
    {
        /// <summary>
        /// Stores the arguments as given, with no null checks. A null workItemFields or
        /// attachmentReferences is skipped later in GetRequestContent. BypassRules starts true, so
        /// bypassRules=true is sent unless a caller clears it.
        /// </summary>
        public CreateWorkItemRequest(AzureRestApiConnection restApiConnection, string projectId, string workItemTypeName, string name, Dictionary<string, object> workItemFields, List<AttachmentReference> attachmentReferences)
            : base(restApiConnection)
        {
            ProjectId = projectId;
            WorkItemTypeName = workItemTypeName;
            Name = name;
            WorkItemFields = workItemFields;

            BypassRules = true;
            AttachmentReferences = attachmentReferences;
        }

        public string ProjectId { get; private set;  }

        public string WorkItemTypeName { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// ValidateOnly and SuppressNotifications start false and add a parameter only when set to
        /// true.
        /// </summary>
        public bool ValidateOnly { get; set; }

        public bool BypassRules { get; set; }

        public bool SuppressNotifications { get; set; }

        public Dictionary<string, object> WorkItemFields { get; private set; }

        public List<AttachmentReference> AttachmentReferences { get; private set; }

        public override RestApiRequestKind RequestKind => RestApiRequestKind.Post;

        public override string GetRequestContentMediaType()
        {
            // The JSON Patch media type matches the array of operations that GetRequestContent
            // returns.
            return "application/json-patch+json";
        }

        public override object GetRequestContent()
        {
            var patchRequestContents = new List<PatchRequestContent>();
            // Records whether the caller supplied System.Title, so the Name fallback below is not
            // added a second time.
            bool titleWasUpdated = false;
            if (WorkItemFields != null)
            {
                foreach (KeyValuePair<string, object> pair in WorkItemFields)
                {
                    AddFieldToUpdate(patchRequestContents, pair.Key, pair.Value);

                    // The match ignores case, so a key such as 'system.title' also counts as the
                    // title and suppresses the fallback.
                    if (String.Equals(pair.Key, "System.Title", StringComparison.InvariantCultureIgnoreCase))
                    {
                        titleWasUpdated = true;
                    }
                }
            }

            // Example: fields {System.Description: 'x'} with Name 'Bug A' give two operations, the
            // description first and then /fields/System.Title = 'Bug A'. If the dictionary already
            // holds System.Title, Name is not used at all.
            if (!titleWasUpdated)
            {
                AddFieldToUpdate(patchRequestContents, "System.Title", Name);
            }

            // Attachment links are appended after all field operations, one per reference, in list
            // order.
            if (AttachmentReferences != null && AttachmentReferences.Any())
            {
                foreach (var attachmentReference in AttachmentReferences)
                {
                    AddAttachmentToUpdate(patchRequestContents, attachmentReference);
                }
            }

            // https://learn.microsoft.com/en-us/rest/api/azure/devops/wit/work-items/update?view=azure-devops-rest-6.0#list-of-valid-paths-for-update-operations-remarks
            return patchRequestContents.ToArray();
        }

        /// <summary>
        /// Each field becomes an add operation whose path is '/fields/' followed by the key as
        /// given, so 'System.State' gives /fields/System.State. The value object is passed through
        /// without conversion.
        /// </summary>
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
        /// Builds a relation add at /relations/-, where '-' in JSON Patch means append to the end
        /// of the array. The value is an anonymous object holding rel 'AttachedFile' and the
        /// reference's Url.
        /// </summary>
        private void AddAttachmentToUpdate(List<PatchRequestContent> patchRequestContents, AttachmentReference attachmentReference)
        {
            var patchRequestContent = new PatchRequestContent()
            {
                Operation = PatchOperation.Add,
                Path = $"/relations/-",
                Value = new { rel = "AttachedFile", url = attachmentReference.Url },
            };

            patchRequestContents.Add(patchRequestContent);
        }

        /// <summary>
        /// Returns a new dictionary on each call holding only the flags that are true, each with
        /// the string 'true'. With default settings it holds just bypassRules.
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
            // The '$' before the brace is a literal character, so project 'p1' and type 'Bug' give
            // 'p1/_apis/wit/workitems/$Bug'.
            return $"{ProjectId}/_apis/wit/workitems/${WorkItemTypeName}";
        }
    }
}
