/*
 * Checks stereotype and property definitions that are about to be imported against the stereotypes
 * and property types already present in the session's context, and collects the differences as
 * conflict view data. The public entry point resolves each imported stereotype through its
 * pipe-separated hierarchy and compares its relationship source and target stereotypes. It then
 * runs a chain of property checks against the matching stereotype or, if that does not exist yet,
 * its deepest existing ancestor. Most problems become conflict entries whose Message is a
 * '_MESSAGE_|key|arg…' string. Empty hierarchies, unknown roots, unparseable property types and a
 * same-named stereotype at another path throw instead. The per-stereotype and per-property checks
 * are lazy iterators that only run when the public method copies them into its list with AddRange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    /// <summary>
    /// Stateless: every member is static and works only through the passed session and data, so
    /// calls need no particular order.
    /// </summary>
    class ExtensionImportVerificationService
    {
        /// <summary>
        /// Returns all conflicts for the whole batch as one eagerly built list; an exception for
        /// any stereotype ends the call, and no partial list is returned.
        /// </summary>
        public static IEnumerable<ExtensionImportConflictViewData> CheckForStereoTypeImportConflicts(RiaSession session, IEnumerable<StereoTypeExportImportData> stereoTypesToImport)
        {
            var conflictingStereoTypes = new List<ExtensionImportConflictViewData>();

            foreach (var importingStereoType in stereoTypesToImport)
            {
                IStereoType existingOrClosestParentStereoType;
                // Throws if the hierarchy is empty or its root is unknown; otherwise
                // existingStereoType is null when only part of the path exists, and
                // existingOrClosestParentStereoType then holds the deepest part found.
                var existingStereoType = GetStereoTypeByHierarchy(session, importingStereoType.StereoTypeHierarchy, out existingOrClosestParentStereoType);
                if (existingStereoType != null)
                {
                    // The relationship source and target comparison needs the exact stereotype, so
                    // it is skipped when the path only partly resolves.
                    conflictingStereoTypes.AddRange(CheckForStereoTypeImportConflicts(session, existingStereoType, importingStereoType));
                }
                // This catches an imported stereotype that is new here, or whose Name differs from
                // the resolved stereotype's, but whose Name is already used by a context or global
                // stereotype.
                if (existingStereoType == null || existingStereoType.Name != importingStereoType.Name)
                {
                    IStereoType existingRootStereoTypeWithSameName;
                    // Only the out value is read here.
                    IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, importingStereoType.Name, session.GetContextOrDefault(), out existingRootStereoTypeWithSameName);
                    if (existingRootStereoTypeWithSameName != null)
                    {
                        var existingHierarchy = existingRootStereoTypeWithSameName.GetStereoTypeHierarchy(session);
                        // A name clash counts only when the other stereotype sits at another path;
                        // an identical path means it is the same stereotype.
                        if (existingHierarchy != importingStereoType.StereoTypeHierarchy)
                        {
                            // Thrown rather than collected, so a name clash stops the whole check;
                            // both paths are shown root first.
                            throw new Exception(
                                $"_MESSAGE_|ExtensionImportConflict_StereoTypeIsDifferent|{FormatStereoTypeHierarchy(importingStereoType.StereoTypeHierarchy)}|{FormatStereoTypeHierarchy(existingHierarchy)}");
                        }
                    }
                }

                if (existingOrClosestParentStereoType == null)
                {
                    continue;
                }

                // Properties of a stereotype that does not exist yet are checked against its
                // deepest existing ancestor, and GetPropertyType also searches that ancestor's
                // sub-stereotypes.
                foreach (var importingProperty in importingStereoType.Properties)
                {
                    // One property can contribute several entries, since each check below may
                    // yield its own conflict.
                    conflictingStereoTypes.AddRange(CheckForPropertyTypeImportConflicts(session, existingOrClosestParentStereoType, importingProperty));
                }
            }

            return conflictingStereoTypes;
        }

        /// <summary>
        /// Walks the pipe-separated path from root to leaf. The string is stored leaf first, so it
        /// is reversed: for 'C|B|A' the root A is looked up globally, then B among A's
        /// sub-stereotypes for the current context, then C among B's. If A and B exist but C does
        /// not, the result is null and the out value is B; if all three exist, both are C.
        /// </summary>
        private static IStereoType GetStereoTypeByHierarchy(RiaSession session, string stereoTypeHierarchy, out IStereoType existingOrClosestParentStereoType)
        {
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                throw new ExtensionImportException($"StereoTypeHierarchy is not specified correctly in the imported data.");
            }

            var contextElement = session.GetContextOrDefault();
            // Split without options keeps empty segments, so doubled or trailing separators become
            // empty names in the walk.
            var stereoTypeHierarchyTokens = stereoTypeHierarchy.Split('|').AsEnumerable().Reverse().ToArray();

            IStereoType stereoType;
            // Any exception from the global lookup is treated the same as not found, so both end
            // in the ExtensionImportException below.
            try
            {
                stereoType = session.GetGlobalStereoTypeByName(stereoTypeHierarchyTokens.First());
            }
            catch
            {
                stereoType = null;
            }

            if (stereoType == null)
            {
                throw new ExtensionImportException($"Root stereotype '{stereoTypeHierarchyTokens.First()}' does not exist.");
            }

            // The out value is set only after the root check, so it is non-null whenever this
            // method returns normally.
            existingOrClosestParentStereoType = stereoType;

            foreach (var stereoTypeName in stereoTypeHierarchyTokens.Skip(1))
            {
                // Matching is by exact, case-sensitive Name among the sub-stereotypes visible in
                // the session's context; the first match wins if names repeat.
                stereoType = stereoType.GetSubStereoTypesForContext(session, contextElement).FirstOrDefault(s => s.Name == stereoTypeName);
                if (stereoType == null)
                {
                    // Stop at the first missing segment, since deeper segments cannot be found
                    // below a missing parent; stereoType stays null for the caller.
                    break;
                }

                existingOrClosestParentStereoType = stereoType;
            }

            return stereoType;
        }

        /// <summary>
        /// Lazy: yields at most two conflicts, the source conflict first, then the target conflict.
        /// </summary>
        private static IEnumerable<ExtensionImportConflictViewData> CheckForStereoTypeImportConflicts(RiaSession session, IStereoType existingStereoType, StereoTypeExportImportData importingStereoType)
        {
            var rshipSourceStereoTypeConflict = CheckForRshipSourceStereoTypeConflict(session, existingStereoType, importingStereoType);
            if (rshipSourceStereoTypeConflict != null)
                yield return rshipSourceStereoTypeConflict;

            var rshipTargetStereoTypeConflict = CheckForRshipTargetStereoTypeConflict(session, existingStereoType, importingStereoType);
            if (rshipTargetStereoTypeConflict != null)
                yield return rshipTargetStereoTypeConflict;
        }

        /// <summary>
        /// Compares the relationship source stereotype by full hierarchy path, not by reference.
        /// Both absent, or equal paths, give null; imported only gives the Missing key; existing
        /// only gives the Existing key; two different paths give the IsDifferent key with the
        /// existing path first.
        /// </summary>
        private static ExtensionImportConflictViewData CheckForRshipSourceStereoTypeConflict(RiaSession session, IStereoType existingStereoType, StereoTypeExportImportData importingStereoType)
        {
            if (existingStereoType.RshipSourceStereoType == null &&
                string.IsNullOrEmpty(importingStereoType.RshipSourceStereoTypeHierarchy))
            {
                return null;
            }

            var conflict = new ExtensionImportConflictViewData
            {
                ContextStereoTypeName = existingStereoType.Name,
                ContextStereoTypeHierarchy = existingStereoType.GetStereoTypeHierarchy(session)
            };

            if (existingStereoType.RshipSourceStereoType == null
                && !string.IsNullOrEmpty(importingStereoType.RshipSourceStereoTypeHierarchy))
            {
                conflict.Message = $"_MESSAGE_|ExtensionImportConflict_MissingRshipSourceStereoType|{FormatStereoTypeHierarchy(importingStereoType.RshipSourceStereoTypeHierarchy)}";
            }
            else if (existingStereoType.RshipSourceStereoType != null
                     && string.IsNullOrEmpty(importingStereoType.RshipSourceStereoTypeHierarchy))
            {
                conflict.Message = $"_MESSAGE_|ExtensionImportConflict_ExistingRshipSourceStereoType|{FormatStereoTypeHierarchy(existingStereoType.RshipSourceStereoType.GetStereoTypeHierarchy(session))}";
            }
            else if (existingStereoType.RshipSourceStereoType.GetStereoTypeHierarchy(session) !=
                     importingStereoType.RshipSourceStereoTypeHierarchy)
            {
                conflict.Message = $"_MESSAGE_|ExtensionImportConflict_RshipSourceStereoTypeIsDifferent|{FormatStereoTypeHierarchy(existingStereoType.RshipSourceStereoType.GetStereoTypeHierarchy(session))}|{FormatStereoTypeHierarchy(importingStereoType.RshipSourceStereoTypeHierarchy)}";
            }
            else
            {
                return null;
            }

            return conflict;
        }

        /// <summary>
        /// Same four-case comparison as the source check, applied to RshipTargetStereotype and
        /// RshipTargetStereoTypeHierarchy.
        /// </summary>
        private static ExtensionImportConflictViewData CheckForRshipTargetStereoTypeConflict(RiaSession session, IStereoType existingStereoType, StereoTypeExportImportData importingStereoType)
        {
            if (existingStereoType.RshipTargetStereotype == null &&
                string.IsNullOrEmpty(importingStereoType.RshipTargetStereoTypeHierarchy))
            {
                return null;
            }

            var conflict = new ExtensionImportConflictViewData
            {
                ContextStereoTypeName = existingStereoType.Name,
                ContextStereoTypeHierarchy = existingStereoType.GetStereoTypeHierarchy(session)
            };

            if (existingStereoType.RshipTargetStereotype == null
                && !string.IsNullOrEmpty(importingStereoType.RshipTargetStereoTypeHierarchy))
            {
                conflict.Message = $"_MESSAGE_|ExtensionImportConflict_MissingRshipTargetStereoType|{FormatStereoTypeHierarchy(importingStereoType.RshipTargetStereoTypeHierarchy)}";
            }
            else if (existingStereoType.RshipTargetStereotype != null
                     && string.IsNullOrEmpty(importingStereoType.RshipTargetStereoTypeHierarchy))
            {
                conflict.Message = $"_MESSAGE_|ExtensionImportConflict_ExistingRshipTargetStereoType|{FormatStereoTypeHierarchy(existingStereoType.RshipTargetStereotype.GetStereoTypeHierarchy(session))}";
            }
            else if (existingStereoType.RshipTargetStereotype.GetStereoTypeHierarchy(session) !=
                     importingStereoType.RshipTargetStereoTypeHierarchy)
            {
                conflict.Message =
                    $"_MESSAGE_|ExtensionImportConflict_RshipTargetStereoTypeIsDifferent|{FormatStereoTypeHierarchy(existingStereoType.RshipTargetStereotype.GetStereoTypeHierarchy(session))}|{FormatStereoTypeHierarchy(importingStereoType.RshipTargetStereoTypeHierarchy)}";
            }
            else
            {
                return null;
            }

            return conflict;
        }

        /// <summary>
        /// Inverse-name clashes are checked first because they apply even when the context has no
        /// property of this name. The type check then gates the rest, since the format, enum and
        /// reference checks compare attributes of a property of the same type.
        /// </summary>
        private static IEnumerable<ExtensionImportConflictViewData> CheckForPropertyTypeImportConflicts(RiaSession session, IStereoType contextStereoType,
            UserDefinedPropertyExportImportData importingProperty)
        {
            foreach (var inversePropertyTypeConflict in CheckForInverseReferencePropertyConflicts(session, contextStereoType, importingProperty))
            {
                yield return inversePropertyTypeConflict;
            }

            // The lookup covers the context stereotype and all its sub-stereotypes, so a
            // same-named property lower in the tree still counts as existing.
            var existingPropertyType = GetPropertyType(session, contextStereoType, importingProperty.Name);
            if (existingPropertyType == null)
            {
                // Nothing more to do, if there is no property with the same name yet.
                yield break;
            }

            var typeConflict = CheckForTypeDifferenceConflict(session, contextStereoType, importingProperty, existingPropertyType);
            if (typeConflict != null)
            {
                yield return typeConflict;

                // If types differ, we don't need to check more.
                yield break;
            }
            
            // Runs only when the types match; a property owned by a sub-stereotype is reported,
            // but the remaining checks still run.
            var owningStereoTypeConflict = CheckForOwningStereoTypeConflict(session, contextStereoType, importingProperty, existingPropertyType);
            if (owningStereoTypeConflict != null)
                yield return owningStereoTypeConflict;

            var largeTextFormatConflict = CheckForLargeTextFormatDifferenceConflict(session, contextStereoType, importingProperty, existingPropertyType);
            if (largeTextFormatConflict != null)
                yield return largeTextFormatConflict; 
            
            // The enum and reference checks each test the existing property's kind themselves, so
            // both are called for every property.
            foreach (var enumPropertyConflict in CheckForEnumPropertyConflicts(session, contextStereoType, importingProperty, existingPropertyType))
            {
                yield return enumPropertyConflict;
            }

            foreach (var referencePropertyConflict in CheckForReferencePropertyConflicts(session, contextStereoType, importingProperty, existingPropertyType))
            {
                yield return referencePropertyConflict;
            }
        }


        /// <summary>
        /// Enum.TryParse without an ignoreCase argument is case-sensitive, so a lower-case type
        /// name does not parse here. An unparseable type is a hard error; a different type becomes
        /// one conflict whose arguments are localization keys for the existing type and then the
        /// imported one.
        /// </summary>
        private static ExtensionImportConflictViewData CheckForTypeDifferenceConflict(RiaSession session, IStereoType contextStereoType,
            UserDefinedPropertyExportImportData importingProperty, IPropertyType existingPropertyType)
        {
            if (!Enum.TryParse<PropertyTypeType>(importingProperty.Type, out var importingPropertyType))
            {
                throw new ExtensionImportException($"Property type '{importingProperty.Type}' could not be parsed.");
            }

            if (existingPropertyType.Type != importingPropertyType)
            {
                return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_ExistingPropertyHasDifferentType|{BuildPropertyTypeLocalizationKey(existingPropertyType.Type)}|{BuildPropertyTypeLocalizationKey(importingPropertyType)}"
                };
            }
            return null;
        }

        /// <summary>
        /// Reports a property that the lookup found on a sub-stereotype of the context rather than
        /// on the context itself; any other owner yields no conflict.
        /// </summary>
        private static ExtensionImportConflictViewData CheckForOwningStereoTypeConflict(RiaSession session, IStereoType contextStereoType,
            UserDefinedPropertyExportImportData importingProperty, IPropertyType existingPropertyType)
        {
            // It is ok if it is defined in the context stereoType.
            if (existingPropertyType.Parent == contextStereoType)
            {
                return null;
            }

            if (existingPropertyType.Parent.IsStereotypeOrSubStereotypeOf(contextStereoType))
            {
                return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_ExistingPropertyOwnedBySubStereoType|{existingPropertyType.Parent.Name}"
                };
            }
            return null;
        }

        /// <summary>
        /// An absent format on the import means nothing to compare. Unlike an unknown property
        /// type, an unknown format name becomes a conflict instead of an exception. Parsing is
        /// case-sensitive, and the difference message shows the existing enum name first, then the
        /// imported one.
        /// </summary>
        private static ExtensionImportConflictViewData CheckForLargeTextFormatDifferenceConflict(RiaSession session, IStereoType contextStereoType, UserDefinedPropertyExportImportData importingProperty, IPropertyType existingPropertyType)
        {
            // Check if property has a large text format.
            if (string.IsNullOrEmpty(importingProperty.LargeTextFormat))
            {
                return null;
            }

            if (!Enum.TryParse<LargeTextFormat>(importingProperty.LargeTextFormat, out var largeTextFormat))
            {
                return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_SpecifiedLargeTextFormatIsUnknown|{importingProperty.LargeTextFormat}"
                };
            }
            
            if (existingPropertyType.LargeTextFormat != largeTextFormat)
            {
                return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_ExistingPropertyHasDifferentLargeTextFormat|{existingPropertyType.LargeTextFormat}|{largeTextFormat}"
                };
            }

            return null;
        }

        /// <summary>
        /// Reports each imported enum value name missing from the existing enum property, one
        /// conflict per distinct name; values found only on the existing property are not reported.
        /// For existing {Low, High} and imported {Low, Mid, Mid}, the intersection is {Low} and
        /// Except yields Mid once.
        /// </summary>
        private static IEnumerable<ExtensionImportConflictViewData> CheckForEnumPropertyConflicts(RiaSession session, IStereoType contextStereoType, UserDefinedPropertyExportImportData importingProperty,
            IPropertyType existingPropertyType)
        {
            if (!(existingPropertyType is IEnumPropertyType existingEnumPropertyType))
            {
                yield break;
            }

            var validExistingEnumValueNames = existingEnumPropertyType.Values.Select(v => v.Name)
                .Intersect(importingProperty.EnumValues.Select(v => v.Name)).ToArray();

            foreach (var missingEnumValueName in importingProperty.EnumValues.Select(v => v.Name).Except(validExistingEnumValueNames))
            {
                yield return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_MissingEnumPropertyValue|{missingEnumValueName}"
                };
            }
        }

        /// <summary>
        /// Runs only for existing element-reference properties. The global flag, the accepted
        /// stereotype and the inverse property are compared independently, so up to three conflicts
        /// can come out.
        /// </summary>
        private static IEnumerable<ExtensionImportConflictViewData> CheckForReferencePropertyConflicts(RiaSession session, IStereoType contextStereoType, UserDefinedPropertyExportImportData importingProperty,
            IPropertyType existingPropertyType)
        {
            if (existingPropertyType.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                // Nothing more to check if this is not a reference property.
                yield break;
            }

            // Check IsGlobal.
            var isGlobalConflict = CheckForIsGlobalConflict(session, contextStereoType, importingProperty, existingPropertyType);
            if (isGlobalConflict != null)
            {
                yield return isGlobalConflict;
            }
            
            // Check AcceptedStereoType.
            if (existingPropertyType.AcceptedStereoType != null && existingPropertyType.AcceptedStereoType.GetStereoTypeHierarchy(session) != importingProperty.AcceptedStereoTypeHierarchy)
            {
                // Also fires when the import names no accepted stereotype; the null then prints as
                // an empty path, and the ?? keeps FormatStereoTypeHierarchy from calling Split on
                // null.
                yield return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_AcceptedStereoTypeIsDifferent|{FormatStereoTypeHierarchy(existingPropertyType.AcceptedStereoType.GetStereoTypeHierarchy(session))}|{FormatStereoTypeHierarchy(importingProperty.AcceptedStereoTypeHierarchy ?? string.Empty)}"
                };
            }

            // The reverse case: the existing property has no accepted stereotype while the import
            // names one. Here a whitespace-only path counts as none.
            if (existingPropertyType.AcceptedStereoType == null && !string.IsNullOrWhiteSpace(importingProperty.AcceptedStereoTypeHierarchy))
            {
                yield return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_AcceptedStereoTypeIsDifferent_ExistingNoStereotype|{FormatStereoTypeHierarchy(importingProperty.AcceptedStereoTypeHierarchy)}"
                };
            }

            // Check Inverse Props.
            if (existingPropertyType.InversePropertyType == null && !string.IsNullOrEmpty(importingProperty.InversePropertyName))
            {
                // The three inverse branches are exclusive: the existing property lacks an inverse
                // the import names, has one the import omits, or both name different ones; equal
                // names yield nothing.
                yield return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_MissingInverseProperty|{importingProperty.InversePropertyName}|{FormatStereoTypeHierarchy(importingProperty.AcceptedStereoTypeHierarchy)}"
                };
            }
            else if (existingPropertyType.InversePropertyType != null && string.IsNullOrEmpty(importingProperty.InversePropertyName))
            {
                yield return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_ExistingInverseProperty|{existingPropertyType.InversePropertyType.Name}"
                };
            }
            else if (existingPropertyType.InversePropertyType != null && !string.IsNullOrEmpty(importingProperty.InversePropertyName) &&
                     existingPropertyType.InversePropertyType.Name != importingProperty.InversePropertyName)
            {
                yield return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_InversePropertyNameIsDifferent|{existingPropertyType.InversePropertyType.Name}|{importingProperty.InversePropertyName}"
                };
            }
        }

        /// <summary>
        /// A property counts as global when it is tied to neither a project nor an organization; a
        /// mismatch in either direction yields one conflict, a match yields null.
        /// </summary>
        private static ExtensionImportConflictViewData CheckForIsGlobalConflict(RiaSession session, IStereoType contextStereoType, UserDefinedPropertyExportImportData importingProperty, IPropertyType existingPropertyType)
        {
            var isGlobal = existingPropertyType.ContextProject == null && existingPropertyType.ContextOrganization == null;
            
            if (isGlobal && !importingProperty.IsGlobal)
            {
                return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_ExistingPropertyIsGlobal"
                };
            }

            if (!isGlobal && importingProperty.IsGlobal)
            {
                return new ExtensionImportConflictViewData
                {
                    PropertyName = importingProperty.Name,
                    ContextStereoTypeName = contextStereoType.Name,
                    ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                    Message = $"_MESSAGE_|ExtensionImportConflict_ExistingPropertyIsNotGlobal"
                };
            }

            return null;
        }

        /// <summary>
        /// Looks for a clash with the inverse property the import would create, meaning the
        /// accepted stereotype, on itself or a sub-stereotype, already has a property with the
        /// inverse name. No conflict is raised when that property's PropertyType has a Parent whose
        /// path equals the context stereotype's path.
        /// </summary>
        private static IEnumerable<ExtensionImportConflictViewData> CheckForInverseReferencePropertyConflicts(RiaSession session, IStereoType contextStereoType, UserDefinedPropertyExportImportData importingProperty)
        {
            // The type name is compared to the enum name case-insensitively, unlike the
            // case-sensitive parse in CheckForTypeDifferenceConflict.
            if (!importingProperty.Type.Equals(PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Nothing more to check if it is not a reference property.
                yield break;
            }

            if (string.IsNullOrEmpty(importingProperty.InversePropertyName) || string.IsNullOrEmpty(importingProperty.AcceptedStereoTypeHierarchy))
                yield break;

            // Can throw ExtensionImportException when the accepted path's root is unknown; a
            // partly existing path only ends this check.
            var stereoType = GetStereoTypeByHierarchy(session, importingProperty.AcceptedStereoTypeHierarchy, out var _);

            if (stereoType == null)
                yield break;

            var referencedPropertyType = GetPropertyType(session, stereoType, importingProperty.InversePropertyName);

            if (referencedPropertyType == null || referencedPropertyType.PropertyType == null ||
                referencedPropertyType.PropertyType.Parent.GetStereoTypeHierarchy(session) ==
                contextStereoType.GetStereoTypeHierarchy(session))
                yield break;
            
            // The second argument is the first pipe segment of the accepted path, which is the
            // leaf under the leaf-first order GetStereoTypeByHierarchy reads.
            yield return new ExtensionImportConflictViewData
            {
                PropertyName = importingProperty.Name,
                ContextStereoTypeName = contextStereoType.Name,
                ContextStereoTypeHierarchy = contextStereoType.GetStereoTypeHierarchy(session),
                Message =
                    $"_MESSAGE_|ExtensionImportConflict_InversePropertyWithNameExists|{importingProperty.InversePropertyName}|{importingProperty.AcceptedStereoTypeHierarchy.Split('|').FirstOrDefault()}|{referencedPropertyType.PropertyType.Name}|{referencedPropertyType.PropertyType.Parent.Name}"
            };
        }

        /// <summary>
        /// Searches the given stereotype and all its sub-stereotypes in the order
        /// GetStereoTypeWithAllSubStereoTypes returns them, and stops at the first that has a
        /// property of this name; returns null when none does.
        /// </summary>
        private static IPropertyType GetPropertyType(RiaSession session, IStereoType stereoType, string propertyTypeName)
        {
            var contextElement = session.GetContextOrDefault();

            return stereoType.GetStereoTypeWithAllSubStereoTypes(session, contextElement).Select(s => s.GetPropertyTypeByName(propertyTypeName, contextElement))
                .FirstOrDefault(propType => propType != null);
        }

        /// <summary>
        /// Turns a stored leaf-first path into a root-first display path: 'C|B|A' becomes 'A\B\C'.
        /// This also keeps '|' out of the message arguments, which use '|' as their own separator;
        /// an empty string gives an empty string.
        /// </summary>
        private static string FormatStereoTypeHierarchy(string stereoTypeHierarchy)
        {
            return string.Join("\\", stereoTypeHierarchy.Split('|').AsEnumerable().Reverse());
        }

        /// <summary>
        /// Builds a key of the form '_METALOCALIZATIONKEY_', then the full name of IPropertyType,
        /// then '%' and the enum member name, so for an element-reference type it ends in
        /// 'IPropertyType%PTT_ELEMENTREFERENCEPROPERTY'.
        /// </summary>
        private static string BuildPropertyTypeLocalizationKey(PropertyTypeType propertyTypeType)
        {
            return $"_METALOCALIZATIONKEY_{typeof(IPropertyType).FullName}%{propertyTypeType}";
        }
    }
}
