/*
 * Uploads a stream as a work item attachment with a POST to {projectId}/_apis/wit/attachments and
 * expects an AttachmentReference back. It overrides the base request's hooks. The body is the raw
 * stream, sent as application/octet-stream. The query holds only those of the file name, area path
 * and upload type that are not blank.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System.Collections.Generic;
using System.IO;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
  public class CreateAttachmentRequest : AzureRestApiRequest<AttachmentReference>
  {
    public string ProjectId { get; private set; }
    // fileName Required. The name of the file. 
    public string FileName { get; private set; }
    // Stream to upload
    public Stream FileContent { get; private set; }
    // areaPath The area path related to this work item. 
    public string AreaPath { get; set; }
    // uploadType Attachment upload type: Simple or Chunked. 
    public string UploadType { get; set; }

    public CreateAttachmentRequest(AzureRestApiConnection restApiConnection, string projectId, string fileName, Stream fileContent) : base(restApiConnection)
    {
      ProjectId = projectId;
      FileName = fileName;
      // The stream is kept as given, not read or copied. The caller still owns it, and it must
      // still be readable when GetRequestContent's result is used.
      FileContent = fileContent;
    }

    public override RestApiRequestKind RequestKind => RestApiRequestKind.Post;

    public override string GetRequestContentMediaType()
    {
      return "application/octet-stream";
    }

    public override object GetRequestContent()
    {
      return FileContent;
    }

    /// <summary>
    /// Example: FileName "a.txt" with a blank AreaPath and a blank UploadType gives only
    /// fileName=a.txt; a null, empty or whitespace value is never sent.
    /// </summary>
    public override Dictionary<string, string> GetRequestParameters()
    {
      Dictionary<string, string> result = new Dictionary<string, string>();
      if (!string.IsNullOrWhiteSpace(AreaPath))
      {
        result.Add("areaPath", AreaPath);
      }

      if (!string.IsNullOrWhiteSpace(FileName))
      {
        result.Add("fileName", FileName);
      }

      if (!string.IsNullOrWhiteSpace(UploadType))
      {
        result.Add("uploadType", UploadType);
      }

      return result;
    }

    public override string GetRequestUri()
    {
      return ProjectId + "/_apis/wit/attachments";
    }
  }
}
