/*
 * Base for one API call. Subclasses supply the HTTP kind and relative URI, and may override the
 * body, media type, query parameters and api version, which defaults to "5.0". ExecuteRequest
 * hands the request to the connection it was built with, and that connection reads these members
 * back to build the call.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface
{
    public abstract class AzureRestApiRequest<TResponseType>
    {
        protected AzureRestApiRequest(AzureRestApiConnection restApiConnection)
        {
            RestApiConnection = restApiConnection;
        }

        public AzureRestApiConnection RestApiConnection { get; private set; }
        public abstract RestApiRequestKind RequestKind { get; }

        public virtual object GetRequestContent()
        {
            return null;
        }

        public virtual string GetRequestContentMediaType()
        {
            return "application/json";
        }

        public virtual string ApiVersion => "5.0";

        public virtual Dictionary<string, string> GetRequestParameters()
        {
            return null;
        }

        public abstract string GetRequestUri();

        public TResponseType ExecuteRequest()
        {
            return RestApiConnection.ExecuteRequest(this);
        }
    }
}
