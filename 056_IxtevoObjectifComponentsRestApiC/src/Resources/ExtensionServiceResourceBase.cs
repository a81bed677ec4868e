/*
 * Base for service resources: it holds the shared connection and offers three factories that build
 * ordinary, multipart and file download queries with the same setup. Each factory sets the method
 * and timeout, sets the sub-path only when it is not blank, and adds query arguments only when
 * some are given. CreateQuery also attaches a body. Subclasses supply Path, which BuildUrl places
 * straight after the server URL.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Resources
{
	public abstract class ExtensionServiceResourceBase : IExtensionServiceResource
	{
		internal ExtensionServiceConnection Connection { get; private set; }

		/// <summary>
		/// Internal, so only types in this assembly can derive from this class.
		/// </summary>
		internal ExtensionServiceResourceBase(ExtensionServiceConnection connection)
		{
			Connection = connection;
		}

		/// <summary>
		/// Starts with a slash in the shown subclass, since no separator is added between the
		/// server URL and the path.
		/// </summary>
		public abstract string Path { get; }

		internal ExtensionServiceQuery CreateQuery(ExtensionServiceRequestMethod requestMethod = ExtensionServiceRequestMethod.GET, string subPath = null, IEnumerable<KeyValuePair<string, string>> httpArguments = null, object content = null, long? timeoutMillis = null)
		{
			// The query gets this resource so it can read Path when building the URL; a null
			// timeout leaves the default of 100000 ms.
			var request = new ExtensionServiceQuery(Connection, this) { RequestMethod = requestMethod, TimeoutMillis = timeoutMillis };

			if (!string.IsNullOrWhiteSpace(subPath))
			{
				request.SubPath = subPath;
			}

			if (httpArguments != null)
			{
				request.AddHttpArguments(httpArguments);
			}

			if (content != null)
			{
				request.Content = content;
			}

			return request;
		}

		internal ExtensionServiceMultipartQuery CreateMultipartQuery(ExtensionServiceRequestMethod requestMethod = ExtensionServiceRequestMethod.GET, string subPath = null, IEnumerable<KeyValuePair<string, string>> httpArguments = null, long? timeoutMillis = null)
		{
			var request = new ExtensionServiceMultipartQuery(Connection, this) { RequestMethod = requestMethod, TimeoutMillis = timeoutMillis };

			if (!string.IsNullOrWhiteSpace(subPath))
			{
				request.SubPath = subPath;
			}

			if (httpArguments != null)
			{
				request.AddHttpArguments(httpArguments);
			}

			return request;
		}

		internal ExtensionServiceFileDownloadQuery CreateFileDownloadQuery(ExtensionServiceRequestMethod requestMethod = ExtensionServiceRequestMethod.GET, string subPath = null, IEnumerable<KeyValuePair<string, string>> httpArguments = null, long? timeoutMillis = null)
		{
			var request = new ExtensionServiceFileDownloadQuery(Connection, this) { RequestMethod = requestMethod, TimeoutMillis = timeoutMillis };

			if (!string.IsNullOrWhiteSpace(subPath))
			{
				request.SubPath = subPath;
			}

			if (httpArguments != null)
			{
				request.AddHttpArguments(httpArguments);
			}

			return request;
		}
	}
}
