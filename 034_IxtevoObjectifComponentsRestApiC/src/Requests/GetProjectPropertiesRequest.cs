/*
 * Describes a GET request that reads a project's properties, answered as a JsonResultArray of
 * ProjectProperty. The project id goes into the path. An optional list of property keys, given
 * through the second constructor, becomes a single comma-separated 'keys' parameter.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    public class GetProjectPropertiesRequest : AzureRestApiRequest<JsonResultArray<ProjectProperty>>
    {
        private string _projectId;
        /// <summary>
        /// Stays null with the first constructor, which makes GetRequestParameters return an empty
        /// dictionary.
        /// </summary>
        private List<string> _propertyKeys;

        public GetProjectPropertiesRequest(AzureRestApiConnection restApiConnection, string projectId) : base(restApiConnection)
        {
            _projectId = projectId;
        }

        public GetProjectPropertiesRequest(AzureRestApiConnection restApiConnection, string projectId, List<string> propertyKeys) : base(restApiConnection)
        {
            _projectId = projectId;
            _propertyKeys = propertyKeys;
        }

        public override RestApiRequestKind RequestKind => RestApiRequestKind.Get;

        public override string ApiVersion => "5.0-preview.1";

        public override string GetRequestUri()
        {
            return $"_apis/projects/{_projectId}/properties";
        }

        public override Dictionary<string, string> GetRequestParameters()
        {
            var requestParameters = new Dictionary<string, string>();

            // Null and empty lists both add nothing. Keys ['A','B'] become keys=A,B, with no
            // escaping or trimming done here.
            if (_propertyKeys != null && _propertyKeys.Any())
            {
                requestParameters.Add("keys", String.Join(",", _propertyKeys));
            }

            return requestParameters;
        }
    }
}
