/*
 * Describes a GET request for '_apis/projects', answered as a JsonResultArray of
 * TeamProjectReference. It needs only the connection, and GetRequestParameters returns a new empty
 * dictionary, so no filter or paging values are added here.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    public class GetProjectsRequest : AzureRestApiRequest<JsonResultArray<TeamProjectReference>>
    {
        public GetProjectsRequest(AzureRestApiConnection restApiConnection)
            : base(restApiConnection)
        {
        }

        public override RestApiRequestKind RequestKind => RestApiRequestKind.Get;

        public override string GetRequestUri()
        {
            return "_apis/projects";
        }

        public override Dictionary<string, string> GetRequestParameters()
        {
            return new Dictionary<string, string>();
        }
    }
}
