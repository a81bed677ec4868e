/*
 * Builds the set of stereotype export records that an extension depends on, so they can travel
 * with it. The public entry point starts from the extension's context stereotype and from its
 * request and response schemas. For each schema it looks at the schema's context stereotype, its
 * user-defined properties and its class properties that point at artifacts. Each stereotype found
 * is expanded through its super stereotype, relationship source and target, and parent element
 * aggregations. Records are keyed by StereoTypeHierarchy, and the lists are merged so that each
 * hierarchy appears once and its properties are a union by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    [PublicAPI]
    internal class ExtensionExportStereoTypeService
    {
        /// <summary>
        /// Returns a single list where each StereoTypeHierarchy appears at most once. Results from
        /// the context stereotype and from each schema are merged through AddOrUpdateStereoTypeData
        /// rather than appended, because the same stereotype is often reached along more than one
        /// path.
        /// </summary>
        public static IEnumerable<StereoTypeExportImportData> GetRequiredStereoTypes(RiaSession session, Extension extension)
        {
            var requiredStereoTypes = new List<StereoTypeExportImportData>();

            if (extension.ContextStereoType != null)
            {
                foreach (var stereoTypeData in CreateStereoTypeDataDeep(session, extension.ContextStereoType))
                {
                    AddOrUpdateStereoTypeData(requiredStereoTypes, stereoTypeData);
                }
            }

            // Null schemas are dropped, and Distinct stops a schema used for both request and
            // response from being walked twice. Distinct on the reference-typed entities relies on
            // their default equality.
            foreach (var schema in new[] { extension.RequestSchema, extension.ResponseSchema }.Where(x => x != null).Distinct())
            {
                foreach (var stereoTypeData in GetRequiredStereoTypes(session, schema))
                {
                    AddOrUpdateStereoTypeData(requiredStereoTypes, stereoTypeData);
                }
            }

            return requiredStereoTypes;
        }

        /// <summary>
        /// Per-schema collector. The context stereotype goes in first with a plain AddRange. This
        /// is safe because the list starts empty and the deep expansion holds no repeated
        /// hierarchy. Later sources must be merged instead.
        /// </summary>
        private static IEnumerable<StereoTypeExportImportData> GetRequiredStereoTypes(RiaSession session, ExtensionSchema extensionSchema)
        {
            var requiredStereoTypes = new List<StereoTypeExportImportData>();
            if (extensionSchema.ContextStereoType != null)
            {
                requiredStereoTypes.AddRange(CreateStereoTypeDataDeep(session, extensionSchema.ContextStereoType));
            }

            foreach (var stereoTypeData in GetRequiredStereoTypesForUserDefinedProperties(session, extensionSchema))
            {
                AddOrUpdateStereoTypeData(requiredStereoTypes, stereoTypeData);
            }

            foreach (var stereoTypeData in GetRequiredStereoTypesForArtifactProperties(session, extensionSchema))
            {
                AddOrUpdateStereoTypeData(requiredStereoTypes, stereoTypeData);
            }

            return requiredStereoTypes;
        }

        /// <summary>
        /// Finds class properties in the schema that carry a stereotype id and reference a source
        /// artifact property. Each such stereotype is loaded and expanded deeply. Only the
        /// stereotypes are added; no property records are attached here.
        /// </summary>
        private static IEnumerable<StereoTypeExportImportData> GetRequiredStereoTypesForArtifactProperties(RiaSession session, ExtensionSchema extensionSchema)
        {
            var requiredStereoTypes = new List<StereoTypeExportImportData>();

            var collector = new JsonSchemaPropertyInfoCollector();
            // The collector fills FoundPropertyInfos as a side effect, so it must be called before
            // that dictionary is read.
            collector.FindClassProperties(session, extensionSchema.Schema);

            foreach (var propertyInfo in GetArtifactPropertyInfos(session, collector.FoundPropertyInfos.Values))
            {
                if (propertyInfo.StereoTypeId == null) continue;

                // Loads the stereotype entity by the id stored on the property info, through the
                // same session.
                var stereoType = EntityService.QueryEntity<IStereoType>(session, propertyInfo.StereoTypeId);
                foreach (var stereoTypeData in CreateStereoTypeDataDeep(session, stereoType))
                {
                    AddOrUpdateStereoTypeData(requiredStereoTypes, stereoTypeData);
                }
            }

            return requiredStereoTypes;
        }

        /// <summary>
        /// Flattens the property tree depth-first and yields only properties that have both a
        /// stereotype id and a non-empty SourceArtifactPropertyName. Children are visited whether
        /// or not their parent qualified, so a nested artifact property under a plain object is
        /// still found.
        /// </summary>
        private static IEnumerable<EntityPropertyInfo> GetArtifactPropertyInfos(RiaSession session, IEnumerable<HierarchicalEntityPropertyInfo> hierarchicalPropertyInfos)
        {
            foreach (var hierarchicalPropertyInfo in hierarchicalPropertyInfos)
            {
                if (hierarchicalPropertyInfo.Property.StereoTypeId != null && !string.IsNullOrEmpty(hierarchicalPropertyInfo.Property.SourceArtifactPropertyName))
                {
                    yield return hierarchicalPropertyInfo.Property;
                }

                if (hierarchicalPropertyInfo.HasSubProperties)
                {
                    foreach (var propertyInfo in GetArtifactPropertyInfos(session, hierarchicalPropertyInfo.SubProperties.Values))
                    {
                        yield return propertyInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Handles user-defined properties found in the schema. For each property and each
        /// stereotype that owns it in context, it adds the property definition to that owner's
        /// record. Element-reference properties also get their target property type added.
        /// </summary>
        private static IEnumerable<StereoTypeExportImportData> GetRequiredStereoTypesForUserDefinedProperties(RiaSession session, ExtensionSchema extensionSchema)
        {
            var requiredStereoTypes = new List<StereoTypeExportImportData>();

            var collector = new JsonSchemaPropertyInfoCollector();
            collector.FindUserDefinedProperties(session, extensionSchema.Schema);

            foreach (var entityPropertyInfoWithContext in GetUserDefinedPropertyInfosWithContextStereoType(session, collector.FoundPropertyInfos.Values))
            {
                // if a value is assigned to a property, we need to export the value's stereotype instead of just the property's accepted stereotype
                var valueStereoType = entityPropertyInfoWithContext.Value as IStereoType;
                if (valueStereoType == null)
                {
                    continue;
                }

                // The property type is matched by Name against the schema property's
                // NavigationPath. The owning stereotype came from
                // GetStereoTypesOwningPropertyType, which already required such a name, so a
                // missing match is treated as an error.
                var property = valueStereoType.PropertyTypes.FirstOrDefault(propertyType => propertyType.Name == entityPropertyInfoWithContext.Key.NavigationPath);
                if (property == null)
                {
                    // this should NEVER happen
                    throw new Exception($"Property '{entityPropertyInfoWithContext.Key.NavigationPath}' could not be found on stereotype '{valueStereoType.Name}'");
                }

                // Adds the owning stereotype, its deep dependencies, the property itself and its
                // accepted stereotype to the collected list.
                AddPropertyExportData(session, property, requiredStereoTypes);

                // For element reference properties, the referenced PropertyType is exported as
                // well, together with its owning stereotype.
                if (property.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && property.PropertyType != null)
                {
                    AddPropertyExportData(session, property.PropertyType, requiredStereoTypes);
                }
            }

            return requiredStereoTypes;
        }

        /// <summary>
        /// Recursively yields each schema property paired with every stereotype that defines it,
        /// based on the stereotype of its parent property. Sub-properties are yielded before the
        /// node's own pairs. A node with no matching stereotype yields nothing for itself.
        /// </summary>
        private static IEnumerable<KeyValuePair<EntityPropertyInfo, object>> GetUserDefinedPropertyInfosWithContextStereoType(RiaSession session, IEnumerable<HierarchicalEntityPropertyInfo> hierarchicalPropertyInfos)
        {
            foreach (var hierarchicalPropertyInfo in hierarchicalPropertyInfos)
            {
                // an object probably only contains either subproperties or a value, never both
                // or in other words: a user defined property with subproperties (rship end with stereotype) can not have a value assigned
                if (hierarchicalPropertyInfo.HasSubProperties)
                {
                    foreach (var entityPropertyInfoWithContext in GetUserDefinedPropertyInfosWithContextStereoType(session, hierarchicalPropertyInfo.SubProperties.Values))
                    {
                        yield return entityPropertyInfoWithContext;
                    }
                }

                // ToList materialises the owners once, so the Any check and the loop do not run
                // the hierarchy lookup twice.
                var contextStereoTypes = GetPropertyContextStereoTypes(session, hierarchicalPropertyInfo).ToList();
                if (contextStereoTypes.Any())
                {
                    // more than one context stereo types is highly unlikely, but not impossible
                    // e.g. object with property of type string containing value of a stereotype
                    foreach (var contextStereoType in contextStereoTypes)
                    {
                        yield return new KeyValuePair<EntityPropertyInfo, object>(hierarchicalPropertyInfo.Property, contextStereoType);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the stereotype of the parent property and looks for stereotypes that define a
        /// property type named after this property's NavigationPath. If the parent has no
        /// stereotype, the result is empty.
        /// </summary>
        private static IEnumerable<IStereoType> GetPropertyContextStereoTypes(RiaSession session, HierarchicalEntityPropertyInfo hierarchicalPropertyInfo)
        {
            var stereoType = hierarchicalPropertyInfo.ParentProperty.Property.GetStereoType(session);
            if (stereoType == null)
            {
                return Enumerable.Empty<IStereoType>();
            }

            return GetStereoTypesOwningPropertyType(session, stereoType, hierarchicalPropertyInfo.Property.NavigationPath);
        }

        /// <summary>
        /// Searches the candidate together with all its sub-stereotypes in the session's context.
        /// If none of them defines the named property type, the search repeats one level up at
        /// SuperStereotype. It ends with an empty result once the chain runs out. For example, with
        /// A above B and B above C, a property defined only on A's other child D is found when the
        /// search reaches A. This happens because A's sub-stereotypes include D.
        /// </summary>
        private static IEnumerable<IStereoType> GetStereoTypesOwningPropertyType(RiaSession session, IStereoType stereoTypeCandidate, string propertyTypeName)
        {
            if (stereoTypeCandidate == null)
            {
                return Enumerable.Empty<IStereoType>();
            }

            var owningStereoTypes = stereoTypeCandidate.GetStereoTypeWithAllSubStereoTypes(session, session.GetContextOrDefault())
                                                       .Where(stereoType => stereoType.PropertyTypes.Any(propertyType => propertyType.Name == propertyTypeName))
                                                       .ToList();

            if (owningStereoTypes.Any())
            {
                return owningStereoTypes;
            }

            // Climbing to the super stereotype widens the search to that stereotype's whole
            // subtree, not just the direct ancestor.
            return GetStereoTypesOwningPropertyType(session, stereoTypeCandidate.SuperStereotype, propertyTypeName);
        }

        /// <summary>
        /// Attaches one property definition to the record of its owning stereotype (Parent) in
        /// collectedStereoTypes, creating that record and its deep dependencies if needed. If the
        /// record already has a property of that name, the method returns early. In that case the
        /// accepted stereotype step is skipped too.
        /// </summary>
        private static void AddPropertyExportData(RiaSession session, IPropertyType propertyType, List<StereoTypeExportImportData> collectedStereoTypes)
        {
            var propertyStereoType = propertyType.Parent;
            // Records are matched by hierarchy, not by reference, so a record produced elsewhere
            // for the same stereotype is reused.
            var propertyExportData = collectedStereoTypes.FirstOrDefault(st => st.StereoTypeHierarchy == propertyStereoType.GetStereoTypeHierarchy(session));
            if (propertyExportData == null)
            {
                // add all required stereotypes
                propertyExportData = CreateStereoTypeData(session, propertyStereoType);
                collectedStereoTypes.Add(propertyExportData);

                var propertyStereoTypeExportData = CreateStereoTypeDataDeep(session, propertyStereoType);
                // The deep expansion begins with the stereotype itself, which was just added. The
                // filter drops it and any hierarchy that is already collected, so no duplicate
                // records appear.
                collectedStereoTypes.AddRange(propertyStereoTypeExportData.Where(st => collectedStereoTypes.All(cs => cs.StereoTypeHierarchy != st.StereoTypeHierarchy)));
            }
            else
            {
                // skip adding property if it already exists
                if (propertyExportData.Properties.Any(prop => prop.Name == propertyType.Name))
                {
                    return;
                }
            }

            // add property
            propertyExportData.Properties.Add(CreateUserDefinedPropertyData(session, propertyType));
            
            // add accepted stereotype for ArtifactRef, (Rship)Key, (Rship)End
            if (propertyType.AcceptedStereoType != null && collectedStereoTypes.All(s => s.StereoTypeHierarchy != propertyType.AcceptedStereoType.GetStereoTypeHierarchy(session)))
            {
                var stereoTypeData = CreateStereoTypeDataDeep(session, propertyType.AcceptedStereoType);
                collectedStereoTypes.AddRange(stereoTypeData.Where(st => collectedStereoTypes.All(cs => cs.StereoTypeHierarchy != st.StereoTypeHierarchy)));
            }
        }

        /// <summary>
        /// Depth-first expansion that uses visitedStereoTypes both as the cycle guard and as the
        /// result. Recursive calls mutate the shared list, so their return values are ignored. The
        /// top-level call returns a list whose first entry is the requested stereotype, with empty
        /// property lists throughout.
        /// </summary>
        private static IEnumerable<StereoTypeExportImportData> CreateStereoTypeDataDeep(RiaSession session, IStereoType stereoType, List<StereoTypeExportImportData> visitedStereoTypes = null)
        {
            if (visitedStereoTypes == null)
            {
                visitedStereoTypes = new List<StereoTypeExportImportData>();
            }

            // A hierarchy that is already visited stops recursion, so cycles through relationships
            // or aggregations end.
            if (visitedStereoTypes.Any(stereoTypeData => stereoTypeData.StereoTypeHierarchy == stereoType.GetStereoTypeHierarchy(session)))
            {
                return Enumerable.Empty<StereoTypeExportImportData>();
            }

            var stereoTypeData = CreateStereoTypeData(session, stereoType);
            // The stereotype is added before its neighbours are visited, so a path that leads back
            // to it stops at the check above.
            visitedStereoTypes.Add(stereoTypeData);

            if (stereoType.SuperStereotype != null)
            {
                CreateStereoTypeDataDeep(session, stereoType.SuperStereotype, visitedStereoTypes);
            }

            if (stereoType.RshipSourceStereoType != null)
            {
                CreateStereoTypeDataDeep(session, stereoType.RshipSourceStereoType, visitedStereoTypes);
            }

            if (stereoType.RshipTargetStereotype != null)
            {
                CreateStereoTypeDataDeep(session, stereoType.RshipTargetStereotype, visitedStereoTypes);
            }

            if (stereoType.ParentElementStereoTypeAggregations != null)
            {
                foreach (var aggregation in stereoType.ParentElementStereoTypeAggregations)
                {
                    CreateStereoTypeDataDeep(session, aggregation.ParentElementStereoType, visitedStereoTypes);
                }
            }

            // This is the same list instance that callers passed down, holding every stereotype
            // reached so far.
            return visitedStereoTypes;
        }

        /// <summary>
        /// Builds a record with an empty Properties list. Related stereotypes are referenced only
        /// by hierarchy, never embedded.
        /// </summary>
        private static StereoTypeExportImportData CreateStereoTypeData(RiaSession session, IStereoType stereoType)
        {
            return new StereoTypeExportImportData
            {
                Name = stereoType.Name,
                StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session),
                RshipSourceStereoTypeHierarchy = stereoType.RshipSourceStereoType != null ? stereoType.RshipSourceStereoType.GetStereoTypeHierarchy(session) : null,
                RshipTargetStereoTypeHierarchy = stereoType.RshipTargetStereotype != null ? stereoType.RshipTargetStereotype.GetStereoTypeHierarchy(session) : null,
                ParentElementStereoTypeHierarchies = stereoType.ParentElementStereoTypeAggregations != null ? stereoType.ParentElementStereoTypeAggregations.Select(agg => agg.ParentElementStereoType.GetStereoTypeHierarchy(session)) : null,
                Properties = new List<UserDefinedPropertyExportImportData>()
            };
        }

        /// <summary>
        /// Converts a property type into its exported form. Optional parts, such as large text
        /// format, inverse property name and accepted stereotype, are set only when they apply.
        /// </summary>
        private static UserDefinedPropertyExportImportData CreateUserDefinedPropertyData(RiaSession session, IPropertyType propertyType)
        {
            var exportModel = new UserDefinedPropertyExportImportData
            {
                Name = propertyType.Name,
                Type = propertyType.Type.ToString(),
                DefaultValue = propertyType.GetPropertyTypeDefaultValue(),
                EnumValues = GetPropertyEnumValues(session, propertyType),
                IsGlobal = propertyType.ContextProject == null && propertyType.ContextOrganization == null,
            };

            if (propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY)
            {
                exportModel.LargeTextFormat = propertyType.LargeTextFormat.ToString();
            }

            if (propertyType.InversePropertyType != null)
            {
                exportModel.InversePropertyName = propertyType.InversePropertyType.Name;
            }

            if (propertyType.AcceptedStereoType != null)
            {
                exportModel.AcceptedStereoTypeHierarchy = propertyType.AcceptedStereoType.GetStereoTypeHierarchy(session);
            }

            return exportModel;
        }

        /// <summary>
        /// Returns null for anything that is not an enum property. For enum properties it returns a
        /// deferred projection of each value's name and position.
        /// </summary>
        private static IEnumerable<UserDefinedPropertyEnumValueExportImportData> GetPropertyEnumValues(RiaSession session, IPropertyType propertyType)
        {
            if (propertyType.Type != PropertyTypeType.PTT_ENUMPROPERTY)
            {
                return null;
            }

            return propertyType.GetEnumPropertyType(session).Values
                               .Select(v => new UserDefinedPropertyEnumValueExportImportData { Name = v.Name, Position = v.Position });
        }

        /// <summary>
        /// Merges a record into the list by StereoTypeHierarchy. Unknown hierarchies are appended
        /// as the same object. For known ones, only properties whose names are not yet present are
        /// copied over.
        /// </summary>
        private static void AddOrUpdateStereoTypeData(List<StereoTypeExportImportData> existingStereoTypes, StereoTypeExportImportData newStereoType)
        {
            var existingStereoType = existingStereoTypes.FirstOrDefault(existing => existing.StereoTypeHierarchy == newStereoType.StereoTypeHierarchy);
            if (existingStereoType != null)
            {
                // ToList takes a snapshot, so the loop stays valid even when newStereoType is the
                // same instance as the existing record being extended.
                foreach (var newProperty in newStereoType.Properties.ToList())
                {
                    // some stereotypes are stupid and define user properties multiple times (e.g. 'Specification')
                    // since the value is still overwritten on import, we can just skip adding it again
                    if (existingStereoType.Properties.All(existingProp => existingProp.Name != newProperty.Name))
                    {
                        existingStereoType.Properties.Add(newProperty);
                    }
                }
            }
            else
            {
                // The incoming record object itself is stored, so later additions to its
                // Properties show up in this list.
                existingStereoTypes.Add(newStereoType);
            }
        }
    }
}
