/*
 * Downloads and deletes Jira attachments through the attachment endpoint, building each request
 * with the shared resource base. How the content is fetched depends on the connection's
 * authorization kind. Basic sends a GET to content/{id} with redirect set to false. Bearer passes
 * the attachment's own Content value to GetFile instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraAttachmentResource : JiraResourceBase
    {
        internal JiraAttachmentResource(JiraConnection connection) : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/attachment";

        public Stream GetAttachmentContent(JiraAttachment jiraAttachment)
        {
            switch (Connection.AuthorizationKind)
            {
                case JiraAuthorizationKind.Basic:
                    var httpArguments = new Dictionary<string, string>
                    {
                        { "redirect", "false"}
                    };

                    var query = CreateQuery(JiraRequestMethod.GET, $"content/{jiraAttachment.Id}", httpArguments);
                    var file = query.GetFile();
                    return file;
                case JiraAuthorizationKind.Bearer:
                    // A query with no arguments is a GET on the resource path, and GetFile is
                    // handed the Content value to download.
                    var queryForBearer = CreateQuery();
                    var fileForBearer = queryForBearer.GetFile(jiraAttachment.Content);
                    return fileForBearer;
                default:
                    // Any authorization kind other than Basic or Bearer is rejected before a
                    // request is made.
                    throw new NotSupportedException("Could not download file. Authorization kind is not valid.");
            }
        }
        
        public void DeleteAttachment(string attachmentId)
        {
            // The id is the sub path of a DELETE query, and no reply body is read.
            var query = CreateQuery(JiraRequestMethod.DELETE, attachmentId);
            query.Execute();
        }
    }
}
