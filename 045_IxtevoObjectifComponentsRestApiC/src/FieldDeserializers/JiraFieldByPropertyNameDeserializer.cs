using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.FieldDeserializers
{
	/// <summary>
	/// JiraFieldByPropertyNameDeserializer transforms JiraIssue fields from a string representing the field name to its matching field specific deserializer method.
	/// </summary>
	public class JiraFieldByPropertyNameDeserializer
	{
		private readonly RiaSession _session;
		private readonly JiraIssue _issue;
		private readonly RestApiConfiguration _configuration;
		private readonly string _credentials;
		private readonly bool _isCloud;

		/// <summary>
		/// constructor retrieves required parameters.
		/// </summary>
		/// <param name="session">RiaSession</param>
		/// <param name="issue">JiraIssue to be deserialized.</param>
		/// <param name="configuration">Rest Api configuration.</param>
		public JiraFieldByPropertyNameDeserializer(RiaSession session, JiraIssue issue, RestApiConfiguration configuration, string credentials, bool isCloud)
		{
			_session = session;
			_issue = issue;
			_configuration = configuration;
			_credentials = credentials;
			_isCloud = isCloud;
		}

		/// <summary>
		/// Tries to deserialize data in the JiraIssue matching the given string.
		/// </summary>
		/// <param name="jiraPropertyName">Property name that is either a customfield or inside <see cref="JiraIssueDataProperties"/></param>
		/// <param name="deserializedFieldValue"></param>
		/// <returns></returns>
		public bool TryDeserializeByPropertyName(string jiraPropertyName, out object deserializedFieldValue)
		{
			deserializedFieldValue = null;

			// All customfields except custom field 11000 are not yet implemented, all other fields are known
			if (jiraPropertyName.Contains("customfield_") && !jiraPropertyName.Contains("customfield_11000"))
			{
				return false;
			}

			// A missing key yields the default pair, whose Value is null.
			KeyValuePair<string, object> keyValuePair = _issue.Fields.FirstOrDefault(f => f.Key == jiraPropertyName);

			switch (jiraPropertyName)
			{
				case "customfield_11000":
					deserializedFieldValue = keyValuePair.Value;
					break;
				case "labels":
					deserializedFieldValue = this.DeserializeLabels(_issue, jiraPropertyName);
					break;
				case "components":
					_issue.Fields.TryGetDeserializedValues(jiraPropertyName, out IEnumerable<JiraComponent> components);
					string componentsString = "";
					// Names are joined with " | ". ReferenceEquals against the last item means a
					// repeated instance in the list ends up with no separator after it.
					foreach (var item in components)
					{
						if (!ReferenceEquals(components.LastOrDefault(), item))
						{
							componentsString += item.Name + " | ";
						}
						else
						{
							componentsString += item.Name;
						}
					}
					deserializedFieldValue = componentsString;
					break;
				case "versions":
				case "fixVersions":
					_issue.Fields.TryGetDeserializedValues<JiraVersion>(jiraPropertyName, out IEnumerable<JiraVersion> versions);
					string versionsString = "";
					foreach (var item in versions)
					{
						if (!ReferenceEquals(versions.LastOrDefault(), item))
						{
							versionsString += item.Name + " | ";
						}
						else
						{
							versionsString += item.Name;
						}
					}
					deserializedFieldValue = versionsString;
					break;
				case "project":
					JiraProject project = new JiraProject();
					if (!_issue.Fields.TryGetDeserializedValue<JiraProject>(jiraPropertyName, out project) || project == null)
					{
						break;
					}
					deserializedFieldValue = project.Name;
					break;
				case "parent":
					JiraIssue parentIssue = new JiraIssue();
					if (!_issue.Fields.TryGetDeserializedValue<JiraIssue>(jiraPropertyName, out parentIssue) || parentIssue == null)
					{
						break;
					}
					deserializedFieldValue = parentIssue.Key;
					break;
				case "resolution":
					JiraResolution resolution = new JiraResolution();
					if (!_issue.Fields.TryGetDeserializedValue<JiraResolution>(jiraPropertyName, out resolution) || resolution == null)
					{
						break;
					}
					deserializedFieldValue = resolution.Name;
					break;
				case "creator":
				case "assignee":
				case "reporter":
					JiraUser user = new JiraUser();
					if (!_issue.Fields.TryGetDeserializedValue<JiraUser>(jiraPropertyName, out user) || user == null)
					{
						break;
					}
					deserializedFieldValue = user.DisplayName;
					break;
				case "progress":
				//Settable per customfield but not used by jira core, so not important.
				case "aggregateprogress":
					JiraProgress progress = new JiraProgress();
					_issue.Fields.TryGetDeserializedValue<JiraProgress>(jiraPropertyName, out progress);
					if (progress == null || string.IsNullOrEmpty(progress.Percent))
					{
						break;
					}
					deserializedFieldValue = String.Format("{0}%", progress.Percent);
					break;
				case "timetracking":
					JiraTimeTracking timeTracking = new JiraTimeTracking();
					_issue.Fields.TryGetDeserializedValue<JiraTimeTracking>(jiraPropertyName, out timeTracking);
					if (timeTracking == null)
					{
						break;
					}
					deserializedFieldValue = timeTracking.RemainingEstimate;
					break;
				// Attachments are returned as the enumerable itself, not as text.
				case "attachment":
					//Returns IEnumerable, should be returned directly
					if (!_issue.Fields.TryGetDeserializedValues<JiraAttachment>(jiraPropertyName, out IEnumerable<JiraAttachment> attachments))
					{
						break;
					}
					deserializedFieldValue = attachments;
					break;
				case "issuelinks":
					deserializedFieldValue = GetLinkedIssueAsSemicolonSeperatedString(_issue.Fields, jiraPropertyName);
					break;
				case "status":
					//returns jiraStatus, but only Status.name as string is wanted
					JiraStatus status = new JiraStatus();
					if (!_issue.Fields.TryGetDeserializedValue<JiraStatus>(jiraPropertyName, out status) || status == null)
					{
						break;
					}
					deserializedFieldValue = status.Name;
					break;
				case "issuelink":
					//jira returns links for all customers (even for cloud) with URL + "/browse/" + IssueKey so we can build it ourselves instead of relying on jira for it
					deserializedFieldValue = CreateLinkToIssue(_configuration.Url, _issue.Key);
					break;
				case "issuekey":
					deserializedFieldValue = _issue.Key;
					break;
				// Server instances return the raw wiki markup. Cloud instances convert the ADF
				// value to rich text, and only when a rendered HTML value exists, since that is
				// the source of the image URLs.
				case "description":
					if (!_isCloud)
					{
						deserializedFieldValue = keyValuePair.Value; // Wiki Markup value
						break;
					}
					if (_issue.RenderedFields == null || !_issue.RenderedFields.TryGetValue(jiraPropertyName, out object htmlValue))
					{
						// HTML value (if available)
						break;
					}

					FontViewData fontData = null;

					// With no product context, the font stays null and the converter receives no
					// font family or size.
					var product = _session.GetContextOrDefault(_configuration.Instance);
					if(product != null){
						fontData = DefaultFontService.GetDefaultFontForContext(_session, product);
					}

					deserializedFieldValue = AdfFieldDeserializer.Deserialize(keyValuePair.Value?.ToString(), htmlValue != null ? htmlValue.ToString() : null, _configuration.Url, _credentials, fontData);
					break;

				//Unsupported Fields for now:
				//These Fields either need special deserialization or require some additional frontend implementations
				case "watches":
				case "comment":
				case "worklog":
				case "votes":
				case "subtasks":
					break;
				default:
					return false;
			}
			return true;
		}

		private string DeserializeLabels(JiraIssue issue, string jiraPropertyName)
		{
			issue.Fields.TryGetDeserializedValues(jiraPropertyName, out IEnumerable<string> labels);
			string issueLabel = "";
			if (labels == null)
			{
				return null;
			}
			foreach (var label in labels)
			{
				// Compares by string value, so a label equal to the last one gets no separator.
				// For ["a","b","a"] the result is "ab | a".
				if (labels.LastOrDefault() != label)
				{
					issueLabel += label + " | ";
				}
				else
				{
					issueLabel += label;
				}
			}
			return issueLabel;
		}

		public static object GetLinkedIssueAsSemicolonSeperatedString(JiraIssueFields fields, string fieldKey)
		{
			// Each link is written as "id|typeName;". Links with no outward issue or no type are
			// skipped, so inward links never appear.
			fields.TryGetDeserializedValues<JiraLinkIssueRequest>(fieldKey, out IEnumerable<JiraLinkIssueRequest> links);

			var linkedIssueIdAndTypeNames = string.Empty;

			foreach (var link in links)
			{
				if (link.OutwardIssue != null && link.Type != null)
				{
					linkedIssueIdAndTypeNames += $"{link.OutwardIssue.Id}|{link.Type.Name};";
				}
			}

			return linkedIssueIdAndTypeNames;
		}

		private static string CreateLinkToIssue(string url, string issueKey)
		{
			string link = url;
			// We need to make sure that link does end with '/' so that the link is correct
			if (!link.EndsWith("/"))
			{
				link += "/"; // We have to append a / at the end, since the baseurl does not include / at the end
			}

			link += "browse/" + issueKey;

			// remove any whitespace
			link = link.Trim();

			return link; // Return the absolute view link to the issue in Jira
		}

		private string GetAuthorizationWithCredentials(RestApiConfiguration restApiConfiguration)
		{
			// Basic sends base64 of "login:password". ApiToken sends the decrypted token unencoded
			// as a Bearer value.
			switch ((JiraAuthorizationKind)restApiConfiguration.AuthorizationKind)
			{
				case JiraAuthorizationKind.Basic:
					return "Basic " + GetEncodedBasicCredentials(restApiConfiguration);
				case JiraAuthorizationKind.Bearer:
					return "Bearer " + GetEncodedBearerCredentials(restApiConfiguration);
				default:
					throw new Exception("Authorization for Jira Connection is not valid.");
			}
		}

		private string GetEncodedBasicCredentials(RestApiConfiguration restApiConfiguration)
		{
			return GetEncodedCredentials(
				$"{restApiConfiguration.Login}:{RestApiConfigurationDialogDataService.DecryptData(restApiConfiguration.Password)}");
		}

		private string GetEncodedBearerCredentials(RestApiConfiguration restApiConfiguration)
		{
			return RestApiConfigurationDialogDataService.DecryptData(restApiConfiguration.Password);
		}

		private string GetEncodedCredentials(string credentials)
		{
			return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
		}
	}
}
