/*
 * Base for every Jira resource. It keeps the connection, has each subclass name its endpoint path,
 * and builds JiraQuery objects bound to both.
 */
using System.Collections.Generic;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public abstract class JiraResourceBase : IJiraResource
	{
		public abstract string Path { get; }

		internal JiraConnection Connection
		{
			get;
			private set;
		}

		protected int ApiVersion
		{
			get
			{
				// Basic connections use API version 3, and every other kind, including a null
				// connection, uses version 2. So Path reads api/3/issue or api/2/issue depending
				// on authorization.
				return Connection?.AuthorizationKind == JiraAuthorizationKind.Basic ? 3 : 2;
			}
		}

		internal JiraResourceBase(JiraConnection connection)
		{
			Connection = connection;
		}

		/// <summary>
		/// Applies only a non-blank sub path, a non-null argument map and non-null content;
		/// anything else keeps the JiraQuery's own defaults.
		/// </summary>
		internal JiraQuery CreateQuery(JiraRequestMethod requestMethod = JiraRequestMethod.GET, string subPath=null, IDictionary<string, string> httpArguments = null, object content = null)
		{
			var query = new JiraQuery(Connection, this) { RequestMethod = requestMethod };

			if (!string.IsNullOrWhiteSpace(subPath))
				query.SubPath = subPath;

			if (httpArguments != null)
				query.AddHttpArguments(httpArguments);

			if (content != null)
				query.Content = content;

			return query;
		}
	}
}
