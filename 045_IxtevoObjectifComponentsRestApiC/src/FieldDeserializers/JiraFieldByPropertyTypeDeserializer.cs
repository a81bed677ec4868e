/*
 * Converts one raw Jira issue field into a display value, choosing the conversion from the field's
 * create-meta schema type. The constructor stores the session, issue, configuration, credentials
 * and cloud flag. Each call reads from these fields and does not change them. Rich-text fields on
 * cloud instances go through the ADF deserializer together with their rendered HTML. Option, issue
 * type and priority values are reduced to a name or text. Arrays are joined into one string. Any
 * type that cannot be converted falls back to the raw stored value.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.FieldDeserializers
{
	/// <summary>
	/// This class is used to easily deserialize the jira fields based on their property type.
	/// </summary>
	public class JiraFieldByPropertyTypeDeserializer
	{
        /// <summary>
        /// Set once in the constructor. The session and configuration are used to find the default
        /// font for ADF output, and the credentials and configuration URL are passed on to the ADF
        /// deserializer.
        /// </summary>
        private RiaSession _session;
        private JiraIssue _issue;
        private RestApiConfiguration _configuration;
        private string _credentials;
        private bool _isCloud;


        public JiraFieldByPropertyTypeDeserializer(RiaSession session, JiraIssue issue, RestApiConfiguration configuration, string credentials, bool isCloud)
        {
            _session = session;
            _issue = issue;
            _configuration = configuration;
            _credentials = credentials;
            _isCloud = isCloud;
        }

        /// <summary>
        /// Tries to retrieve the actual value of a field by its mapped type.
        /// </summary>
        public object DeserializeByPropertyType(string jiraPropertyName, JiraJsonType typeSchema)
        {
            var field = _issue.Fields.FirstOrDefault(f => f.Key == jiraPropertyName);
            switch (typeSchema.Type)
            {
                case "string":
                    // ADF conversion needs three things: IsCustomAdfField must accept the schema,
                    // the issue must have rendered fields, and the rendered fields must contain
                    // this property. Otherwise the string is returned unchanged.
                    if (IsCustomAdfField(typeSchema) && _issue.RenderedFields != null && _issue.RenderedFields.TryGetValue(jiraPropertyName, out var renderedField))
                    {
                        FontViewData fontToUse = null;
                        // When no context exists for the configured instance, fontToUse stays null
                        // and the ADF deserializer gets a null font.
                        var context = _session.GetContextOrDefault(_configuration.Instance);
                        if (context != null)
                        {
                            fontToUse = DefaultFontService.GetDefaultFontForContext(_session, context);
                        }
                        return AdfFieldDeserializer.Deserialize(field.Value?.ToString(), renderedField?.ToString(), _configuration.Url, _credentials, fontToUse);
                    }
                    return field.Value;
                case "number":
                case "datetime":
                    return field.Value;
                case "date":
                    // A date string that cannot be parsed breaks out of the switch, so the caller
                    // gets the raw field value instead of a DateTime.
                    if (DateTime.TryParse(field.Value?.ToString(), out var date))
                        return date;
                    break;
                case "option":
                    if (_issue.Fields.TryGetDeserializedValue<JiraOptionValue>(field.Key, out var optionValue) && optionValue != null)
                        return optionValue.Value;
                    break;
                case "option-with-child":
                    if (_issue.Fields.TryGetDeserializedValue<JiraOptionWithChildValue>(field.Key, out var optionWithChildValue) && optionWithChildValue != null)
                    {
                        // The parent option text is combined with a non-empty child value, e.g.
                        // parent "Red" with child "Dark" gives "Red - Dark". A missing or empty
                        // child gives just "Red".
                        var childValue = optionWithChildValue.Value.ToString();
                        var child = optionWithChildValue.Child;
                        if (child != null && !string.IsNullOrEmpty(child.Value))
                        {
                            childValue += $" - {child.Value}";
                        }
                        return childValue;
                    }
                    break;
                case "issuetype":
                    JiraIssueType type = new JiraIssueType();
                    if (_issue.Fields.TryGetDeserializedValue<JiraIssueType>(field.Key, out type) && type != null)
                        return type.Name;
                    break;
                case "priority":
                    JiraPriority priority = new JiraPriority();
                    if (_issue.Fields.TryGetDeserializedValue<JiraPriority>(field.Key, out priority) && priority != null)
                        return priority.Name;
                    break;
                case "array":
                    // Non-null elements are joined with " | ", e.g. ["A", null, "B"] gives "A |
                    // B". An array with no elements gives an empty string, and a null result falls
                    // through to the raw value.
                    _issue.Fields.TryGetDeserializedValues<object>(field.Key, out var values);
                    var returnString = String.Empty;
                    if (values != null)
                    {
                        foreach (var value in values)
                        {
                            if (value != null)
                            {
                                if (values.LastOrDefault() != value)
                                {
                                    returnString += $"{value?.ToString()} | ";
                                }
                                else
                                {
                                    returnString += $"{value?.ToString()}";
                                }
                            }
                        }
                        return returnString;
                    }
                    break;
            }
            // Reached for unknown schema types and for every case above that could not produce a
            // converted value.
            return field.Value;
        }

        /// <summary>
        /// Checks wether the custom field is an ADF field.
        /// </summary>
        public bool IsCustomAdfField(JiraJsonType typeSchema)
        {
            // ADF is only considered for cloud instances, and only for custom schemas whose custom
            // type ends in "textarea". A null schema or a null Custom value yields false.
            if (_isCloud)
            {
                return typeSchema?.Custom?.EndsWith("textarea") ?? false;
            }
            return false;
        }

    }
}
