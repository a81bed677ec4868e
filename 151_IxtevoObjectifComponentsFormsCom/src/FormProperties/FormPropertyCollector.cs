/*
 * Lists the properties and joins a form can offer, based on the form's context stereotype and the
 * element the form is used in. Both public queries first turn the stereotype into a known entity
 * or entity-wrapper type through EntityService, and return an empty list if there is no stereotype
 * or no such type. Properties go to the base class's GetAvailableProperties. Joins come from
 * reflection over that type in GetSupportedJoinPropertyInfos, which unwraps wrapper types and adds
 * wrapper-only properties. It also marks each candidate with the result of a relationship check.
 * The stereotype's string property types then fill any join names that are still free.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormProperties
{
    /// <summary>
    /// Each instance is bound to one form; its element context is resolved once here and reused by
    /// both the property and the join queries.
    /// </summary>
    public class FormPropertyCollector : FormPropertyCollectorBase
    {
        /// <summary>
        /// Element the form is used in
        /// </summary>
        private readonly IElement _elementContext;

        private readonly Form _form;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="session">The session to use</param>
        /// <param name="form">Form element that has a context stereotype</param>
        /// <exception cref="ArgumentNullException">Form parameter must not be <c>null</c>.</exception>
        public FormPropertyCollector(RiaSession session, Form form) : base(session, false)
        {
            _form = form ?? throw new ArgumentNullException(nameof(form));
            // Runs after the null check above, so GetElementContext is never called on a null
            // form.
            _elementContext = _form.GetElementContext();
        }

        /// <summary>
        /// Returns the base class's available properties for the type named by the context
        /// stereotype, or an empty list when that type cannot be resolved.
        /// </summary>
        public IEnumerable<object> GetAvailableFormProperties()
        {
            // An empty list rather than null lets callers enumerate the result without checks.
            if (_form.ContextStereoType == null)
            {
                return new List<object>();
            }

            // A stereotype whose type is not known to EntityService yields no properties.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(_form.ContextStereoType.GetObjectifType(), out var type))
            {
                return new List<object>();
            }

            return GetAvailableProperties(_elementContext, _form.ContextStereoType, type, false);
        }

        /// <summary>
        /// Joins are reflected entity properties, plus the stereotype's string property types whose
        /// names are not already taken.
        /// </summary>
        public IEnumerable<object> GetAvailableFormJoins()
        {
            if (_form.ContextStereoType == null)
            {
                return new List<object>();
            }

            var contextStereoType = _form.ContextStereoType;

            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(_form.ContextStereoType.GetObjectifType(), out var type))
            {
                return new List<object>();
            }

            // Keys are display names: the property name, or "Name (StereoTypeName)" when the
            // wrapper carries a stereotype, e.g. ArtifactParent with a parent stereotype Folder
            // gives "ArtifactParent (Folder)".
            IDictionary<string, object> joinProperties = new Dictionary<string, object>();

            foreach (var propertyInfoWrapper in GetSupportedJoinPropertyInfos(type, contextStereoType))
            {
                joinProperties.Add(
                    (propertyInfoWrapper.WrappingTypeStereoType != null)
                        ? propertyInfoWrapper.PropertyInfo.Name + " (" + propertyInfoWrapper.WrappingTypeStereoType.Name + ")"
                        : propertyInfoWrapper.PropertyInfo.Name, propertyInfoWrapper);
            }

            // Property types run after the reflected joins, so a reflected join keeps a name that
            // a string property type also uses.
            foreach (var propertyType in contextStereoType.GetPropertyTypes(_elementContext))
            {
                if (propertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY)
                {
                    if (!joinProperties.ContainsKey(propertyType.Name))
                    {
                        joinProperties.Add(propertyType.Name, propertyType);
                    }
                }
            }

            // Values mix PropertyInfoWrapper and property type objects, which is why the method
            // returns IEnumerable<object>.
            return joinProperties.Values;
        }

        /// <summary>
        /// An iterator, so the reflection below runs only when the caller enumerates it.
        /// </summary>
        private IEnumerable<PropertyInfoWrapper> GetSupportedJoinPropertyInfos(Type type, IStereoType contextStereoType)
        {
            IDictionary<string, PropertyInfoWrapper> resultDictionary = new Dictionary<string, PropertyInfoWrapper>();
            Type wrappingType = null;
            bool isRelationship = false;

            // A wrapper type is swapped for the entity type it wraps; the wrapper is kept to add
            // its own properties afterwards.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(type))
            {
                var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(type);

                // If the wrapped entity type fails validation, no joins are produced at all.
                if (!IsWrapperEntityTypeValid(domainEntityWrapperAttribute.EntityType, out var wrappingTypeIsRelationship, out var wrappedTypeIsRelationship))
                {
                    yield break;
                }

                wrappingType = type;
                type = domainEntityWrapperAttribute.EntityType;
                // The relationship flag comes from the wrapping-type result of the validity check.
                isRelationship = wrappingTypeIsRelationship;
            }
            else
            {
                isRelationship = type.IsRelationshipType();
            }

            Type artifactRelationshipClientType = null;
            Type artifactRelationshipServerType = null;
            IStereoType artifactRelationshipClientStm = null;
            IStereoType artifactRelationshipServerStm = null;

            // Detected by comparing the stereotype's type name with the full name of
            // ArtifactRelationship.
            bool isArtifactRelationship = contextStereoType.GetObjectifType() == typeof(ArtifactRelationship).FullName;
            if (isArtifactRelationship)
            {
                artifactRelationshipClientStm = contextStereoType.RshipSourceStereoType;
                // Source and target types are resolved once before the loop, so every property
                // test can reuse them.
                EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(artifactRelationshipClientStm.GetObjectifType(), out artifactRelationshipClientType);

                artifactRelationshipServerStm = contextStereoType.RshipTargetStereotype;
                EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(artifactRelationshipServerStm.GetObjectifType(), out artifactRelationshipServerType);
            }

            // Only public instance properties typed as IElement or IStereoType become join
            // candidates; blacklisted names and properties marked to be ignored by queries are
            // skipped.
            foreach (var propertyInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var propertyInfoPropertyType = propertyInfo.PropertyType;

                // Since a join is basically only for Entities/Embeddables and Stereotypes, we only add these types of properties
                if (typeof(IElement).IsAssignableFrom(propertyInfoPropertyType) || typeof(IStereoType).IsAssignableFrom(propertyInfoPropertyType))
                {
                    // Check if this property should be on the BlackList
                    if (BuiltInJoinNameBlacklist.Contains(propertyInfo.Name) || propertyInfo.IgnorePropertyByQuery())
                    {
                        continue;
                    }

                    // ArtifactParent expands into one entry per parent stereotype instead of a
                    // single entry.
                    if (propertyInfo.Name == "ArtifactParent")
                    {
                        foreach (var propertyInfoWrapper in GetArtifactParentPropertyInfos(propertyInfo, type, contextStereoType))
                        {
                            // The stereotype name is part of the key, so several parent
                            // stereotypes can sit side by side in the dictionary.
                            resultDictionary.Add(propertyInfo.Name + " (" + propertyInfoWrapper.WrappingTypeStereoType.Name + ")", propertyInfoWrapper);
                        }
                    }
                    else if (isArtifactRelationship && TypeHelper.IsArtifactRelationshipClient(artifactRelationshipClientType, propertyInfo.Name))
                    {
                        // A property matched on the source side carries the source type and
                        // stereotype, with true as the last flag; the target branch below does the
                        // same with the target type and stereotype.
                        var propertyInfoWrapper = new PropertyInfoWrapper(propertyInfo, artifactRelationshipClientType, artifactRelationshipClientStm, true);
                        resultDictionary.Add(propertyInfo.Name, propertyInfoWrapper);
                    }
                    else if (isArtifactRelationship && TypeHelper.IsArtifactRelationshipServer(artifactRelationshipServerType, propertyInfo.Name))
                    {
                        var propertyInfoWrapper = new PropertyInfoWrapper(propertyInfo, artifactRelationshipServerType, artifactRelationshipServerStm, true);
                        resultDictionary.Add(propertyInfo.Name, propertyInfoWrapper);
                    }
                    else
                    {
                        // Any other property gets its flag from the relationship checks in
                        // ProcessJoinRelationships.
                        var processedJoinRelationship = ProcessJoinRelationships(isRelationship, propertyInfo, type);
                        resultDictionary.Add(propertyInfo.Name, new PropertyInfoWrapper(propertyInfo, processedJoinRelationship));
                    }
                }
            }

            // Find missing properties from the wrapping type
            if (wrappingType != null)
            {
                // Adds properties found only on the wrapper: Instance, blacklisted names and names
                // already taken from the entity type are skipped, so the entity type's entry wins.
                foreach (var propertyInfo in wrappingType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (BuiltInJoinNameBlacklist.Contains(propertyInfo.Name) || propertyInfo.Name == "Instance" || resultDictionary.ContainsKey(propertyInfo.Name))
                    {
                        continue;
                    }

                    var propertyInfoPropertyType = propertyInfo.PropertyType;

                    // Only ILifecycle or IDomainEntityWrapper typed properties qualify here, and
                    // only the Subsets check sets their flag, not the legacy relationship check.
                    if (typeof(ILifecycle).IsAssignableFrom(propertyInfoPropertyType) || typeof(IDomainEntityWrapper).IsAssignableFrom(propertyInfoPropertyType))
                    {
                        var processedJoinRelationship = IsValidRelationshipSubsetsAttribute(isRelationship, propertyInfo);

                        var propertyInfoWrapper = new PropertyInfoWrapper(propertyInfo, processedJoinRelationship);
                        resultDictionary.Add(propertyInfo.Name, propertyInfoWrapper);
                    }
                }
            }

            // Entries are yielded only after the whole dictionary is built.
            foreach (var propertyInfoWrapper in resultDictionary.Select(resultKvp => resultKvp.Value))
            {
                yield return propertyInfoWrapper;
            }
        }

        /// <summary>
        /// Returns false for non-relationship types; legacy relationships accept owner or server
        /// properties; any other relationship falls back to the Subsets attribute check.
        /// </summary>
        private bool ProcessJoinRelationships(bool isRelationship, PropertyInfo propertyInfo, Type type)
        {
            if (!isRelationship)
            {
                return false;
            }

            // Check the legacy relationships
            if (type.IsLegacyRelationship())
            {
                return type.IsLegacyRelationshipPropertyOwner(propertyInfo) || type.IsLegacyRelationshipPropertyServer(propertyInfo);
            }

            // Check the Relationship
            return IsValidRelationshipSubsetsAttribute(isRelationship, propertyInfo);
        }

        /// <summary>
        /// True only for a relationship whose first SubsetsAttribute names ClientElement or
        /// ServerElement; e.g. Subsets "ClientElement" gives true, any other name or no attribute
        /// gives false.
        /// </summary>
        private bool IsValidRelationshipSubsetsAttribute(bool isRelationship, PropertyInfo propertyInfo)
        {
            if (!isRelationship)
            {
                return false;
            }

            var subsetsAttribute = GetFirstCustomAttribute<SubsetsAttribute>(propertyInfo);

            if (subsetsAttribute == null)
            {
                return false;
            }

            var subsetPropertyName = subsetsAttribute.PropertyName;

            if ((subsetPropertyName == "ClientElement") || (subsetPropertyName == "ServerElement"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Yields nothing when an argument is null or the context stereotype is not an Artifact.
        /// Otherwise it yields one wrapper per parent aggregation that has a parent stereotype,
        /// with false as the last flag.
        /// </summary>
        private IEnumerable<PropertyInfoWrapper> GetArtifactParentPropertyInfos(PropertyInfo propertyInfo, Type type, IStereoType contextStereoType)
        {
            if (propertyInfo != null && type != null && contextStereoType != null)
            {
                if (contextStereoType.GetObjectifType() != typeof(Artifact).FullName)
                {
                    yield break;
                }

                foreach (var parentElementStereoTypeAggregation in contextStereoType.ParentElementStereoTypeAggregations)
                {
                    if (parentElementStereoTypeAggregation.ParentElementStereoType != null)
                    {
                        yield return new PropertyInfoWrapper(propertyInfo, type, parentElementStereoTypeAggregation.ParentElementStereoType, false);
                    }
                }
            }
        }
    }
}
