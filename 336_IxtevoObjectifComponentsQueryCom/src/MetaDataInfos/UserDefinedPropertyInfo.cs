/*
 * Resolves a query property that names user-defined property types, collecting every matching
 * IPropertyType from the stereotypes available for the table's context type. Init starts from the
 * global stereotype of the context type and, for artifact tables, narrows it to the table
 * stereotype's root. It expands stereotypes through the shared ContextStereoTypeCache, over either
 * the multi-project id set or the single project or organization. It then gathers the distinct
 * property types, merges their enum values and precomputes the default-stereotype flag and
 * property kind. InitAdditionalContextIds widens the context set and reruns Init, and
 * GetPropertyType resolves the property type for a given stereotype id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos
{
    /// <summary>
    ///     This class holds information for a user defined property for sql queries.
    /// </summary>
    internal class UserDefinedPropertyInfo : QueryPropertyInfo
    {
        /// <summary>
        /// Rebuilt on every Init. GetPropertyType also uses it to check that a stereotype id
        /// belongs to this property.
        /// </summary>
        private List<IStereoType> _availableStereoTypesForContextType;
        private readonly IElement _contextProjectOrOrganization;
        /// <summary>
        /// When non-null and non-empty, this set replaces the single project or organization in
        /// Init. InitAdditionalContextIds swaps in a widened set.
        /// </summary>
        private HashSet<long> _multiProjectContextIds;
        /// <summary>
        /// Init never clears this list, so a rerun only appends property types that are not already
        /// present.
        /// </summary>
        private readonly List<IPropertyType> _propertyTypes = new List<IPropertyType>();
        /// <summary>
        /// Resolved once in the constructor from the context type. The artifact checks in Init
        /// compare its name.
        /// </summary>
        private readonly IStereoType _defaultStereoType;
        private readonly IStereoType _tableContextStereoType;
        private readonly RiaSession _session;
        private readonly string _propertyName;
        private ContextStereoTypeCache _contextStereoTypeCache;
        private bool _isPropertyTypeOnArtefactDefaultStereoType;
        private PropertyTypeKind _propertyTypeKind;

        /// <summary>
        /// Init already runs inside the chained constructor, before QueryProperty is assigned. Init
        /// works only from the property name, so it does not need the QueryProperty.
        /// </summary>
        internal UserDefinedPropertyInfo(RiaSession session, IElement elementContext,
            HashSet<long> multiProjectContextIds, TableInfo tableInfo, QueryProperty queryProperty,
            ContextStereoTypeCache contextStereoTypeCache)
            : this(session, elementContext, multiProjectContextIds, tableInfo, queryProperty.Name, contextStereoTypeCache)
        {
            QueryProperty = queryProperty;
        }

        internal UserDefinedPropertyInfo(RiaSession session, IElement elementContext,
            HashSet<long> multiProjectContextIds, TableInfo tableInfo, string propertyName, ContextStereoTypeCache contextStereoTypeCache)
            : base(tableInfo, propertyName)
        {
            _session = session;
            _contextProjectOrOrganization = elementContext;
            _multiProjectContextIds = multiProjectContextIds;
            _propertyName = propertyName;
            _defaultStereoType = session.GetGlobalStereoTypeByType(tableInfo.ContextType);
            _contextStereoTypeCache = contextStereoTypeCache;
            _tableContextStereoType = tableInfo.ContexStereoType;
            // Init must come last because it reads every field assigned above.
            Init();
        }

        internal void Init()
        {
            // Multi-context branch: stereotypes and property types are resolved across all ids in
            // _multiProjectContextIds.
            if (_multiProjectContextIds != null && _multiProjectContextIds.Any())
            {
                // Artifact tables can be tied to one stereotype. When the table stereotype belongs
                // to the artifact hierarchy, the search narrows to that stereotype's root instead
                // of the whole default hierarchy.
                if (_defaultStereoType.Name == "Artifact" || _defaultStereoType.Name == "ArtifactRelationship")
                {
                    if (_tableContextStereoType != null)
                    {
                        if (_tableContextStereoType.IsArtifactOrArtifactRelationshipStereoType(
                            out var artifactRootStereoType))
                        {
                            // The root is matched by name among the default stereotype's
                            // descendants in all contexts. Every same-named stereotype found there
                            // then contributes its whole subtree to the available list.
                            var matchingWithDefaultStereoTypes =
                                _contextStereoTypeCache
                                    .GetStereoTypeWithAllSubStereoTypesForContext(_session, _defaultStereoType,
                                        _multiProjectContextIds)
                                    .Where(s => s.Name == artifactRootStereoType.Name).ToList();
                            _availableStereoTypesForContextType = new List<IStereoType>();
                            foreach (var stereoType in matchingWithDefaultStereoTypes)
                            {
                                _availableStereoTypesForContextType.AddRange(
                                    _contextStereoTypeCache
                                        .GetStereoTypeWithAllSubStereoTypesForContext(
                                            _session,
                                            stereoType,
                                            _multiProjectContextIds
                                        )
                                );
                            }
                        }
                        else
                        {
                            // A table stereotype outside the artifact hierarchy limits the search
                            // to the default stereotype alone, without its substereotypes.
                            _availableStereoTypesForContextType =
                                new List<IStereoType>(new[] { _defaultStereoType });
                        }
                    }
                    else
                    {
                        // With no table stereotype, the whole hierarchy under the default
                        // stereotype is searched.
                        _availableStereoTypesForContextType =
                            _contextStereoTypeCache
                                .GetStereoTypeWithAllSubStereoTypesForContext(_session, _defaultStereoType,
                                    _multiProjectContextIds)
                                .ToList();
                    }
                }
                else
                {
                    _availableStereoTypesForContextType =
                        _contextStereoTypeCache
                            .GetStereoTypeWithAllSubStereoTypesForContext(_session, _defaultStereoType,
                                _multiProjectContextIds)
                            .ToList();
                }

                foreach (var stereoType in _availableStereoTypesForContextType)
                {
                    var propertyTypes =
                        stereoType.GetPropertyTypesByName(_propertyName, _multiProjectContextIds);
                    // Types already collected from an earlier stereotype are skipped, so a
                    // property type shared through inheritance appears once.
                    _propertyTypes.AddRange(propertyTypes.Where(pt => !_propertyTypes.Contains(pt)));
                }
            }
            else
            {
                // Single-context branch: every lookup uses a one-element set holding the project
                // or organization id.
                if (_defaultStereoType.Name == "Artifact" || _defaultStereoType.Name == "ArtifactRelationship")
                {
                    if (_tableContextStereoType != null)
                    {
                        if (_tableContextStereoType.IsArtifactOrArtifactRelationshipStereoType(
                            out var artifactRootStereoType))
                        {
                            // Here the root returned by the out parameter is expanded directly.
                            // The multi-context branch instead matches the root by name.
                            _availableStereoTypesForContextType =
                                _contextStereoTypeCache
                                    .GetStereoTypeWithAllSubStereoTypesForContext(_session, artifactRootStereoType,
                                        new HashSet<long> { _contextProjectOrOrganization.Id })
                                    .ToList();
                        }
                        else
                        {
                            _availableStereoTypesForContextType =
                                new List<IStereoType>(new[] { _defaultStereoType });
                        }
                    }
                    else
                    {
                        _availableStereoTypesForContextType =
                            _contextStereoTypeCache
                                .GetStereoTypeWithAllSubStereoTypesForContext(_session, _defaultStereoType,
                                    new HashSet<long> { _contextProjectOrOrganization.Id })
                                .ToList();
                    }
                }
                else
                {
                    _availableStereoTypesForContextType = _contextStereoTypeCache
                        .GetStereoTypeWithAllSubStereoTypesForContext(_session, _defaultStereoType,
                            new HashSet<long> { _contextProjectOrOrganization.Id }).ToList();
                }

                foreach (var stereoType in _availableStereoTypesForContextType)
                {
                    // A null result means the stereotype has no property type with this name in
                    // the project or organization.
                    var pt = stereoType.GetPropertyTypeByName(_propertyName, _contextProjectOrOrganization);
                    if (pt != null && !_propertyTypes.Contains(pt))
                    {
                        _propertyTypes.Add(pt);
                    }
                }
            }

            // EnumValues is rebuilt on each Init. The sorted values of every enum property type
            // are merged under their value ids. Dictionary.Add throws if two collected enum types
            // share a value id.
            EnumValues = new Dictionary<long, string>();
            foreach (var pt in _propertyTypes)
            {
                if (pt.Type == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    foreach (var value in ((IEnumPropertyType)pt).GetSortedValues())
                    {
                        EnumValues.Add(value.Id, value.Name);
                    }
                }
            }

            // This order matters because CalculatePropertyTypeKind reads
            // IsPropertyTypeOnArtefactDefaultStereoType.
            _isPropertyTypeOnArtefactDefaultStereoType = CalculateIsPropertyTypeOnArtefactDefaultStereoType();
            _propertyTypeKind = CalculatePropertyTypeKind();
        }

        /// <summary>
        /// Starts from the current context set, or the single project or organization id. It unions
        /// in the extra ids and reruns Init only when at least one is new. For example, current {5}
        /// with additional {5} changes nothing. Current {5} with additional {5,7} sets {5,7} and
        /// reruns Init through the multi-context branch.
        /// </summary>
        internal void InitAdditionalContextIds(IEnumerable<long> additionalContextIds)
        {
            var usedContextIds = new HashSet<long>();
            if (_multiProjectContextIds != null && _multiProjectContextIds.Any())
            {
                usedContextIds = new HashSet<long>(_multiProjectContextIds);
            }
            else
            {
                usedContextIds = new HashSet<long>();
                usedContextIds.Add(_contextProjectOrOrganization.Id);
            }

            if (additionalContextIds.Any(id => !usedContextIds.Contains(id)))
            {
                foreach (var id in additionalContextIds)
                {
                    usedContextIds.Add(id);
                }

                _multiProjectContextIds = usedContextIds;

                Init();
            }
        }

        /// <summary>
        /// ToArray returns a snapshot, so callers cannot change the internal list.
        /// </summary>
        internal IEnumerable<IPropertyType> PropertyTypes => _propertyTypes.ToArray();

        internal bool IsPropertyTypeOnArtefactDefaultStereoType => _isPropertyTypeOnArtefactDefaultStereoType;

        /// <summary>
        /// Calculats the IsPropertyTypeOnArtefactDefaultStereoType property
        /// Is true if the query property is based on a property type which belongs to
        /// the default Artifact StereoType rather than a sub stereo type.
        /// </summary>
        private bool CalculateIsPropertyTypeOnArtefactDefaultStereoType()
        {
            // Exactly one property type is required; zero or several give false.
            if (_propertyTypes.Count != 1)
            {
                return false;
            }

            var parentStereoType = _propertyTypes.First().Parent;
            // A parent with a non-empty ObjectiFType counts as a default stereotype. Otherwise the
            // parent's super stereotype must be named Artifact or ArtifactRelationship.
            if (!string.IsNullOrEmpty(parentStereoType.ObjectiFType))
            {
                return true;
            }

            var parentSuperStereoType = parentStereoType.SuperStereotype;
            return parentSuperStereoType != null &&
                   (parentSuperStereoType.Name == "Artifact" || parentSuperStereoType.Name == "ArtifactRelationship");
        }

        internal override PropertyTypeKind PropertyTypeKind => _propertyTypeKind;

        private PropertyTypeKind CalculatePropertyTypeKind()
        {
            // Each collected property type is classified, and duplicate kinds are removed, so the
            // count below is the number of different kinds.
            var propertyTypesKinds = _propertyTypes.Select(PropertyTypeKindUtils.GetPropertyTypeKind).Distinct().ToList();
            //if there are multiple usages with different property type kind PropertyTypeKind.XHtml is not supported
            if (propertyTypesKinds.Count() == 1)
            {
                var propertyTypeKind = propertyTypesKinds.First();
                // XHtml survives only for a single property type on a default artifact stereotype.
                // For example, one XHtml type whose parent fails that check reports Text.
                if (!IsPropertyTypeOnArtefactDefaultStereoType &&
                    propertyTypeKind == PropertyTypeKind.XHtml)
                {
                    return PropertyTypeKind.Text;
                }

                return propertyTypeKind;
            }

            // Mixed kinds and an empty list both fall back to Text. For example, one Text and one
            // Number type give Text.
            return PropertyTypeKind.Text;
        }

        internal override LargeTextFormat LargeTextFormat
        {
            get
            {
                // Recomputed on every read. No property types, or several with different formats,
                // give the enum's default value.
                var formats = _propertyTypes.Select(pt => pt.LargeTextFormat).Distinct().ToList();
                if (formats.Count() != 1)
                {
                    return default(LargeTextFormat);
                }

                return formats.First();
            }
        }

        /// <summary>
        /// Returns null for a null id or an id not among the available stereotypes. The lookup
        /// always uses the single project or organization, even when a multi-context set is active.
        /// </summary>
        internal IPropertyType GetPropertyType(object stereoTypeId)
        {
            if (stereoTypeId == null)
            {
                return null;
            }

            // Ids are compared with object Equals, so the boxed id must equal the stereotype's Id
            // by that comparison.
            var stereoType = _availableStereoTypesForContextType.FirstOrDefault(s => s.Id.Equals(stereoTypeId));
            if (stereoType == null)
            {
                return null;
            }

            return stereoType.GetPropertyTypeByName(PropertyName, _contextProjectOrOrganization);
        }

        /// <summary>
        /// Like the overload above, but the name is resolved only in the given context id, and the
        /// first match is returned.
        /// </summary>
        internal IPropertyType GetPropertyType(object stereoTypeId, long contextId)
        {
            if (stereoTypeId == null)
            {
                return null;
            }

            var stereoType = _availableStereoTypesForContextType.FirstOrDefault(s => s.Id.Equals(stereoTypeId));
            if (stereoType == null)
            {
                return null;
            }

            return stereoType.GetPropertyTypesByName(PropertyName, new HashSet<long>() { contextId }).FirstOrDefault();
        }
    }
}
