/*
 * Maps requirement stereotypes, their property types, enum values and element property values from
 * a source project onto a target project. MapStereoTypes fills the shared cache with pairs whose
 * full hierarchy strings are equal. GetTargetStereoType then resolves any other stereotype through
 * that cache, by reusing global ones, by name lookup, or by recursively creating the missing chain
 * and its property types. GetTargetPropertyType and UpdateTargetElementProperty copy values
 * property by property, matching property types and enum values by name and remembering the
 * matches in per-instance dictionaries. IsValidPropertyType is the single filter deciding which
 * property types take part in both creation and value copying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationEntityWrappers;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal class DeriveRequirementsStereoTypeSynchronizer : DeriveRequirementsSynchronizerBase
    {
        /// <summary>
        /// Property-type lists per "elementId_stereoTypeId" key, so repeated lookups for the same
        /// context skip the filtering. Nothing in this class removes entries, so a list stays as
        /// first computed for the life of the instance.
        /// </summary>
        private IDictionary<string, IList<IPropertyType>> _contextPropertyTypes =
            new Dictionary<string, IList<IPropertyType>>();
        /// <summary>
        /// Source property type id to the target property type found by name and type; filled only
        /// by GetTargetPropertyType.
        /// </summary>
        private IDictionary<long, IPropertyType> _targetPropertyTypeBySourcePropertyId =
            new Dictionary<long, IPropertyType>();
        /// <summary>
        /// Source enum value id to the target enum value with the same name; filled only by
        /// UpdateTargetEnumProperty.
        /// </summary>
        private IDictionary<long, IEnumPropertyTypeValue> _targetEnumValueBySourceEnumValueId =
            new Dictionary<long, IEnumPropertyTypeValue>();

        public DeriveRequirementsStereoTypeSynchronizer(
            RiaSession session,
            Project sourceProject,
            Project targetProject,
            DeriveRequirementsImportCache cache)
            : base(session, sourceProject, targetProject, cache)
        {
        }

        /// <summary>
        /// Pre-seeds the shared cache with every source stereotype whose hierarchy string also
        /// exists in the target. Running it first lets GetTargetStereoType return these pairs
        /// straight from the cache instead of doing name lookups or creating stereotypes.
        /// </summary>
        public void MapStereoTypes()
        {
            var requirementStereoType = _session.GetGlobalStereoTypeByType(typeof(Requirement));

            var sourceStereoTypes = requirementStereoType
                .GetStereoTypeWithAllSubStereoTypes(_session, _sourceProject)
                .ToList();

            var targetStereoTypes = requirementStereoType
                .GetStereoTypeWithAllSubStereoTypes(_session, _targetProject)
                .ToList();

            // ToDictionary throws if two stereotypes of one project produce the same hierarchy
            // string, so hierarchy strings must be unique per project here.
            var sourceByHierarchy = sourceStereoTypes
                .ToDictionary(
                    st => st.GetStereoTypeHierarchy(_session),
                    st => st);

            var targetByHierarchy = targetStereoTypes
                .ToDictionary(
                    st => st.GetStereoTypeHierarchy(_session),
                    st => st);

            // A source stereotype with no identical hierarchy in the target is not cached here;
            // GetTargetStereoType resolves or creates it later.
            foreach (var stereoType in sourceByHierarchy)
            {
                if (targetByHierarchy.TryGetValue(stereoType.Key, out var targetStereoType))
                {
                    _cache.AddTargetStereoTypeBySourceStereoTypeId(stereoType.Value.Id, targetStereoType);
                }
            }
        }

        /// <summary>
        /// Resolution order: cache, then a global stereotype reused as is, then a same-named
        /// stereotype in the target project, and only then creation. Creation first resolves the
        /// super stereotype through this same method, so the recursion stops at the first ancestor
        /// found in the cache, global or by name. Each missing ancestor is created before its
        /// child, rebuilding the chain from the top down. Every resolved pair is cached under the
        /// source id.
        /// </summary>
        public IStereoType GetTargetStereoType(IStereoType sourceStereoType)
        {
            if (_cache.TryGetTargetStereoTypeBySourceStereoTypeId(sourceStereoType.Id, out var cacheTargetStereoType))
            {
                return cacheTargetStereoType;
            }

            if (sourceStereoType == null)
            {
                return CreateStereoType(sourceStereoType, null);
            }

            if (sourceStereoType.IsGlobal())
            {
                // Adding the same instance into the cache to avoid a new lookup/mapping call later.
                _cache.AddTargetStereoTypeBySourceStereoTypeId(sourceStereoType.Id, sourceStereoType);
                return sourceStereoType;
            }

            if (_targetProject.TryGetStereoTypeByName(
                    _session,
                    sourceStereoType.Name,
                    out var targetStereoType))
            {
                var sourceHierarchy =
                    sourceStereoType.GetStereoTypeHierarchy(_session);
                var targetHierarchy =
                    targetStereoType.GetStereoTypeHierarchy(_session);

                // The hierarchies are compared ignoring case. A same-named target under a
                // different super stereotype aborts the whole operation with an exception rather
                // than being remapped or duplicated.
                if (!sourceHierarchy.Equals(targetHierarchy, StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("Target stereo type already exists but has a different super stereotype");
                }

                _cache.AddTargetStereoTypeBySourceStereoTypeId(sourceStereoType.Id, targetStereoType);
                return targetStereoType;
            }

            // Mapping the super stereotype first guarantees the parent exists in the target before
            // the child is created beneath it.
            var targetSuperStereoType =
                GetTargetStereoType(sourceStereoType.SuperStereotype);
            return CreateStereoType(sourceStereoType, targetSuperStereoType);
        }

        /// <summary>
        /// Creates the target stereotype with the source name and the given super stereotype;
        /// ObjectiFType and InStepType start empty. It is saved and cached under the source id, so
        /// later lookups for the same source return it instead of creating another.
        /// </summary>
        public IStereoType CreateStereoType(IStereoType sourceStereoType, IStereoType superStereoType)
        {
            var newStereoType = new IStereoType
            {
                Name = sourceStereoType.Name,
                SuperStereotype = superStereoType,
                ObjectiFType = string.Empty,
                InStepType = string.Empty
            };

            // Whether the source has a parent project decides the context. Only then is the copy
            // attached to the target project with a Project context kind and given copies of the
            // source property types.
            var isProjectSpecific = sourceStereoType.ParentAsProject != null;
            if (isProjectSpecific)
            {
                newStereoType.ContextKind = StereoTypeContextKind.Project;
                newStereoType.ParentAsProject = _targetProject;
            }

            _session.Save(newStereoType);
            _cache.AddTargetStereoTypeBySourceStereoTypeId(sourceStereoType.Id, newStereoType);

            if (!isProjectSpecific)
            {
                // Should not happen, so we will not copy properties of the global stereotypes 
                return newStereoType;
            }

            CreateProjectSpecificPropertyTypes(sourceStereoType, newStereoType);
            return newStereoType;
        }

        /// <summary>
        /// Enum property types take the enum path and every other non-null property type takes the
        /// general path. The empty property pattern matches any non-null value, so only a null
        /// entry reaches the default branch and throws.
        /// </summary>
        public void CreateProjectSpecificPropertyTypes(IStereoType sourceStereoType, IStereoType targetStereoType)
        {
            foreach (var basePropertyType in sourceStereoType.PropertyTypes)
            {
                switch (basePropertyType)
                {
                    case IEnumPropertyType enumPropertyType:
                        CreateTargetEnumPropertyType(enumPropertyType, targetStereoType);
                        break;

                    case { } propertyType:
                        CreateTargetPropertyType(propertyType, targetStereoType);
                        break;

                    default:
                        throw new Exception("Unknown property type");
                }
            }
        }

        public void CreateTargetEnumPropertyType(
            IEnumPropertyType sourceEnumPropertyType,
            IStereoType targetStereoType)
        {
            // GetOrCreatePropertyType may hand back an existing property type of that name. The
            // "as" cast yields null when that one is not an enum type, and that aborts the copy.
            var enumPropertyType =
                targetStereoType.GetOrCreatePropertyType(
                    _session,
                    sourceEnumPropertyType.Name,
                    sourceEnumPropertyType.Type,
                    _targetProject) as IEnumPropertyType;

            if (enumPropertyType == null)
            {
                throw new Exception("Target property type is not an enum property type");
            }

            IEnumPropertyTypeValue defaultValue = null;
            var sourceDefaultValue = sourceEnumPropertyType?.DefaultValue?.ValueAsEnumValue;
            var values = sourceEnumPropertyType.Values;
            // Only values whose names are missing on the target are created. Existing target
            // values, including their positions, are left unchanged.
            foreach (var value in values)
            {
                var missingValue =
                    enumPropertyType.Values.Select(v => v.Name).Contains(value.Name) == false;

                if (!missingValue)
                {
                    continue;
                }

                // The new value is created on the target enum property type and takes the position
                // of the matching source value.
                var sourceEnumValue = enumPropertyType.CreateValue(_session, value.Name);
                sourceEnumValue.Position = value.Position;

                _session.SaveOrUpdate(sourceEnumValue);

                // A default is written only if the source default is among the newly created
                // values. For example, with source values {Low, High}, default High, and a target
                // that already has High, nothing is created for High, defaultValue stays null and
                // no default is set.
                if (defaultValue == null &&
                    sourceDefaultValue != null &&
                    sourceDefaultValue.Name == sourceEnumValue.Name)
                {
                    defaultValue = sourceEnumValue;
                }
            }

            if (defaultValue == null)
            {
                return;
            }

            // Creates a default-value record on the target property type pointing at the newly
            // created enum value.
            var enumPropertyTypeDefaultValue = enumPropertyType.CreateDefaultValue();
            enumPropertyTypeDefaultValue.ValueAsEnumValue = defaultValue;
            _session.SaveOrUpdate(enumPropertyTypeDefaultValue);
        }


        /// <summary>
        /// Invalid types are skipped without error. A property type found by name but with a
        /// different Type makes the operation throw instead of overwriting it. LargeTextFormat is
        /// copied only for large string properties, and a simple default value is copied last.
        /// </summary>
        public void CreateTargetPropertyType(IPropertyType propertyType, IStereoType targetStereoType)
        {
            if (!IsValidPropertyType(propertyType))
            {
                return;
            }

            var targetPropertyType = targetStereoType.GetOrCreatePropertyType(
                _session,
                propertyType.Name,
                propertyType.Type,
                _targetProject);

            if (targetPropertyType == null)
            {
                throw new Exception("Could not create property " + propertyType.Name + " of " +
                                    targetStereoType.Name + " stereotype."); ;
            }

            if (targetPropertyType.Type != propertyType.Type)
            {
                throw new Exception("Target property type " + propertyType.Name + " of " +
                                    targetStereoType.Name + " stereotype is not valid.");
            }

            if (propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY)
            {
                targetPropertyType.LargeTextFormat = propertyType.LargeTextFormat;
            }

            SetDefaultValueForNewPropertyType(targetPropertyType, propertyType);
        }

        /// <summary>
        /// Uses the same filter for element property values as for property type creation, so a
        /// type that is never created is also never copied.
        /// </summary>
        public bool HasValidPropertyTypeForSynchronization(IProperty property)
        {
            return IsValidPropertyType(property.PropertyType);
        }

        /// <summary>
        /// The first group lists the types that are synchronized. The second group and the default
        /// branch both return false, so reference, range, file, context and any unlisted types are
        /// all excluded.
        /// </summary>
        public bool IsValidPropertyType(IPropertyType propertyType)
        {
            if (propertyType == null)
            {
                return false;
            }

            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                case PropertyTypeType.PTT_ENUMPROPERTY:
                case PropertyTypeType.PTT_TEXTPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.DateTimeDateAndTime:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.RiaCheckBox:
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return true;

                case PropertyTypeType.ObjectiF:
                case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                case PropertyTypeType.Range:
                case PropertyTypeType.MatchesElementForCurrentElementInEditor:
                case PropertyTypeType.MatchesElementForUsedInContext:
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                case PropertyTypeType.ContextActualWorkResource:
                case PropertyTypeType.RiaFile:
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Called when a PT is created with no element using it.
        /// </summary>
        private void SetDefaultValueForNewPropertyType(
            IPropertyType createdPropertyType,
            IPropertyType sourcePropertyType)
        {
            // Nothing is written when the source has no default or the target type reports it
            // cannot take a simple copy of it. Otherwise a new default-value record is created on
            // the target and saved.
            if (sourcePropertyType.DefaultValue == null)
            {
                return;
            }

            if (createdPropertyType.CanCopySimpleDefaultPropertyValueFrom(sourcePropertyType.DefaultValue) ==
                false)
            {
                return;
            }

            var p = createdPropertyType.CreateDefaultValue();
            p.CopySimpleDefaultPropertyValue(sourcePropertyType.DefaultValue);
            _session.SaveOrUpdate(p);
        }

        public string GetPropertyKey(IProperty property)
        {
            return GetPropertyKey(property.PropertyType);
        }

        /// <summary>
        /// Joins name and type with an underscore, so same-named property types of different types
        /// produce different keys.
        /// </summary>
        public string GetPropertyKey(IPropertyType propertyType)
        {
            return $"{propertyType.Name}_{propertyType.Type}";
        }

        /// <summary>
        /// Returns both the properties type from the stereo type,
        /// and the project-specific ones.
        /// </summary>
        public IEnumerable<IPropertyType> GetContextProjectPropertyTypes(
            IStereoType contextStereoType,
            IElement contextElement)
        {
            // For example, element 5 and stereotype 12 give the key "5_12".
            var key = $"{contextElement.Id}_{contextStereoType.Id}";
            if (_contextPropertyTypes.TryGetValue(key, out var contextProjectPropertyTypes))
            {
                return contextProjectPropertyTypes;
            }

            IList<IPropertyType> contextPropertyTypes = null;
            // A global stereotype keeps only property types with no context, or whose context
            // project or organization is the given element. A non-global stereotype returns all of
            // its property types unfiltered, and that list object itself is cached.
            if (contextStereoType.IsGlobal())
            {
                contextPropertyTypes =
                    contextStereoType.PropertyTypes.Where(pt =>
                            (pt.ContextOrganization == null && pt.ContextProject == null) ||
                            pt.ContextProject == contextElement ||
                            pt.ContextOrganization == contextElement)
                        .ToList();
            }
            else
            {
                contextPropertyTypes = contextStereoType.PropertyTypes;
            }

            _contextPropertyTypes[key] = contextPropertyTypes;

            return contextPropertyTypes;
        }

        /// <summary>
        /// Gets the user-defined properties for the specified element,
        /// excluding those only used to store import metadata.
        /// </summary>
        internal IDictionary<long, IProperty> GetUpdateableUserProperties(
            IElement contextElement,
            Project contextProject)
        {
            // Keyed by property type id, so when two properties share a property type, the one
            // that comes later in AllProperties wins.
            var updateableUserPropertyByReferenceId = new Dictionary<long, IProperty>();
            var allPropertiesOfContextElement = contextElement.AllProperties;

            // Map and keep user and derive-specific properties (but will exclude properties
            // used strictly for import purposes, e.g. ObjectiF)
            foreach (var property in allPropertiesOfContextElement)
            {
                if (!HasValidPropertyTypeForSynchronization(property))
                {
                    continue;
                }

                // For the enums, the ValueAsEnumPropertyType may be null (due to our HQLs).
                // Hence, we will always use the PropertyTypeId instead when doing lookups.
                updateableUserPropertyByReferenceId[property.PropertyType.Id] = property;
            }

            return updateableUserPropertyByReferenceId;
        }

        /// <summary>
        /// Walks both stereotype hierarchies upward to find the closest pair that can be treated as
        /// the same. Equal hierarchical id strings match at once. Two single-id hierarchies that
        /// differ cannot match. At equal depth, a matching name wins; otherwise both sides step up.
        /// At unequal depth, only the deeper side steps up. For example, a depth of 3 against a
        /// depth of 2 first moves only the source to its super, so the next call compares equal
        /// depths.
        /// </summary>
        public bool GetCommonMatchingStereoType(
            IStereoType sourceStereoType,
            IStereoType targetStereoType,
            out IStereoType commonSourceStereoType,
            out IStereoType commonTargetStereoType)
        {
            // First attempt to retrieve a match by checking the IDs of the hierarchy. This
            // handles the cases where the stereo types are root-level; there are not super stereotypes
            // to iterate over.
            commonSourceStereoType = null;
            commonTargetStereoType = null;

            if (sourceStereoType.HierarchicalSuperStereotypeId == targetStereoType.HierarchicalSuperStereotypeId)
            {
                commonSourceStereoType = sourceStereoType;
                commonTargetStereoType = targetStereoType;
                return true;
            }

            var sourceSuperStereoTypeIds = sourceStereoType.HierarchicalSuperStereotypeId.Split(',');
            var targetSuperStereoTypeIds = targetStereoType.HierarchicalSuperStereotypeId.Split(',');

            // We are checking both nodes from roots; if both have just one ID in their hierarchy, no need to recurse
            // from roots.
            if (sourceSuperStereoTypeIds.Length == 1 && targetSuperStereoTypeIds.Length == 1)
            {
                return false;
            }

            // We are checking roots from the end (tails), but, let's leave them in sync.
            if (sourceSuperStereoTypeIds.Length == targetSuperStereoTypeIds.Length)
            {
                // Both source and target stereotypes are tails; but, they got different roots. We cannot match tails if
                // they do not have the same super types; do not use hierarchical ID to compare (e.g. Requirement vs Change request).
                if (sourceStereoType.Name == targetStereoType.Name)
                {
                    commonSourceStereoType = sourceStereoType;
                    commonTargetStereoType = targetStereoType;
                    return true;
                }

                return GetCommonMatchingStereoType(
                    sourceStereoType.SuperStereotype,
                    targetStereoType.SuperStereotype,
                    out commonSourceStereoType,
                    out commonTargetStereoType);
            }

            if (sourceSuperStereoTypeIds.Length > targetSuperStereoTypeIds.Length)
            {
                return GetCommonMatchingStereoType(
                    sourceStereoType.SuperStereotype,
                    targetStereoType,
                    out commonSourceStereoType,
                    out commonTargetStereoType);
            }

            return GetCommonMatchingStereoType(
                sourceStereoType,
                targetStereoType.SuperStereotype,
                out commonSourceStereoType,
                out commonTargetStereoType);
        }

        internal bool GetTargetPropertyType(
            IStereoType matchingTargetStereoType,
            IPropertyType sourcePropertyType,
            out IPropertyType targetPropertyType)
        {
            // The cache is keyed only by the source property type id, so the stereotype argument
            // matters only on the first lookup for a given source.
            if (_targetPropertyTypeBySourcePropertyId.TryGetValue(sourcePropertyType.Id, out targetPropertyType))
            {
                return true;
            }

            // The target property type must match the source exactly on both Name and Type among
            // the target project's context property types. A miss returns false and leaves the
            // cache unchanged.
            var contextPropertyTypes = GetContextProjectPropertyTypes(matchingTargetStereoType, _targetProject);
            targetPropertyType = contextPropertyTypes.FirstOrDefault(pt =>
                pt.Name == sourcePropertyType.Name && pt.Type == sourcePropertyType.Type);

            if (targetPropertyType == null)
            {
                return false;
            }

            _targetPropertyTypeBySourcePropertyId.Add(sourcePropertyType.Id, targetPropertyType);
            return true;
        }

        /// <summary>
        /// Writes the source value onto the target element by property name, in the target
        /// project's context, choosing the setter from the target property type. A null boolean is
        /// skipped. Other types pass their value through as is, and unlisted types are ignored. The
        /// enum path reports success as a bool, which is not used here.
        /// </summary>
        internal void UpdateTargetElementProperty(
            IElement contextElement,
            IPropertyType propertyType,
            IProperty sourceProperty)
        {
            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    if (sourceProperty.ValueAsBool == null)
                    {
                        return;
                    }

                    contextElement.SetPropertyValueAsBool(
                        _session,
                        propertyType.Name,
                        sourceProperty.ValueAsBool.Value,
                        _targetProject);
                    break;

                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    contextElement.SetPropertyValueAsLong(
                        _session,
                        propertyType.Name,
                        sourceProperty.ValueAsLong,
                        _targetProject);
                    break;

                case PropertyTypeType.PTT_ENUMPROPERTY:
                    UpdateTargetEnumProperty(contextElement, propertyType, sourceProperty);
                    break;

                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.DateTimeDateAndTime:
                    contextElement.SetPropertyValueAsDateTime(
                        _session,
                        propertyType.Name,
                        sourceProperty.ValueAsDateTime,
                        _targetProject);
                    break;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    contextElement.SetPropertyValueAsDouble(
                        _session,
                        propertyType.Name,
                        sourceProperty.ValueAsDouble,
                        _targetProject);
                    break;
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_TEXTPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.RiaCheckBox:
                    contextElement.SetPropertyValueAsString(
                        _session,
                        propertyType.Name,
                        sourceProperty.ValueAsString,
                        _targetProject);
                    break;
                default:
                    break;
            }
        }

        private bool UpdateTargetEnumProperty(
            IElement contextElement,
            IPropertyType targetPropertyType,
            IProperty sourceProperty)
        {
            // There is nothing to copy when the source property is not an enum property or has no
            // selected value.
            if (sourceProperty?.PropertyType is not IEnumPropertyType sourceEnumPropertyType ||
                sourceProperty.ValueAsEnumValue == null)
            {
                return false;
            }

            if (targetPropertyType is not IEnumPropertyType enumPropertyType)
            {
                return false;
            }

            // The enum value is looked up by source value id first. On a miss, it is matched by
            // name among the target values and remembered, and a name with no counterpart leaves
            // the target property untouched.
            if (!_targetEnumValueBySourceEnumValueId.TryGetValue(sourceProperty.ValueAsEnumValue.Id, out var mappedEnumValue))
            {
                mappedEnumValue = enumPropertyType.Values.FirstOrDefault(v => v.Name == sourceProperty.ValueAsEnumValue.Name);
                if (mappedEnumValue == null)
                {
                    return false;
                }

                _targetEnumValueBySourceEnumValueId[sourceProperty.ValueAsEnumValue.Id] = mappedEnumValue;
            }

            // Any exception from setting the value is swallowed and reported as false, so one
            // failing enum value does not stop the other properties.
            try
            {
                contextElement.SetPropertyValueAsEnumValue(
                    _session,
                    targetPropertyType.Name,
                    mappedEnumValue.Name,
                    _targetProject);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
