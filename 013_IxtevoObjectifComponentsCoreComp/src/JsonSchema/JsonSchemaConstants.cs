/*
 * Holds the JSON Schema keyword strings this component uses, together with an enum of the simple
 * type names.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema
{
    internal static class JsonSchemaConstants
    {
        public const string AdditionalProperties = "additionalProperties";

        public const string Aliases = "aliases";

        public const string Description = "description";

        public const string Editable = "editable";

        public const string Enum = "enum";

        /// <summary>
        /// The $id, $ref and $schema keys keep their leading dollar sign, as the standard JSON
        /// Schema keywords do.
        /// </summary>
        public const string Id = "$id";

        /// <summary>
        /// The isSubset, editable, aliases and sourceArtifactPropertyName keys are not standard
        /// JSON Schema keywords. They sit beside the standard ones.
        /// </summary>
        public const string IsSubset = "isSubset";

        public const string Items = "items";

        public const string Properties = "properties";

        public const string Ref = "$ref";

        public const string Required = "required";

        public const string Schema = "$schema";

        public const string SourceArtifactPropertyName = "sourceArtifactPropertyName";

        public const string Type = "type";
    }

    /// <summary>
    /// These seven members match the JSON Schema simple types in Pascal case. Their names must be
    /// lowercased to equal the schema type strings.
    /// </summary>
    public enum JsonSchemaSimpleTypes
    {
        Array,
        Boolean,
        Integer,
        Null,
        Number,
        Object,
        String
    }
}
