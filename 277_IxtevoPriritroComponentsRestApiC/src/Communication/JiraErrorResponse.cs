/*
 * Holds the error body of a Jira response: a flat list of messages plus a map of field errors.
 * Either part may be null or empty, and HasMessages is true when either one holds an entry.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication
{
    internal class JiraErrorResponse
    {
		[JsonProperty("errorMessages")]
	    public IEnumerable<string> ErrorMessages { get; set; }

		[JsonProperty("errors")]
		public IDictionary<string, string> Errors { get; set; }

		[JsonIgnore]
		public bool HasMessages => (ErrorMessages != null && ErrorMessages.Any()) || (Errors != null && Errors.Any());

	    [JsonIgnore]
	    public IEnumerable<string> Messages
	    {
		    get
		    {
			    // Yields the plain messages first and then the field errors, skipping whichever
			    // part is null.
			    if (ErrorMessages != null)
				    foreach (var message in ErrorMessages)
				    {
					    yield return message;
				    }

				if (Errors != null)
					foreach (var message in Errors)
					{
						// A field error with key summary and value required becomes "summary:
						// required".
						yield return $"{message.Key}: {message.Value}";
					}
			}
		}
    }
}
