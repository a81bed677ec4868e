/*
 * Base for every service resource. It keeps the connection and has subclasses supply their Path,
 * while CreateQuery builds the query object that each call then executes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Resources
{
    public abstract class CognitiveServicesResourceBase : ICognitiveServicesResource
    {
        internal CognitiveServicesResourceBase(CognitiveServicesConnection connection)
        {
            Connection = connection;
        }

        public abstract string Path { get; }

        internal CognitiveServicesConnection Connection { get; private set; }

        /// <summary>
        /// Optional parts are applied only when given: a null or whitespace sub-path, null
        /// arguments and null content are skipped and left unset on the query. For example,
        /// CreateQuery(GET, "/logs") yields a GET with SubPath "/logs", no content and a null
        /// timeout.
        /// </summary>
        internal CognitiveServicesQuery CreateQuery(CognitiveServicesRequestMethod requestMethod = CognitiveServicesRequestMethod.GET, string subPath = null,
            IEnumerable<KeyValuePair<string, string>> httpArguments = null, object content = null, long? timeoutMillis = null)
        {
            CognitiveServicesQuery query = new CognitiveServicesQuery(Connection, this) { RequestMethod = requestMethod, TimeoutMillis = timeoutMillis };

            if (!string.IsNullOrWhiteSpace(subPath))
            {
                query.SubPath = subPath;
            }
            if (httpArguments != null)
            {
                query.AddHttpArguments(httpArguments);
            }
            if (content != null)
            {
                query.Content = content;
            }

            return query;
        }
    }
}
