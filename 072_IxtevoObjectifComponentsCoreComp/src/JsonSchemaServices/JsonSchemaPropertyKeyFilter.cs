/*
 * Two filters decide which property keys a JSON schema property yields. The name-only filter
 * ignores the candidates. The camel case filter keeps only the candidates that ToCamelCase leaves
 * unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    /// <summary>
    /// Returns just the <see cref="JsonSchemaProperty.Name"/>.
    /// </summary>
    public class JsonSchemaPropertyNameOnlyFilter : IJsonSchemaPropertyKeyFilter
    {
        /// <inheritdoc />
        public IEnumerable<string> GetPropertyKeys(JsonSchemaProperty schemaProperty, string[] propertyKeyCandidates)
        {
            // Yields exactly one key whatever the candidates are.
            yield return schemaProperty.Name;
        }
    }

    /// <summary>
    /// Returns just the camel case conformed property keys.
    /// </summary>
    public class JsonSchemaPropertyCamelCaseFilter : IJsonSchemaPropertyKeyFilter
    {
        /// <inheritdoc />
        public IEnumerable<string> GetPropertyKeys(JsonSchemaProperty schemaProperty, string[] propertyKeyCandidates)
        {
            // For example, "FooBar" passes, but "fooBar" converts to "FooBar" and "FOO" to "Foo",
            // so both are dropped.
            return propertyKeyCandidates.Where(key => key.Equals(ToCamelCase(key)));
        }

        private static string ToCamelCase(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            char[] propertyNamePartDelimiters = { '-', '_', ' ' };
            var propertyNameParts = value
                .Contains(".")
                ? value.Split('.')
                : new[] { value };

            propertyNameParts = propertyNameParts.Where(n => !string.IsNullOrWhiteSpace(n)).ToArray();

            if (!propertyNameParts.Any())
            {
                return string.Empty;
            }

            // In each dot segment, pieces split on hyphen, underscore or space are joined with no
            // separator, each starting upper case.
            var propertyNameSplitted = propertyNameParts.Select(part => part.Split(propertyNamePartDelimiters).Where(n => !string.IsNullOrWhiteSpace(n)).Aggregate(string.Empty, (x, y) =>
            {

                string head = y[0].ToString().ToUpper();
                string tail = y.Length > 1 ? y.Substring(1, y.Length - 1) : "";
                // A piece whose letters are all upper case has its tail lowered, so "ID" becomes
                // "Id".
                return y.All(t => !char.IsLetter(t) || char.IsUpper(t)) ? x + head + tail.ToLower() : x + head + tail;
            })).ToArray();

            // For example, "a.b_c" yields "A.BC".
            return string.Join('.'.ToString(CultureInfo.InvariantCulture), propertyNameSplitted);
        }
    }
}
