using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema
{
    /// <summary>
    ///     <para>Json schema property</para>
    /// </summary>
    public class JsonSchemaProperty
    {
        /// <summary>
        /// When written out, the writer always emits false for additionalProperties on objects that
        /// have properties, whatever this value holds.
        /// </summary>
        public bool AdditionalProperties { get; set; }

        /// <summary>
        ///     <para>Property description</para>
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     <para>Property name</para>
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     <para>Property type, e.g. String, Integer, Object</para>
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        ///     <para>Is the property required</para>
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        ///     <para>Is the property read-only, or can it be edited through client UI</para>
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        ///     <para>An alias to this property</para>
        /// </summary>
        public IEnumerable<string> Aliases { get; set; }

        /// <summary>
        /// Written as "isSubset" only for array properties that have an ItemDefinition.
        /// </summary>
        public bool IsSubset { get; set; }

        /// <summary>
        ///     <para>The SourceArtifactPropertyName attribute formatted "{SourceArtifactDefinitionName}|{SourceArtifactPropertyName}"</para>
        /// </summary>
        public string SourceArtifactPropertyName { get; set; }

        /// <summary>
        ///     <para>The schema to use when defining the items which compose this property</para>
        /// </summary>
        public JsonSchemaProperty ItemDefinition { get; set; }

        /// <summary>
        ///     <para>Sub-properties if this is an object property</para>
        /// </summary>
        public List<JsonSchemaProperty> SubProperties { get; set; }

        /// <summary>
        ///     <para>String representation of the JsonSchemaProperty</para>
        /// </summary>
        /// <returns>
        ///     <para>The string representation of the JsonSchemaProperty</para>
        /// </returns>
        public override string ToString()
        {
            return Name + ": " + Type;
        }

        /// <summary>
        /// Set only from a non-empty "enum" array; null means no restriction.
        /// </summary>
        public List<object> ValidValues { get; set; }

        /// <summary>
        /// Schema "$id" for this property; ReferencedSchema of another property is matched against
        /// it by exact string comparison.
        /// </summary>
        public string Id { get; set; }
        public JsonSchemaProperty ReferencedSchema { get; set; }
        /// <summary>
        /// Values that are JsonSchemaProperty are written as nested schema objects, and all others
        /// as plain values.
        /// </summary>
        public List<KeyValuePair<string, object>> MetaProperties { get; set; }

        /// <summary>
        /// Never read or written by the schema reader or writer.
        /// </summary>
        public bool GetRtfValueAsPlainText { get; set; }
    }
}
