/*
 * Fetches an attachment's content as a byte array with a GET to
 * {projectId}/_apis/wit/attachments/{attachmentId}. The file name goes out as a filename query
 * parameter when it is not blank. download=true is added while Download is set.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
  public class GetAttachmentRequest : AzureRestApiRequest<byte[]>
  {
    public string ProjectId { get; private set; }
    public string AttachmentId { get; private set; }
    public string FileName { get; private set; }
    // download If true, prompt the user to download the attachment. 
    public bool Download { get; set; }

    public GetAttachmentRequest(AzureRestApiConnection restApiConnection, string projectId, string attachmentId, string fileName) : base(restApiConnection)
    {
      ProjectId = projectId;
      AttachmentId = attachmentId;
      FileName = fileName;
      // Download starts as true; set it to false afterwards to leave the parameter out.
      Download = true;
    }

    public override RestApiRequestKind RequestKind => RestApiRequestKind.Get;

    public override string GetRequestUri()
    {
      return ProjectId + "/_apis/wit/attachments/" + AttachmentId;
    }

    public override Dictionary<string, string> GetRequestParameters()
    {
      Dictionary<string, string> result = new Dictionary<string, string>();
      if (!string.IsNullOrWhiteSpace(FileName))
      {
        // The key here is lower-case filename, unlike the fileName key of the upload request.
        result.Add("filename", FileName);
      }

      if (Download)
      {
        result.Add("download", "true");
      }

      return result;
    }
  }
}
