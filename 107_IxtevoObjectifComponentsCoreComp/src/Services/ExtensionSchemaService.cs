/*
 * Builds JSON Schema text from an extension schema dialog. It writes meta properties for the
 * entity type and stereotype hierarchy, then one property for each checked attribute and each
 * configured relation of the root entity. Relations recurse through their associated entities:
 * each entity becomes an object property with sub-properties, wrapped in an array when the
 * relation is multiple. A list of referenceable properties is passed down the recursion, starting
 * with the root's ID, so a nested entity can point to an ancestor's schema through
 * ReferencedSubSchemaId. Every named property also gets a camel-case alias from ToCamelCase.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class ExtensionSchemaService
    {
        private const string TempIdDescription = "Represents the ID of a transient (non-persistent) entity.";
        /// <summary>
        /// Name of the extra property that GetAttributes adds next to each attribute flagged
        /// IsTempRefIdAttribute.
        /// </summary>
        private const string TempRefIdAttributeName = "TempRefId";
        private const string TempRefIdDescription = "Represents a reference to a non-persistent entity, which is defined within the JSON object.";
        /// <summary>
        /// Attributes with this type name are always written as read-only and never as required.
        /// </summary>
        private const string FormulaTypeName = "PTT_FORMULAPROPERTY";

        public static string CreateSchemaCode(ExtensionSchemaDialogModel extensionSchemaDialog)
        {
            var jsonSchema = new JsonSchemaV7Writer();
            jsonSchema.AddMetaProperty("EntityType", extensionSchemaDialog.EntityOrWrapperType);
            jsonSchema.AddMetaProperty("StereoTypeHierarchy", ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(extensionSchemaDialog.ContextStereoTypeId.Id));
            // Without an entity view, the schema holds only the two meta properties.
            if (extensionSchemaDialog.EntityView != null)
            {
                WriteEntity(jsonSchema, extensionSchemaDialog.EntityView);
            }

            return jsonSchema.GenerateSchema();
        }

        private static void WriteEntity(JsonSchemaV7Writer schemaWriter, ExtensionSchemaEntityViewModel entity)
        {
            // Root-level attributes use the single-argument overload, so they get no temp ID
            // description or extra TempRefId property, unlike attributes of nested entities built
            // through GetAttributes.
            foreach (var attribute in entity.Attributes.Where(IsSchemaRelevant))
            {
                var schemaProperty = CreateSchemaProperty(attribute);
                schemaWriter.AddProperty(schemaProperty);
            }

            // The root is not written as a property itself. It only seeds the reference list, so
            // that a nested entity whose ReferencedSubSchemaId equals the root ID references it.
            var rootSchemaProperty = new JsonSchemaProperty
            {
                Id = JsonSchemaIdService.GetRootSchemaId(),
                Type = JsonSchemaService.MapSystemTypeToSchemaType(nameof(Object))
            };

            foreach (var relation in entity.Relations.Where(IsSchemaRelevant))
            {
                var schemaProperty = CreateSchemaProperty(relation, new[] { rootSchemaProperty });
                schemaWriter.AddProperty(schemaProperty);
            }
        }

        private static JsonSchemaProperty CreateSchemaProperty(ExtensionSchemaAttributeViewModel attribute)
        {
            return CreateSchemaProperty(attribute, attribute.Name);
        }

        /// <summary>
        /// Non-empty EnumValues switch the type to the mapping of System.Enum's type name and fill
        /// ValidValues. A non-null but empty list keeps the attribute's own type and gives
        /// ValidValues an empty list.
        /// </summary>
        private static JsonSchemaProperty CreateSchemaProperty(ExtensionSchemaAttributeViewModel attribute, string attributeName, string description = null)
        {
            var isFormulaProperty = attribute.TypeAsString == FormulaTypeName;
            var schemaProperty = new JsonSchemaProperty
            {
                Name = attributeName,
                Description = description,
                Aliases = new[] { ToCamelCase(attributeName) },
                Type = attribute.EnumValues != null && attribute.EnumValues.Any()
                            ? JsonSchemaService.MapSystemTypeToSchemaType(typeof(Enum).ToString())
                            : JsonSchemaService.MapSystemTypeToSchemaType(attribute.TypeAsString),
                IsRequired = !isFormulaProperty && attribute.IsRequiredAttribute,
                IsReadOnly = isFormulaProperty || attribute.IsReadOnlyAttribute,
                ValidValues = attribute.EnumValues?.ToList<object>()
            };

            return schemaProperty;
        }

        private static JsonSchemaProperty CreateSchemaProperty(ExtensionSchemaRelationViewModel relation, ICollection<JsonSchemaProperty> referenceableProperties)
        {
            // A multiple relation becomes an array property named after the associated entity. Its
            // item definition is that entity's object schema with name and aliases cleared, so the
            // item carries no name of its own.
            if (relation.IsMultiple)
            {
                var createRelationList = new JsonSchemaProperty
                {
                    Name = relation.AssociatedEntity.Name,
                    Aliases = new[] { ToCamelCase(relation.AssociatedEntity.Name) },
                    Type = JsonSchemaService.MapSystemTypeToSchemaType(nameof(Array)),
                    ItemDefinition = CreateSchemaProperty(relation.AssociatedEntity, referenceableProperties),
                    IsSubset = relation.IsSubset,
                    SourceArtifactPropertyName = relation.AssociatedEntity.SourceArtifactPropertyName
                };

                createRelationList.ItemDefinition.Name = null;
                createRelationList.ItemDefinition.Aliases = null;

                return createRelationList;
            }
            else
            {
                // For a single relation, the entity property itself is returned, with its type set
                // to object and the source artifact property name copied onto it.
                var createSingleRelation = CreateSchemaProperty(relation.AssociatedEntity, referenceableProperties);
                createSingleRelation.Type = JsonSchemaService.MapSystemTypeToSchemaType(nameof(Object));
                createSingleRelation.SourceArtifactPropertyName = relation.AssociatedEntity.SourceArtifactPropertyName;

                return createSingleRelation;
            }
        }

        /// <summary>
        /// ReferencedSchema is the first entry in the reference list whose Id equals
        /// ReferencedSubSchemaId, or null when none matches.
        /// </summary>
        private static JsonSchemaProperty CreateSchemaProperty(ExtensionSchemaEntityViewModel entity, ICollection<JsonSchemaProperty> referenceableProperties)
        {
            var createSingleEntity = new JsonSchemaProperty
            {
                Name = entity.Name,
                Aliases = new[] { ToCamelCase(entity.Name) },
                Type = JsonSchemaService.MapSystemTypeToSchemaType(nameof(Object)),
                Id = entity.SubSchemaId,
                ReferencedSchema = referenceableProperties.FirstOrDefault(prop => prop.Id == entity.ReferencedSubSchemaId)
            };

            // A new list is built instead of adding to the passed collection. This makes the
            // entity referenceable by its own descendants but not by its siblings, which receive
            // the caller's list.
            referenceableProperties = referenceableProperties.Concat(new[] { createSingleEntity }).ToList();

            var attributes = GetAttributes(entity);
            var relations = entity.Relations
                .Where(IsSchemaRelevant)
                .Select(rel => CreateSchemaProperty(rel, referenceableProperties));

            createSingleEntity.SubProperties = attributes.Concat(relations).ToList();

            return createSingleEntity;
        }

        private static bool IsSchemaRelevant(ExtensionSchemaAttributeViewModel attribute)
        {
            return attribute.IsChecked;
        }

        /// <summary>
        /// A null IsChecked counts as checked, so only an explicit false or a missing associated
        /// entity excludes the relation.
        /// </summary>
        private static bool IsSchemaRelevant(ExtensionSchemaRelationViewModel relation)
        {
            // Only include relation if it is configured
            return relation.AssociatedEntity != null && relation.AssociatedEntity.IsChecked.GetValueOrDefault(true);
        }

        /// <summary>
        /// Converts each dot-separated segment to camel case and rejoins the segments with dots.
        /// For example, "Project.Cost_CENTER" splits into "Project" and "Cost_CENTER". The first
        /// becomes "project". The second splits at the underscore into "Cost" and "CENTER", which
        /// joins to "CostCenter" and then "costCenter". The result is "project.costCenter".
        /// </summary>
        private static string ToCamelCase(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var propertyNamePartDelimiters = new[] { '-', '_', ' ' };

            // Take care for namespace of type names
            var nameParts = value.Contains('.') ? value.Split('.') : new[] { value };
            // Blank segments, such as those from ".." or a trailing dot, are dropped. A value made
            // only of dots and whitespace returns an empty string.
            nameParts = nameParts.Where(n => !string.IsNullOrWhiteSpace(n)).ToArray();

            if (!nameParts.Any())
            {
                return string.Empty;
            }

            var result = nameParts.Select(namePart =>
            {
                var joinedName = namePart
                    .Split(propertyNamePartDelimiters)
                    .Where(n => !string.IsNullOrWhiteSpace(n))
                    .Aggregate((x, y) =>
                    {
                        // A later part with no lowercase letters, meaning only capitals, digits or
                        // symbols, is lowered after its first character, so "CENTER" becomes
                        // "Center". Parts in mixed case keep their casing. The first part is never
                        // changed here.
                        if (y.All(t => char.IsLetter(t) == false || char.IsUpper(t)))
                        {
                            return x + y[0].ToString().ToUpper() + (y.Length > 1 ? y.Substring(1, y.Length - 1) : "").ToLower();
                        }

                        return x + y[0].ToString().ToUpper() + (y.Length > 1 ? y.Substring(1, y.Length - 1) : "");
                    });

                return char.ToLower(joinedName[0]) + joinedName.Substring(1);
            }).ToArray();

            // The converted segments are joined with an invariant-culture dot.
            return string.Join('.'.ToString(CultureInfo.InvariantCulture), result);
        }

        /// <summary>
        /// Each checked attribute yields its own property, described as a temp ID when flagged. An
        /// attribute flagged as a temp ref ID also yields a second property named TempRefId, built
        /// from the same attribute, so one attribute can produce two entries.
        /// </summary>
        private static IList<JsonSchemaProperty> GetAttributes(ExtensionSchemaEntityViewModel entity)
        {
            IList<JsonSchemaProperty> attributesSchemaProperties = new List<JsonSchemaProperty>();

            foreach (var attribute in entity.Attributes.Where(IsSchemaRelevant))
            {
                attributesSchemaProperties.Add(CreateSchemaProperty(attribute, attribute.Name, attribute.IsTempIdAttribute ? TempIdDescription : null));
                if (attribute.IsTempRefIdAttribute)
                {
                    attributesSchemaProperties.Add(CreateSchemaProperty(attribute, TempRefIdAttributeName, TempRefIdDescription));
                }
            }

            return attributesSchemaProperties;
        }
    }
}
