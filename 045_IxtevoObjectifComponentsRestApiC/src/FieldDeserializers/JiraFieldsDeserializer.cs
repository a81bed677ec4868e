/*
 * Builds the field dictionary that is sent for a Jira issue, driven by the configured artifact
 * mapping. DeserializeFields matches the configured project, the issue's own issue type, the
 * create-meta issue type and the artifact mapping in that order. For each mapped property it tries
 * name-based deserialization first and falls back to type-based deserialization using the
 * create-meta schema. If any lookup in that chain fails, or after all mappings are processed, the
 * required fields summary, issuetype, attachment, parent and issuelinks are filled in.
 * DeserializeRequiredFields produces only those required fields.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.FieldDeserializers
{
	public class JiraFieldsDeserializer
	{
        public static JiraIssueFields DeserializeFields(RiaSession session, RestApiConfiguration configuration, JiraIssue issue, JiraCreateMeta createMeta, AdditionalRestApiConfiguration restApiConfiguration, string credentials, bool isCloud)
        {
            var deserializedFields = new JiraIssueFields();
            // Each of the four lookups below ends the method early when it fails. In that case the
            // result holds only the required fields, not a partial mapping.
            var jiraProject = createMeta.Projects.FirstOrDefault(p => p.Id == restApiConfiguration.ProjectId);

            if (jiraProject == null)
            {
                AddRequiredFields(issue, deserializedFields);
                return deserializedFields;
            }

            JiraIssueType issueIssuetype = new JiraIssueType();
            if (issue.Fields.TryGetDeserializedValue<JiraIssueType>("issuetype", out issueIssuetype) == false)
            {
                AddRequiredFields(issue, deserializedFields);
                return deserializedFields;
            }

            // The issue type has to exist in the create-meta for this project, because its Fields
            // collection supplies the schema used for type-based deserialization.
            var issueType = jiraProject.IssueTypes.FirstOrDefault(it => it.Id == issueIssuetype.Id);
            if (issueType == null)
            {
                AddRequiredFields(issue, deserializedFields);
                return deserializedFields;
            }

            // The artifact mapping is selected by matching its SourceKey to the Jira issue type
            // id.
            var mapping = restApiConfiguration.ArtifactMappings.FirstOrDefault(m => m.SourceKey == issueIssuetype.Id);
            if (mapping == null)
            {
                AddRequiredFields(issue, deserializedFields);
                return deserializedFields;
            }

            // Both deserializers are built once per call and share the same issue, session,
            // credentials and cloud flag across all mapped properties.
            var fieldByPropertyNameDeserializer = new JiraFieldByPropertyNameDeserializer(session, issue, configuration, credentials, isCloud);
            var fieldByPropertyTypeDeserializer = new JiraFieldByPropertyTypeDeserializer(session, issue, configuration, credentials, isCloud);
            // Mappings whose direction is OnlyToObjectif are skipped, and every other direction is
            // processed.
            foreach (var propertyMapping in mapping.PropertyMappings.Where(m => m.SynchronizationDirection != RestApiViewDatas.Constants.RestApiSynchronizationDirection.OnlyToObjectif))
            {
                var jiraPropertyName = propertyMapping.SourceKey;
                // A successful name-based result wins, and the type-based path is not consulted
                // for that property.
                if (fieldByPropertyNameDeserializer.TryDeserializeByPropertyName(jiraPropertyName, out object value))
                {
                    deserializedFields.Add(jiraPropertyName, value);
                    continue;
                }

                var typeSchema = TryGetFieldSchema(issueType, jiraPropertyName);
                // A property with no schema in the create-meta is left out of the result
                // altogether rather than added with a null value.
                if (typeSchema == null)
                    continue;

                deserializedFields.Add(jiraPropertyName, fieldByPropertyTypeDeserializer.DeserializeByPropertyType(jiraPropertyName, typeSchema));
            }

            // Runs last, so values already produced by the mappings are kept and only the missing
            // required keys are added.
            AddRequiredFields(issue, deserializedFields);
            return deserializedFields;
        }

        /// <summary>
        /// Only generates the required fields of JiraFields.
        /// </summary>
        public static JiraIssueFields DeserializeRequiredFields(JiraIssue issue)
        {
            var deserializedFields = new JiraIssueFields();
            AddRequiredFields(issue, deserializedFields);
            return deserializedFields;
        }

        /// <summary>
        /// Adds the required fields to the dictionary.
        /// </summary>
        private static void AddRequiredFields(JiraIssue jiraIssue, JiraIssueFields deserializedFields)
        {
            // Each required key is added only when absent. Summary, issuetype and parent default
            // to an empty string, while attachment takes whatever the deserialized list is.
            if (!deserializedFields.ContainsKey("summary"))
            {
                jiraIssue.Fields.TryGetValue("summary", out var summary);
                deserializedFields.Add("summary", summary ?? string.Empty);
            }
            if (!deserializedFields.ContainsKey("issuetype"))
            {
                var issueType = new JiraIssueType();
                jiraIssue.Fields.TryGetDeserializedValue<JiraIssueType>("issuetype", out issueType);
                deserializedFields.Add("issuetype", issueType?.Name ?? string.Empty);
            }

            if (!deserializedFields.ContainsKey("attachment"))
            {
                jiraIssue.Fields.TryGetDeserializedValues<JiraAttachment>("attachment", out var attachments);
                deserializedFields.Add("attachment", attachments);
            }

            if (!deserializedFields.ContainsKey("parent"))
            {
                jiraIssue.Fields.TryGetDeserializedValue<JiraIssue>("parent", out var parent);
                deserializedFields.Add("parent", parent?.Key ?? string.Empty);
            }

            if (!deserializedFields.ContainsKey("issuelinks"))
            {
                // Issue links are stored as one semicolon-separated string built by the name-based
                // deserializer's helper.
                deserializedFields.Add("issuelinks", JiraFieldByPropertyNameDeserializer.GetLinkedIssueAsSemicolonSeperatedString(jiraIssue.Fields, "issuelinks"));
            }
        }

        /// <summary>
        /// Tries to get the data type of a field by providing the actual class and the propertyName of the jira data class.
        /// </summary>
        private static JiraJsonType TryGetFieldSchema(JiraIssueType createMetaIssueType, string jiraPropertyName)
        {
            // Returns null when the create-meta issue type does not list the property, and the
            // caller then skips it.
            if (!createMetaIssueType.Fields.TryGetValue(jiraPropertyName, out var field))
                return null;

            return field.Schema;
        }
    }
}
