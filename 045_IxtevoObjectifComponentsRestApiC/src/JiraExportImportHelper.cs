/*
 * Builds a Jira REST client, turns the fields of fetched Jira issues into flat JiraIssueFields
 * maps of display values, writes such values into requirement string properties, and finds import
 * requirements that several target packages reach. A caller first creates the client with
 * InitializeJiraConnectionWithLogging and then validates it with CheckLogin. Issues are converted
 * either by the create-meta overload of DeserializeFields or by the schema-free overload. The
 * create-meta overload asks GetFieldValueByKey first and falls back to the issue type's field
 * schema, while the schema-free overload uses its own fixed key switch. Multi-valued fields are
 * joined with " | ", and issue links become "id|type;" segments. The class is static, and its
 * shared state is limited to the logger, the split-character array and two constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using static Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices.Extensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
    public static class JiraExportImportHelper
    {
        #region constants

        private static readonly ILog _logger = LogManager.GetLogger(typeof(JiraExportImportHelper));
        /// <summary>
        /// Separator used to read a configuration's AdditionalConfiguration as a list of package
        /// names. Empty entries are dropped, so "Alpha;;Beta;" yields Alpha and Beta.
        /// </summary>
        private static char[] jiraConfigurationSplitChars = { ';' };
        public const string IssueTypeDefault = "Story";
        /// <summary>
        /// Same text as the "status" key that both DeserializeFields overloads and
        /// GetFieldValueByKey switch on.
        /// </summary>
        public const string StatusKey = "status";

        #endregion

        #region JiraConnection

        /// <summary>
        /// Copies the password into a read-only SecureString and makes sure the URL has a scheme
        /// before it creates the client. Credentials are validated separately by CheckLogin. url
        /// and password must not be null, because Contains and ToCharArray are called on them.
        /// </summary>
        public static JiraRestApi InitializeJiraConnectionWithLogging(string url, string login, string password, RestApiViewDatas.Constants.RestApiAuthorizationKind restApiAuthorizationKind)
        {
            var jiraPassword = new SecureString();
            // Characters are appended in order. MakeReadOnly then locks the SecureString so the
            // client receives a value that cannot be changed afterwards.
            password.ToCharArray().ForEach(jiraPassword.AppendChar);
            jiraPassword.MakeReadOnly();

            if (!url.Contains("https://") && !url.Contains("http://"))
            {
                url = "https://" + url;
            }

            _logger.Info("Initializing data for connection to Jira...");

            var jiraRestApi = new JiraRestApi(url, login, jiraPassword, restApiAuthorizationKind.GetRestApiAuthorizationKind());

            _logger.Info("Successfully initialized data for connection to Jira.");

            return jiraRestApi;
        }

        /// <summary>
        /// Uses the client's own user check. On failure it throws a message string shaped as
        /// "_MESSAGE_|key|configuration name", so the configuration's name travels with the error
        /// text.
        /// </summary>
        public static void CheckLogin(JiraRestApi jra, RestApiConfiguration restApiConfiguration)
        {
            _logger.Info("Attempting to authenticate login information in selected configurations");

            if (!jra.User.CheckLogin())
            {
                _logger.Info("Authentication failed.");
                throw new Exception("_MESSAGE_|RestApiSynchronizationDialog_Synchronize_InvalidLogin|" + restApiConfiguration.Name);
            }

            _logger.Info("Authentication succeeded.");
        }

        /// <summary>
        /// Returns the text before the first space: "ABC My Project" gives "ABC". Input without a
        /// space is returned whole, and input that starts with a space gives an empty string.
        /// </summary>
        public static string GetProjectKey(string projectKeyAndName)
        {
            var indexOfSpace = projectKeyAndName.IndexOf(' ');
            if (indexOfSpace == -1)
            {
                indexOfSpace = projectKeyAndName.Length;
            }
            return projectKeyAndName.Substring(0, indexOfSpace);
        }

        #endregion

        #region JiraImport

        /// <summary>
        /// Returns an empty map when createMeta has no project with projectId, when the issue has
        /// no readable issuetype, or when that type is not listed for the project. Otherwise the
        /// map starts with issuekey and issuelink entries. Each issue field is then resolved by
        /// GetFieldValueByKey, then by the custom-field check, then by the schema type switch. A
        /// field that GetFieldValueByKey leaves null and that is absent from the issue type's field
        /// metadata is dropped.
        /// </summary>
        public static JiraIssueFields DeserializeFields(RestApiConfiguration configuration, JiraIssue issue, JiraCreateMeta createMeta, string projectId)
        {
            var issueFields = new JiraIssueFields();

            var project = createMeta.Projects.FirstOrDefault(p => p.Id == projectId);
            if (project == null)
            {
                return issueFields;
            }

            JiraIssueType issueIssuetype = new JiraIssueType();
            if (!issue.Fields.TryGetDeserializedValue("issuetype", out issueIssuetype))
            {
                return issueFields;
            }

            var issueType = project.IssueTypes.FirstOrDefault(it => it.Id == issueIssuetype.Id);
            if (issueType == null)
            {
                return issueFields;
            }
            issueFields.Add("issuekey", issue.Key);
            issueFields.Add("issuelink", CreateLinkToIssue(configuration.Url, issue.Key));
            foreach (var field in issue.Fields)
            {
                // Known system fields such as labels, status and users are resolved by key first.
                // A null here means GetFieldValueByKey did not handle the field or could not
                // deserialize it, and only then is the schema consulted.
                var value = GetFieldValueByKey(issue, field);
                if (value != null)
                {
                    issueFields.Add(field.Key, value);
                    continue;
                }

                // Only fields listed in the issue type's create metadata get schema-based
                // handling, so unknown custom fields are skipped.
                if (issueType.Fields.TryGetValue(field.Key, out var issueTypeField))
                {
                    JiraJsonType schemaType = issueTypeField.Schema;

                    if (schemaType == null)
                    {
                        return null;
                    }

                    // Currently only schemas whose Custom type ends in "labels" give a value here,
                    // and that value is joined like system labels.
                    value = GetFieldValueForCustomField(issue, schemaType, field);
                    if (value != null)
                    {
                        issueFields.Add(field.Key, value);
                        continue;
                    }

                    switch (schemaType.Type)
                    {
                        case "string":
                        case "number":
                        case "datetime":
                            // Scalar JSON types are stored as the raw deserialized value, without
                            // conversion.
                            issueFields.Add(field.Key, field.Value);
                            break;
                        case "date":                            
                            // The date is parsed from the value's text with DateTime.TryParse. A
                            // field that does not parse is left out rather than stored as text.
                            if (!DateTime.TryParse(field.Value?.ToString(), out var date))
                            {
                                // Inside the switch, continue moves the foreach on to the next
                                // field, so nothing is added for this one.
                                continue;
                            }
                            issueFields.Add(field.Key, date);                            
                            break;
                        case "option":
                            if (!issue.Fields.TryGetDeserializedValue(field.Key, out JiraOptionValue optionValue) || optionValue == null)
                            {
                                continue;
                            }
                            issueFields.Add(field.Key, optionValue.Value);
                            break;
                        case "option-with-child":
                            if (!issue.Fields.TryGetDeserializedValue(field.Key, out JiraOptionWithChildValue valueWithChild) || valueWithChild == null)
                            {
                                continue;
                            }
                            // The parent option and the child option are joined with " - ": parent
                            // "Hardware" with child "Disk" gives "Hardware - Disk". A missing or
                            // empty child leaves only the parent value.
                            var combinedValue = valueWithChild.Value.ToString();
                            JiraSimpleValue child = valueWithChild.Child;
                            if (child != null && !String.IsNullOrEmpty(child.Value))
                            {
                                combinedValue = combinedValue + " - " + child.Value;
                            }
                            issueFields.Add(field.Key, combinedValue);
                            break;
                        case "issuetype":
                            var issueTypeValue = new JiraIssueType();
                            if (!issue.Fields.TryGetDeserializedValue(field.Key, out issueTypeValue) || issueTypeValue == null)
                            {
                                continue;
                            }
                            issueFields.Add(field.Key, issueTypeValue.Name);
                            break;
                        case "priority":
                            var priority = new JiraPriority();
                            if (!issue.Fields.TryGetDeserializedValue(field.Key, out priority) || priority == null)
                            {
                                continue;
                            }
                            issueFields.Add(field.Key, priority.Name);
                            break;
                        case "array":
                            // The boolean result is not checked, and the null test below covers a
                            // failed read. Non-null entries are joined with " | ", so A, B and C
                            // give "A | B | C".
                            issue.Fields.TryGetDeserializedValues(field.Key, out IEnumerable<JiraSimpleValue> simpleValues);
                            string combinedStrings = string.Empty;
                            if (simpleValues == null)
                            {
                                continue;
                            }

                            foreach (var simpleValue in simpleValues)
                            {
                                if (simpleValue != null)
                                {
                                    if (simpleValues.LastOrDefault() != simpleValue)
                                    {
                                        combinedStrings = combinedStrings + simpleValue.Value + " | ";
                                    }
                                    else
                                    {
                                        combinedStrings += simpleValue.Value;
                                    }
                                }
                            }

                            issueFields.Add(field.Key, combinedStrings);
                            break;
                        default:
                            // Schema types not named above keep their raw value.
                            issueFields.Add(field.Key, field.Value);
                            break;
                    }
                }
            }

            return issueFields;
        }

        /// <summary>
        /// Guarantees exactly one added slash before "browse/", so "host" and "host/" both give
        /// "host/browse/KEY". Trim only strips whitespace at the two ends of the finished link.
        /// </summary>
        public static string CreateLinkToIssue(string url, string issueKey)
        {
            string linkToIssue = url;
            if (!linkToIssue.EndsWith("/"))
            {
                linkToIssue += "/";
            }
            linkToIssue += "browse/" + issueKey;
            return linkToIssue.Trim();
        }

        /// <summary>
        /// Schema-free conversion with a fixed mapping: every custom field except customfield_11000
        /// is skipped, and bulky collections such as comments and worklogs are dropped. Object
        /// fields are reduced to a name, key or display name, and lists become " | " joined
        /// strings. Unlike GetFieldValueByKey, this overload drops timetracking and attachment and
        /// never adds issuekey or issuelink.
        /// </summary>
        public static JiraIssueFields DeserializeFields(JiraIssue issue)
        {
            var issueFields = new JiraIssueFields();

            foreach (var field in issue.Fields)
            {
                // This check runs before the switch, so among custom fields only customfield_11000
                // ever reaches it.
                if (field.Key.Contains("customfield_") && !field.Key.Contains("customfield_11000"))
                {
                    continue;
                }

                switch (field.Key)
                {
                    case "watches":
                    case "comment":
                    case "worklog":
                    case "attachment":
                    case "votes":
                    case "subtasks":
                    case "timetracking":
                        continue;
                    case "customfield_11000":
                        // This one custom field is stored under the readable key "Start date"
                        // instead of its field id, with its raw value.
                        issueFields.Add("Start date", field.Value);
                        break;
                    case "labels":
                        issue.Fields.TryGetDeserializedValues(field.Key, out IEnumerable<string> labels);
                        string labelString = "";
                        if (labels == null)
                        {
                            continue;
                        }

                        // Labels are joined with " | ", so ["ui","bug"] gives "ui | bug". An empty
                        // list gives "".
                        foreach (var label in labels)
                        {
                            if (labels.LastOrDefault() != label)
                            {
                                labelString = labelString + label + " | ";
                            }
                            else
                            {
                                labelString += label;
                            }
                        }

                        issueFields.Add(field.Key, labelString);
                        break;
                    case "components":
                        issue.Fields.TryGetDeserializedValues(field.Key, out IEnumerable<JiraComponent> components);
                        string componentString = "";

                        foreach (var component in components)
                        {
                            if (components.LastOrDefault() != component)
                            {
                                componentString = componentString + component.Name + " | ";
                            }
                            else
                            {
                                componentString += component.Name;
                            }
                        }

                        issueFields.Add(field.Key, componentString);
                        break;
                    case "versions":
                    case "fixVersions":
                        issue.Fields.TryGetDeserializedValues(field.Key, out IEnumerable<JiraVersion> versions);
                        string versionString = "";

                        foreach (var version in versions)
                        {
                            if (versions.LastOrDefault() != version)
                            {
                                versionString = versionString + version.Name + " | ";
                            }
                            else
                            {
                                versionString += version.Name;
                            }
                        }

                        issueFields.Add(field.Key, versionString);
                        break;
                    case "project":
                        var project = new JiraProject();
                        if (!issue.Fields.TryGetDeserializedValue(field.Key, out project) || project == null)
                        {
                            continue;
                        }
                        issueFields.Add(field.Key, project.Name);
                        break;
                    case "parent":
                        var parent = new JiraIssue();
                        if (!issue.Fields.TryGetDeserializedValue(field.Key, out parent) || parent == null)
                        {
                            continue;
                        }
                        issueFields.Add(field.Key, parent.Key);
                        break;
                    case "resolution":
                        var resolution = new JiraResolution();
                        if (!issue.Fields.TryGetDeserializedValue(field.Key, out resolution) || resolution == null)
                        {
                            continue;
                        }
                        issueFields.Add(field.Key, resolution.Name);
                        break;
                    case "issuetype":
                        var issueType = new JiraIssueType();
                        if (!issue.Fields.TryGetDeserializedValue(field.Key, out issueType) || issueType == null)
                        {
                            continue;
                        }
                        issueFields.Add(field.Key, issueType.Name);
                        break;
                    case "priority":
                        var priority = new JiraPriority();
                        if (!issue.Fields.TryGetDeserializedValue(field.Key, out priority) || priority == null)
                        {
                            continue;
                        }
                        issueFields.Add(field.Key, priority.Name);
                        break;
                    case "status":
                        // Goes through DeserializeIssueField, which also copes with a null issue
                        // or Fields collection by returning null, and the field is then skipped.
                        var status = DeserializeIssueField<JiraStatus>(issue, field.Key);
                        if (status == null)
                        {
                            continue;
                        }
                        issueFields.Add(field.Key, status.Name);
                        break;
                    case "creator":
                    case "assignee":
                    case "reporter":
                        var user = new JiraUser();
                        if (!issue.Fields.TryGetDeserializedValue(field.Key, out user) || user == null)
                        {
                            continue;
                        }
                        issueFields.Add(field.Key, user.DisplayName);
                        break;
                    case "progress":
                    case "aggregateprogress":
                        var progress = new JiraProgress();
                        // The read result is not checked, and the null or empty Percent test
                        // decides instead. Percent is text, so "40" becomes "40%".
                        issue.Fields.TryGetDeserializedValue(field.Key, out progress);
  
                        if (progress == null || String.IsNullOrEmpty(progress.Percent))
                        {
                            continue;
                        }
                        issueFields.Add(field.Key, progress.Percent + "%");
                        break;
                    case "issuelinks":
                        // Stores links as "outwardId|linkType;" segments, and only outward links
                        // are included.
                        issueFields.Add(field.Key, GetLinkedIssueAsSemicolonSeperatedString(issue.Fields, field.Key));
                        break;
                    default:
                        issueFields.Add(field.Key, field.Value);
                        break;
                }
            }
            return issueFields;
        }

        #region JiraFieldDeserialize
        /// <summary>
        /// Returns a display value for well-known system keys and for customfield_11000, or null to
        /// signal "not handled here". The create-meta DeserializeFields then tries the schema path.
        /// A handled key whose value fails to deserialize also returns null, so that path gets a
        /// second chance at it.
        /// </summary>
        public static object GetFieldValueByKey(JiraIssue issue, KeyValuePair<string, object> field)
        {
            if (field.Key.Contains("customfield_") && !field.Key.Contains("customfield_11000"))
            {
                return null;
            }

            switch (field.Key)
            {
                case "customfield_11000":
                    // customfield_11000 and description are returned as raw values without any
                    // conversion.
                    return field.Value;
                case "description":
                    return field.Value;
                case "labels":
                    return DeserializeLabels(issue, field);
                case "components":
                    issue.Fields.TryGetDeserializedValues(field.Key, out IEnumerable<JiraComponent> components);
                    string componentString = "";

                    foreach (var component in components)
                    {
                        if (components.LastOrDefault() != component)
                        {
                            componentString = componentString + component.Name + " | ";
                        }
                        else
                        {
                            componentString += component.Name;
                        }
                    }

                    return componentString;
                case "versions":
                case "fixVersions":
                    issue.Fields.TryGetDeserializedValues(field.Key, out IEnumerable<JiraVersion> versions);
                    string versionString = "";

                    foreach (var version in versions)
                    {
                        if (versions.LastOrDefault() != version)
                        {
                            versionString = versionString + version.Name + " | ";
                        }
                        else
                        {
                            versionString += version.Name;
                        }
                    }

                    return versionString;
                case "project":
                    var project = new JiraProject();
                    if (!issue.Fields.TryGetDeserializedValue(field.Key, out project) || project == null)
                    {
                        return null;
                    }
                    return project.Name;
                case "parent":
                    var parent = new JiraIssue();
                    if (!issue.Fields.TryGetDeserializedValue(field.Key, out parent) || parent == null)
                    {
                        return null;
                    }
                    return parent.Key;
                case "resolution":
                    var resolution = new JiraResolution();
                    if (!issue.Fields.TryGetDeserializedValue(field.Key, out resolution) || resolution == null)
                    {
                        return null;
                    }
                    return resolution.Name;
                case "creator":
                case "assignee":
                case "reporter":
                    var user = new JiraUser();
                    if (!issue.Fields.TryGetDeserializedValue(field.Key, out user) || user == null)
                    {
                        return null;
                    }
                    return user.DisplayName;
                case "progress":
                case "aggregateprogress":
                    var progress = new JiraProgress();
                    issue.Fields.TryGetDeserializedValue(field.Key, out progress);

                    if (progress == null || String.IsNullOrEmpty(progress.Percent))
                    {
                        return null;
                    }
                    return progress.Percent + "%";
                case "timetracking":
                    var timetracking = new JiraTimeTracking();
                    issue.Fields.TryGetDeserializedValue(field.Key, out timetracking);
                    if (timetracking == null)
                    {
                        return null;
                    }
                    // Only the remaining-estimate text is kept from the time tracking object.
                    return timetracking.RemainingEstimate;
                case "attachment":
                    if (!issue.Fields.TryGetDeserializedValues(field.Key, out IEnumerable<JiraAttachment> attachments))
                    {
                        return null;
                    }
                    // Unlike the other cases, this returns the deserialized attachment list itself
                    // rather than a string.
                    return attachments;
                case "issuelinks":
                    return GetLinkedIssueAsSemicolonSeperatedString(issue.Fields, field.Key);
                case "status":
                    if (!issue.Fields.TryGetDeserializedValue(field.Key, out JiraStatus status) || status == null)
                    {
                        return null;
                    }
                    return status.Name;
                // These keys return null here. In the create-meta overload, they can still be
                // converted by the schema switch when the issue type lists them.
                case "watches":
                case "comment":
                case "worklog":
                case "votes":
                case "subtasks":
                default:
                    return null;
            }
        }

        /// <summary>
        /// Handles custom fields by their schema's Custom type text. An empty Custom value, or one
        /// not ending in "labels", returns null so that the caller falls through to the schema type
        /// switch.
        /// </summary>
        public static object GetFieldValueForCustomField(JiraIssue issue, JiraJsonType jiraJsonType, KeyValuePair<string, object> field)
        {
            if (String.IsNullOrEmpty(jiraJsonType.Custom))
            {
                return null;
            }

            if (jiraJsonType.Custom.EndsWith("labels"))
            {
                return DeserializeLabels(issue, field);
            }

            return null;
        }

        /// <summary>
        /// Returns null when the labels cannot be read, which lets callers keep looking. An empty
        /// list gives "", and other lists are joined with " | ".
        /// </summary>
        private static string DeserializeLabels(JiraIssue issue, KeyValuePair<string, object> field)
        {
            issue.Fields.TryGetDeserializedValues(field.Key, out IEnumerable<string> labels);
            string labelString = "";
            if (labels == null)
            {
                return null;
            }

            foreach (var label in labels)
            {
                if (labels.LastOrDefault() != label)
                {
                    labelString = labelString + label + " | ";
                }
                else
                {
                    labelString += label;
                }
            }

            return labelString;
        }

        /// <summary>
        /// Generic single-field read. It yields null, the default for the class constraint, when
        /// the issue, its Fields or the deserialization is missing or fails.
        /// </summary>
        public static TFieldType DeserializeIssueField<TFieldType>(JiraIssue issue, string fieldKey) where TFieldType : class
        {
            if (issue != null && issue.Fields != null && issue.Fields.TryGetDeserializedValue<TFieldType>(fieldKey, out TFieldType fieldValue))
            {
                return fieldValue;
            }
            return default(TFieldType);
        }

        #endregion

        #region JiraProjectConfig

        /// <summary>
        /// Ensures the stereotype has a string property type named key, then sets value on the
        /// requirement's first property of that type. If the requirement has none, it adds a new
        /// property parented to req.Instance. Whether the type already existed makes no difference
        /// here, because the returned flag is ignored.
        /// </summary>
        public static void UpdateOrCreateStringProperty(RiaSession session, Requirement req, IStereoType issueStereoType, string key, string value)
        {
            GetOrCreateStringPropertyType(session, key, issueStereoType, out IPropertyType propertyType);
            {
                var prop = req.AllProperties.FirstOrDefault(p => p.PropertyType.Equals(propertyType));
                if (prop != null)
                {
                    prop.ValueAsString = value;
                }
                else
                {
                    var property = new IProperty
                    {
                        Parent = req.Instance,
                        PropertyType = propertyType,
                        ValueAsString = value
                    };
                    req.AddItemToAllProperties(property);
                }
            }
        }

        private static bool GetOrCreateStringPropertyType(RiaSession session, string propertyTypeName, IStereoType issueStereoType, out IPropertyType propertyType)
        {
            // The lookup by name is done in the session's context. On a miss, a new string
            // property type is attached to the stereotype and saved through the session. The
            // method returns true when the type already existed and false when it was created.
            propertyType = issueStereoType.GetPropertyTypeByName(propertyTypeName, session.GetContext());
            if (propertyType != null)
            {
                return true;
            }

            propertyType = new IPropertyType
            {
                Name = propertyTypeName,
                Type = EntityComponent.EntityEnums.PropertyTypeType.PTT_STRINGPROPERTY
            };

            issueStereoType.AddItemToPropertyTypes(propertyType);
            session.SaveOrUpdate(propertyType);
            return false;
        }

        /// <summary>
        /// For each link that has both an outward issue and a type, appends "id|typeName;", so
        /// outward id 10042 of type "Blocks" gives "10042|Blocks;". Inward-only links add nothing.
        /// The result is empty or ends with ';'.
        /// </summary>
        private static object GetLinkedIssueAsSemicolonSeperatedString(JiraIssueFields fields, string fieldKey)
        {
            fields.TryGetDeserializedValues<JiraLinkIssueRequest>(fieldKey, out IEnumerable<JiraLinkIssueRequest> linkedIssues);
            string linkedIssueSemicolonSeperatedString = string.Empty;
            foreach (var linkedIssue in linkedIssues)
            {
                if (linkedIssue.OutwardIssue != null && linkedIssue.Type != null)
                {
                    linkedIssueSemicolonSeperatedString += string.Format("{0}|{1};", linkedIssue.OutwardIssue.Id, linkedIssue.Type.Name);
                }
            }
            return linkedIssueSemicolonSeperatedString;
        }

        /// <summary>
        /// Concatenates subtask ids as "id;" segments, so ids 101 and 102 give "101;102;".
        /// </summary>
        private static string GetSubtasksAsSemicolonSeperatedString(JiraIssueFields fields, string fieldKey)
        {
            fields.TryGetDeserializedValues(fieldKey, out IEnumerable<JiraIssue> subtaskEntries);
            string subtaskAsSemicolonSeperatedString = string.Empty;

            foreach (var issue in subtaskEntries)
            {
                subtaskAsSemicolonSeperatedString += string.Format("{0};", issue.Id);
            }

            return subtaskAsSemicolonSeperatedString;
        }

        /// <summary>
        /// Maps each requirement id to the set of matching package ids across all the given
        /// configurations. It then returns the requirements from requirementsForJiraImport that
        /// more than one package reaches. A package matches when it is a direct child of a
        /// configuration's TargetPackage and its name appears in that configuration's
        /// AdditionalConfiguration list.
        /// </summary>
        public static List<Requirement> GetMultipleAvailableRequirements(RiaSession session, RestApiConfiguration restApiConfiguration, IEnumerable<RestApiConfiguration> restApiConfigurationsForeachJiraConfiguration, List<Requirement> requirementsForJiraImport)
        {
            IList<long> availableAndReachablePackageIds = new List<long>();
            // Requirement Id -> Set of PackageIds
            var availableRequirementsIdsForPackageIds = new Dictionary<long, HashSet<long>>();

            foreach (var config in restApiConfigurationsForeachJiraConfiguration)
            {
                var packageNamesToImportTo = config.AdditionalConfiguration.Split(jiraConfigurationSplitChars, StringSplitOptions.RemoveEmptyEntries).ToList();

                foreach (var availablePackage in config.TargetPackage.Packages)
                {
                    // A blank name never matches. A package already processed is skipped, so one
                    // that several configurations list is counted once.
                    if (!String.IsNullOrWhiteSpace(availablePackage.Name) && packageNamesToImportTo.Contains(availablePackage.Name) && !availableAndReachablePackageIds.Contains(availablePackage.Id))
                    {
                        // Requirements are gathered from the package and all its descendants, both
                        // those stored there and those only referenced there.
                        var reachableRequirementsViaPackageHierarchybackwardLinks = availablePackage.WithChildren(pa => pa.Packages).SelectMany(pa => pa.GetRequirements(session)).ToList();
                        var reachableRequirementsViaPackageHierarchyForwardLinks = availablePackage.WithChildren(p => p.Packages).SelectMany(p => p.GetRequirementReferences(session)).Select(x => x.Requirement).ToList();
                        // The two sources are merged without duplicates, so a requirement that is
                        // both stored and referenced under a package counts once for it.
                        var requirements = reachableRequirementsViaPackageHierarchybackwardLinks.Union(reachableRequirementsViaPackageHierarchyForwardLinks).Distinct().ToList();

                        availableAndReachablePackageIds.Add(availablePackage.Id);

                        foreach (var req in requirements)
                        {
                            if (!availableRequirementsIdsForPackageIds.TryGetValue(req.Id, out var sortedPackageIds))
                            {
                                sortedPackageIds = new HashSet<long>();
                                availableRequirementsIdsForPackageIds.Add(req.Id, sortedPackageIds);
                            }

                            // The HashSet keeps package ids unique per requirement. If requirement
                            // 7 is reached through packages 3 and 5, its set is {3,5}.
                            sortedPackageIds.Add(availablePackage.Id);
                        }
                    }
                }
            }

            var collidingRequirements = new List<Requirement>();

            // Dictionary keys are unique, so each entry of requirementsForJiraImport is added at
            // most once. With the set {3,5} above, requirement 7 has a count of 2 and is returned
            // as colliding.
            foreach (var requirement in requirementsForJiraImport)
            {
                foreach (var availableRequirementIdForPackageIdMapping in availableRequirementsIdsForPackageIds)
                {
                    if (availableRequirementIdForPackageIdMapping.Key == requirement.Id && availableRequirementIdForPackageIdMapping.Value.Count > 1)
                    {
                        collidingRequirements.Add(requirement);
                    }
                }
            }

            return collidingRequirements;
        }

        #endregion

        #endregion
    }
}
