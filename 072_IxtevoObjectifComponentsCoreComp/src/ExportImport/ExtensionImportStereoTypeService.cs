/*
 * Imports exported stereotype definitions into the current session context in three passes. The
 * first pass resolves or creates each stereotype chain and collects the properties that the target
 * stereotype does not yet have. The second pass creates those property types, including their enum
 * values, default values, reference targets and inverse properties. The last pass wires
 * relationship ends and parent-element aggregations onto every stereotype created along the way.
 * Created stereotypes are gathered in one list across all passes so that the final pass can find
 * them.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    internal class ExtensionImportStereoTypeService
    {
        /// <summary>
        /// The new property types are created only after every stereotype chain in the import has
        /// been resolved, so an element reference can point to a stereotype that appears later in
        /// the collection.
        /// </summary>
        public static void ImportStereoTypes(RiaSession session, System.Collections.Generic.ICollection<StereoTypeExportImportData> stereoTypesToImport)
        {
            var createdStereoTypes = new System.Collections.Generic.List<IStereoType>();
            // Pairs each missing property with the stereotype that should own it; the same
            // stereotype may appear in many pairs.
            var incompleteStereoTypesToRevisit = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<UserDefinedPropertyExportImportData, IStereoType>>();

            foreach (var stereoTypeData in stereoTypesToImport)
            {
                // A hierarchy that is only partly present creates only the missing lower levels;
                // an existing chain yields an empty list here.
                var stereoType = GetOrCreateStereoType(session, stereoTypeData.StereoTypeHierarchy, out var createdStereoTypesForHierarchy);
                createdStereoTypes.AddRange(createdStereoTypesForHierarchy);

                foreach (var property in stereoTypeData.Properties)
                {
                    // The lookup by name also covers sub-stereotypes, so a property already
                    // defined on a descendant is skipped as well.
                    if (!ExistsPropertyType(session, stereoType, property))
                    {
                        // Clearing the inverse name here stops CreatePropertyType from creating a
                        // second inverse property type on the referenced stereotype.
                        if (ExistsInversePropertyType(session, stereoType, property))
                        {
                            RemoveInversePropertyData(property); // That inverse property already exists - it must be set in another stereotype, thus we don't need it again
                        }

                        incompleteStereoTypesToRevisit.Add(new System.Collections.Generic.KeyValuePair<UserDefinedPropertyExportImportData, IStereoType>(property, stereoType)); // This procedure requires the property's data that still has its inverse property set, since it must create these inverse props
                    }
                }
            }

            foreach (var stereoTypeWithProperty in incompleteStereoTypesToRevisit)
            {
                // Creating a reference property can create its accepted stereotype chain, and
                // those stereotypes also need post-processing.
                CreatePropertyType(session, stereoTypeWithProperty.Value, stereoTypeWithProperty.Key, out var createdStereoTypesForProps);
                createdStereoTypes.AddRange(createdStereoTypesForProps);
            }

            // Runs last because relationship ends and parent stereotypes may name stereotypes that
            // only exist after both earlier passes.
            PostProcessCreatedStereoTypes(session, createdStereoTypes, stereoTypesToImport);
        }

        private static bool ExistsPropertyType(RiaSession session, IStereoType contextStereoType, UserDefinedPropertyExportImportData userDefinedPropertyData)
        {
            return GetPropertyType(session, contextStereoType, userDefinedPropertyData.Name) != null;
        }

        /// <summary>
        /// Returns true only for an element reference whose inverse name already exists on the
        /// accepted stereotype or one of its sub-stereotypes; every other property yields false.
        /// </summary>
        private static bool ExistsInversePropertyType(RiaSession session, IStereoType contextStereoType, UserDefinedPropertyExportImportData userDefinedPropertyData)
        {
            // Compared against the enum member name without regard to case, so
            // "ptt_elementreferenceproperty" also matches.
            if (userDefinedPropertyData.Type.Equals(PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY.ToString(), StringComparison.InvariantCultureIgnoreCase) == false)
            {
                return false;
            }

            if (string.IsNullOrEmpty(userDefinedPropertyData.InversePropertyName) || string.IsNullOrEmpty(userDefinedPropertyData.AcceptedStereoTypeHierarchy))
            {
                return false;
            }

            // This lookup creates nothing; it can still throw when the root of the accepted
            // hierarchy is not a global stereotype.
            var targetStereoType = GetStereoTypeByHierarchy(session, userDefinedPropertyData.AcceptedStereoTypeHierarchy, out _);

            if (targetStereoType == null)
            {
                return false; // Referenced stereotype doesn't exist yet, so for sure the inverse property type doesn't exist yet
            }

            return GetPropertyType(session, targetStereoType, userDefinedPropertyData.InversePropertyName) != null;
        }

        private static void RemoveInversePropertyData(UserDefinedPropertyExportImportData userDefinedPropertyData)
        {
            userDefinedPropertyData.InversePropertyName = null;
        }

        /// <summary>
        /// Resolves the type name into an enum value, gets or creates the property type on the
        /// owning stereotype, and fills in its values. For element references it then sets the
        /// context, the accepted stereotype and an optional inverse. The out list holds only
        /// stereotypes created for the accepted hierarchy and stays empty in every other case.
        /// </summary>
        private static void CreatePropertyType(RiaSession session, IStereoType contextStereoType, UserDefinedPropertyExportImportData userDefinedPropertyData, out System.Collections.Generic.List<IStereoType> createdStereoTypes)
        {
            createdStereoTypes = new System.Collections.Generic.List<IStereoType>();
            var context = SessionExtension.GetContext(session);

            // Enum.TryParse is called without ignoreCase here, so the type name must match a
            // PropertyTypeType member exactly, unlike the case-insensitive check in
            // ExistsInversePropertyType.
            if (!Enum.TryParse(userDefinedPropertyData.Type, out PropertyTypeType specifiedType))
            {
                throw new ExtensionImportException($"Property type '{userDefinedPropertyData.Type}' could not be parsed.");
            }

            if (specifiedType == PropertyTypeType.PTT_BYTEARRAYPROPERTY) // We won't create this property type since we don't know how the customer would want it configured. However, this means that properties based on it will not be included for the module
            {
                return;
            }

            // Because this is a get-or-create call, a property type that already exists is reused
            // and its values are set again.
            var newPropertyType = contextStereoType.GetOrCreatePropertyType(session, userDefinedPropertyData.Name, specifiedType, context);
            SetPropertyTypeValues(session, newPropertyType, userDefinedPropertyData, specifiedType);

            if (!string.IsNullOrEmpty(userDefinedPropertyData.LargeTextFormat))
            {
                if (!Enum.TryParse(userDefinedPropertyData.LargeTextFormat, out LargeTextFormat specifiedLargeTextFormat))
                {
                    throw new ExtensionImportException($"LargeTextFormat '{userDefinedPropertyData.LargeTextFormat}' of property '{userDefinedPropertyData.Name}' could not be parsed.");
                }
                newPropertyType.LargeTextFormat = specifiedLargeTextFormat;
            }

            if (newPropertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                // This type is valid even though it doesn't have all necessary properties set
                if (!userDefinedPropertyData.IsGlobal)
                {
                    // Only one of these two assignments receives a value: the context is either a
                    // Project or an Organization, and the other cast yields null.
                    newPropertyType.ContextProject = context as Project;
                    newPropertyType.ContextOrganization = context as Organization;
                }

                if (!string.IsNullOrEmpty(userDefinedPropertyData.AcceptedStereoTypeHierarchy))
                {
                    // Replaces the out list, so the caller receives exactly the stereotypes this
                    // reference created.
                    var stereoTypeForReference = GetOrCreateStereoType(session, userDefinedPropertyData.AcceptedStereoTypeHierarchy, out createdStereoTypes);
                    newPropertyType.AcceptedStereoType = stereoTypeForReference;

                    if (!string.IsNullOrEmpty(userDefinedPropertyData.InversePropertyName))
                    {
                        newPropertyType.InversePropertyType = stereoTypeForReference.CreateInversePropertyType(session, userDefinedPropertyData.InversePropertyName, context);
                    }

                    // A reference to a non-global stereotype is scoped to the context even when
                    // the imported data marks the property as global.
                    if (!stereoTypeForReference.IsGlobal())
                    {
                        newPropertyType.ContextProject = context as Project;
                        newPropertyType.ContextOrganization = context as Organization;
                    }

                    if (newPropertyType.InversePropertyType != null)
                    {
                        // A global target with a context-scoped property gets a context-scoped
                        // inverse, so the inverse does not become visible outside the context.
                        if (stereoTypeForReference.IsGlobal() && userDefinedPropertyData.IsGlobal == false)
                        {
                            newPropertyType.InversePropertyType.ContextProject = context as Project;
                            newPropertyType.InversePropertyType.ContextOrganization = context as Organization;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds enum values, sets the typed default value and saves the property type. Existing
        /// enum values and the creation and modification types keep their state.
        /// </summary>
        private static void SetPropertyTypeValues(RiaSession session, IPropertyType propertyType, UserDefinedPropertyExportImportData userDefinedPropertyData, PropertyTypeType specifiedType)
        {
            var enumPropertyType = propertyType as IEnumPropertyType;
            if (enumPropertyType != null)
            {
                // Enum values are matched by name, so a value that already exists keeps its
                // current position, and only new values take the imported position.
                foreach (var enumValue in userDefinedPropertyData.EnumValues)
                {
                    if (enumPropertyType.Values.Select(v => v.Name).Contains(enumValue.Name))
                    {
                        continue;
                    }
                    enumPropertyType.CreateValue(session, enumValue.Name).Position = enumValue.Position;
                }
            }

            if (specifiedType != PropertyTypeType.Creation && specifiedType != PropertyTypeType.ModificationDate && specifiedType != PropertyTypeType.ModificationUser)
            {
                // These properties will be administrated automatically, they don't need a default value.
                var defaultPropertyValue = propertyType.CreateDefaultValue();
                // Each case takes the default only when its boxed type matches exactly. A numeric
                // default stored as a boxed int, for example, becomes null under "as long?". Types
                // without a case get a default value object with nothing set.
                switch (specifiedType)
                {
                    case PropertyTypeType.PTT_BOOLEANPROPERTY:
                        defaultPropertyValue.ValueAsBool = userDefinedPropertyData.DefaultValue as bool?;
                        break;

                    case PropertyTypeType.PTT_ENUMPROPERTY:
                        if (enumPropertyType == null)
                        {
                            throw new Exception($"PropertyType.Type is '{specifiedType}' but property is not of type '{typeof(IEnumPropertyType).FullName}'");
                        }
                        // The default stays unset when no enum value has the default's name, which
                        // includes the case where the default is null or not a string.
                        defaultPropertyValue.ValueAsEnumValue = enumPropertyType.Values.FirstOrDefault(v => (v.Name == userDefinedPropertyData.DefaultValue as string));
                        break;

                    case PropertyTypeType.PTT_NUMERICPROPERTY:
                        defaultPropertyValue.ValueAsLong = userDefinedPropertyData.DefaultValue as long?;
                        break;

                    case PropertyTypeType.PTT_DOUBLEPROPERTY:
                        defaultPropertyValue.ValueAsDouble = userDefinedPropertyData.DefaultValue as double?;
                        break;

                    case PropertyTypeType.PTT_STRINGPROPERTY:
                    case PropertyTypeType.Creation:
                    case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    case PropertyTypeType.PTT_LINKPROPERTY:
                        defaultPropertyValue.ValueAsString = userDefinedPropertyData.DefaultValue as string;
                        break;

                    case PropertyTypeType.PTT_DATEPROPERTY:
                    case PropertyTypeType.PTT_DATETIMEPROPERTY:
                        // An empty or non-string default leaves the date unset. A non-empty string
                        // is parsed with the current culture and throws when it cannot be parsed,
                        // which aborts the import.
                        if (!string.IsNullOrEmpty(userDefinedPropertyData.DefaultValue as string))
                        {
                            if (DateTime.TryParse(userDefinedPropertyData.DefaultValue as string, out DateTime parsedDateTime))
                            {
                                defaultPropertyValue.ValueAsDateTime = parsedDateTime;
                            }
                            else
                            {
                                throw new Exception($"Default value '{userDefinedPropertyData.DefaultValue}' of property '{userDefinedPropertyData.Name}' cannot be parsed as date-time");
                            }
                        }
                        break;
                }
            }
            // The property type is saved after the enum values and the default, but before
            // CreatePropertyType sets its large-text format and reference fields.
            session.SaveOrUpdate(propertyType);
        }

        /// <summary>
        /// Returns the first property type with the given name found on the stereotype or any of
        /// its sub-stereotypes in the session context, and null when there is none.
        /// </summary>
        private static IPropertyType GetPropertyType(RiaSession session, IStereoType stereoType, string propertyTypeName)
        {
            var contextElement = session.GetContextOrDefault();
            return stereoType.GetStereoTypeWithAllSubStereoTypes(session, contextElement).Select(s => s.GetPropertyTypeByName(propertyTypeName, contextElement)).FirstOrDefault(propType => propType != null);
        }

        /// <summary>
        /// Only stereotypes whose full hierarchy string equals the StereoTypeHierarchy of some
        /// imported entry get relationship ends and aggregations. Intermediate levels and
        /// accepted-reference stereotypes without their own entry are left as they were created.
        /// </summary>
        private static void PostProcessCreatedStereoTypes(RiaSession session, System.Collections.Generic.IEnumerable<IStereoType> createdStereoTypes, System.Collections.Generic.ICollection<StereoTypeExportImportData> importedStereoTypes)
        {
            foreach (var createdStereoType in createdStereoTypes)
            {
                // The comparison is an exact string match, so the computed hierarchy must use the
                // same '|' order and spelling as the imported data.
                var relatedStereoTypeData = importedStereoTypes.FirstOrDefault(stereoTypeData => stereoTypeData.StereoTypeHierarchy == createdStereoType.GetStereoTypeHierarchy(session));

                if (relatedStereoTypeData != null)
                {
                    if (string.IsNullOrEmpty(relatedStereoTypeData.RshipSourceStereoTypeHierarchy) == false)
                    {
                        // Stereotypes created for relationship ends are discarded here and never
                        // post-processed themselves.
                        var sourceStereoType = GetOrCreateStereoType(session, relatedStereoTypeData.RshipSourceStereoTypeHierarchy, out _);
                        createdStereoType.RshipSourceStereoType = sourceStereoType;
                    }

                    if (string.IsNullOrEmpty(relatedStereoTypeData.RshipTargetStereoTypeHierarchy) == false)
                    {
                        var targetStereoType = GetOrCreateStereoType(session, relatedStereoTypeData.RshipTargetStereoTypeHierarchy, out _);
                        createdStereoType.RshipTargetStereotype = targetStereoType;
                    }

                    // Each listed parent adds one new non-built-in aggregation, saved on its own
                    // before the owning stereotype is saved.
                    if (relatedStereoTypeData.ParentElementStereoTypeHierarchies?.Any() == true)
                    {
                        foreach (var parentElementStereoTypeHierarchy in relatedStereoTypeData.ParentElementStereoTypeHierarchies)
                        {
                            var parentElementStereoType = GetOrCreateStereoType(session, parentElementStereoTypeHierarchy, out _);
                            var parentElementStereoTypeAggregation = new StereoTypeAggregation()
                            {
                                ParentElementStereoType = parentElementStereoType,
                                BuildIn = false
                            };
                            createdStereoType.AddItemToParentElementStereoTypeAggregations(parentElementStereoTypeAggregation);
                            session.Save(parentElementStereoTypeAggregation);
                        }
                    }

                    session.SaveOrUpdate(createdStereoType);
                }
            }
        }

        /// <summary>
        /// Walks a '|'-separated chain from the root down and returns the deepest stereotype. The
        /// root must already exist, in the context or globally. Each lower level is reused by name
        /// when it exists and otherwise created under the previous level in the session context.
        /// The out list holds only the newly created stereotypes, in order from top to bottom.
        /// </summary>
        private static IStereoType GetOrCreateStereoType(RiaSession session, string stereoTypeHierarchy, out System.Collections.Generic.List<IStereoType> createdStereoTypes)
        {
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                throw new ExtensionImportException($"StereoTypeHierarchy is not specified correctly in the imported data.");
            }

            createdStereoTypes = new System.Collections.Generic.List<IStereoType>();
            // For example, "Leaf|Mid|Root" becomes ["Root", "Mid", "Leaf"].
            var stereoTypesArray = stereoTypeHierarchy.Split('|').AsEnumerable().Reverse().ToArray(); // The highest element must be first

            var context = session.GetContextOrDefault();

            if (!IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, stereoTypesArray.First(), context, out var stereoTypeAsParent))
            {
                throw new ExtensionImportException($"Root stereotype with name '{stereoTypesArray.First()}' does not exist.");
            }

            // Each level is looked up by name alone and not under the current parent, so an
            // existing stereotype with that name is reused even if it sits in another chain.
            foreach (var stereoTypeName in stereoTypesArray.Skip(1))
            {
                if (IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, stereoTypeName, context, out var existingStereoType))
                {
                    stereoTypeAsParent = existingStereoType;
                }
                else
                {
                    // A new stereotype belongs to the session context: its parent is the Project
                    // or the Organization, and the kind is Organization whenever the context is
                    // not a Project.
                    var newStereoType = new IStereoType()
                    {
                        Name = stereoTypeName,
                        SuperStereotype = stereoTypeAsParent,
                        ParentAsProject = context as Project,
                        ParentAsOrganization = context as Organization,
                        ObjectiFType = string.Empty,
                        InStepType = string.Empty,
                        ContextKind = context is Project ? StereoTypeContextKind.Project : StereoTypeContextKind.Organization
                    };
                    session.Save(newStereoType);
                    session.Flush(); // We need this to generate all ID's, else these new stereotypes lead to exceptions, since their ID's are at 0

                    stereoTypeAsParent = newStereoType;
                    createdStereoTypes.Add(newStereoType);
                }
            }

            return stereoTypeAsParent; //This is now the child node
        }

        /// <summary>
        /// Walks the chain without creating anything and returns null as soon as one level is
        /// missing. The out parameter then holds the deepest level that was found; for
        /// "Leaf|Mid|Root" with only Root and Mid present, it returns null and the out parameter is
        /// Mid.
        /// </summary>
        private static IStereoType GetStereoTypeByHierarchy(RiaSession session, string stereoTypeHierarchy,  out IStereoType existingOrClosestParentStereoType)
        { // Function is similar to 'GetOrCreateStereoType()' but doesn't create any types. Instead, returns null if not successful
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                throw new ExtensionImportException($"StereoTypeHierarchy is not specified correctly in the imported data.");
            }

            var context = session.GetContextOrDefault();
            var stereoTypesArray = stereoTypeHierarchy.Split('|').AsEnumerable().Reverse().ToArray(); // The highest element must be first

            IStereoType currentStereoType;

            try
            {
                // Unlike GetOrCreateStereoType, the root is looked up only among global
                // stereotypes. Any exception from the lookup is treated as "not found" and then
                // reported below.
                currentStereoType = session.GetGlobalStereoTypeByName(stereoTypesArray.First());
            }
            catch
            {
                currentStereoType = null;
            }

            if (currentStereoType == null)
            {
                throw new ExtensionImportException($"Root stereotype '{stereoTypesArray.First()}' does not exist.");
            }

            existingOrClosestParentStereoType = currentStereoType;

            foreach (var stereoTypeName in stereoTypesArray.Skip(1))
            {
                // Lower levels are searched only among the sub-stereotypes of the current level
                // that are visible in the context, so the chain must match the real parent links.
                currentStereoType = currentStereoType.GetSubStereoTypesForContext(session, context).FirstOrDefault(s => s.Name == stereoTypeName);

                if (currentStereoType == null)
                {
                    break;
                }

                existingOrClosestParentStereoType = currentStereoType;
            }

            // Holds the deepest stereotype when the whole chain was found, and null when the loop
            // broke early.
            return currentStereoType;
        }

    }
}
