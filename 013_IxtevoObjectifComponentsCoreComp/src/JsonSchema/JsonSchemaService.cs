/*
 * Maps between .NET type names and JSON Schema simple type names in both directions.
 * MapSystemTypeToSchemaType takes a short or namespace-qualified type name, keeps its last
 * segment, lowercases it and returns the lowercased name of a JsonSchemaSimpleTypes member, or an
 * empty string for names it does not know. MapSchemaTypeToSystemType parses a schema type name
 * back to the enum and returns a representative CLR type. The reader uses the first to type its
 * root node.
 */
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema
{
    public static class JsonSchemaService
    {
        public const char SourceArtifactPropertySeparator = '|';

        /// <summary>
        /// Example: "System.Int32" splits to "Int32", lowercases to "int32" and returns "integer";
        /// "PTT_DoubleProperty" returns "number".
        /// </summary>
        public static string MapSystemTypeToSchemaType(string systemType)
        {
            //the type name is the fully namespace-qualified name, grab the last part
            if (systemType.Contains("."))
            {
                systemType = systemType.Split('.').Last();
            }

            // Matching is case-insensitive because every case label below is lowercase.
            var normalizedTypeName = systemType.ToLower();

            switch (normalizedTypeName)
            {
                case "list":
                case "array":
                case "ilist":
                case "enumerable":
                case "collection":
                case "ienumerable":
                case "icollection":
                    // nameof gives the member name, such as "Array", and ToLower turns it into the
                    // schema spelling "array".
                    return nameof(JsonSchemaSimpleTypes.Array).ToLower();

                case "ptt_booleanproperty":
                case "bool":
                case "boolean":
                    return nameof(JsonSchemaSimpleTypes.Boolean).ToLower();

                case "ptt_numericproperty":
                case "ptt_formulaproperty":
                case "int":
                case "int32":
                case "int64":
                case "long":
                case "integer":
                    return nameof(JsonSchemaSimpleTypes.Integer).ToLower();

                case "null":
                    return nameof(JsonSchemaSimpleTypes.Null).ToLower();

                case "ptt_doubleproperty":
                case "float":
                case "double":
                case "decimal":
                    return nameof(JsonSchemaSimpleTypes.Number).ToLower();

                case "object":
                    return nameof(JsonSchemaSimpleTypes.Object).ToLower();
                
                case "string":
                case "enum":
                case "guid":
                case "char":
                case "image":
                case "datetime":
                case "timespan":
                case "ienumpropertytype":
                case "ptt_xhtmlproperty":
                case "ptt_stringproperty":
                case "ptt_enumproperty":
                case "ptt_linkproperty":
                case "ptt_dateproperty":
                case "ptt_datetimeproperty":
                case "ptt_largestringproperty":
                    return nameof(JsonSchemaSimpleTypes.String).ToLower();

                default:
                    // Unknown names give an empty string, not null or an exception.
                    return string.Empty;
            }
        }
        
        public static Type MapSchemaTypeToSystemType(string schemaType)
        {
            // Enum.Parse ignores case here, so "STRING" and "string" both work; a name that is not
            // a member throws ArgumentException.
            var normalizedTypeName = (JsonSchemaSimpleTypes) Enum.Parse(typeof(JsonSchemaSimpleTypes), schemaType, true);

            switch (normalizedTypeName)
            {
                case (JsonSchemaSimpleTypes.Array):
                    return typeof(System.Collections.IEnumerable);

                case (JsonSchemaSimpleTypes.Boolean):
                    return typeof(bool);

                case (JsonSchemaSimpleTypes.Integer):
                    // Integer maps to long, and Null and Object both map to object, so a round
                    // trip is lossy: "int32" comes back as long.
                    return typeof(long);

                case (JsonSchemaSimpleTypes.Null):
                    return typeof(object);

                case (JsonSchemaSimpleTypes.Number):
                    return typeof(double);

                case (JsonSchemaSimpleTypes.Object):
                    return typeof(object);

                case (JsonSchemaSimpleTypes.String):
                    return typeof(string);

                default:
                    return null;
            }
        }
    }
}
