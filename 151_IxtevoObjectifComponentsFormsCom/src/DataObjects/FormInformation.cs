/*
 * Describes form-building metadata. MatchingRelationship records one relationship a form can show:
 * its name, direction, read-only flag, localization key and optional relationship type and stereo
 * type, together with the types allowed at its other end. PropertyInfoWrapper wraps a reflected
 * property and works out once, in its constructor, whether it subsets another property and whether
 * it holds an element. MatchingRelationshipTarget pairs a target type with an optional stereo
 * type. Every public MatchingRelationship constructor runs the private one first, so the target
 * list exists before targets are added.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects
{
    /// <summary>
    /// Value type holding a reference-type list, so copies of one instance share the same
    /// RelationshipTargetTypes list, and a default(MatchingRelationship) has that list null because
    /// no constructor ran.
    /// </summary>
    public struct MatchingRelationship
    {
        public MatchingRelationship(
            string name,
            bool isReadOnly,
            bool isSource,
            string localizationKey,
            Type targetType,
            IStereoType targetStereoType = null,
            Type relationshipType = null,
            IStereoType relationshipStereoType = null)
            : this(name, isReadOnly, isSource, localizationKey, relationshipType, relationshipStereoType)
        {
            // Set after the chained constructor has reset it to false, so a relationship counts as
            // an artifact relationship only when its single target carries a stereo type.
            IsArtifactRelationship = targetStereoType != null;
            RelationshipTargetTypes.Add(new MatchingRelationshipTarget(targetType, targetStereoType));
        }

        public MatchingRelationship(
            string name,
            bool isReadOnly,
            bool isSource,
            string localizationKey,
            IList<Type> targetTypes,
            Type relationshipType = null,
            IStereoType relationshipStereoType = null) : this(name, isReadOnly, isSource, localizationKey, relationshipType, relationshipStereoType)
        {
            // Targets built here never carry a stereo type, so IsArtifactRelationship stays false
            // for the multi-target form; an empty list gives a relationship with no targets.
            foreach (var targetType in targetTypes)
            {
                RelationshipTargetTypes.Add(new MatchingRelationshipTarget(targetType));
            }
        }

        private MatchingRelationship(
            string name,
            bool isReadOnly,
            bool isSource,
            string localizationKey,
            Type relationshipType = null,
            IStereoType relationshipStereoType = null)
        {
            this.Name = name;
            this.IsReadOnly = isReadOnly;
            this.IsSource = isSource;
            this.LocalizationKey = localizationKey;
            this.RelationshipType = relationshipType;
            this.RelationshipStereoType = relationshipStereoType;
            // Ordered only when a relationship stereo type was supplied and reports Ordered; with
            // no stereo type the result is false rather than a null dereference.
            this.IsOrderedRelationship = this.RelationshipStereoType != null && relationshipStereoType.Ordered;
            this.IsArtifactRelationship = false;
            // Starts false; it is the only settable member, so callers must set it on the stored
            // copy, as setting it on a copy changes nothing else.
            this.CanBeSourceOrTarget = false;
            // Created here so both public constructors can Add to it straight after chaining.
            this.RelationshipTargetTypes = new List<MatchingRelationshipTarget>();
        }

        public string Name { get; }

        public bool IsReadOnly { get; }

        public bool IsSource { get; }

        /// <summary>
        /// Always the opposite of IsSource; a relationship cannot be marked as both ends.
        /// </summary>
        public bool IsTarget => !this.IsSource;

        public string LocalizationKey { get; }

        public Type RelationshipType { get; }

        public IStereoType RelationshipStereoType { get; }

        public IList<MatchingRelationshipTarget> RelationshipTargetTypes { get;  }

        public bool IsArtifactRelationship { get; }

        public bool IsOrderedRelationship { get; }

        public bool CanBeSourceOrTarget
        {
            get;
            set;
        }
    }

    internal class PropertyInfoWrapper
    {
        public PropertyInfoWrapper(PropertyInfo propertyInfo, bool processJoinCollections = false)
            : this(propertyInfo, null, processJoinCollections) { }

        public PropertyInfoWrapper(PropertyInfo propertyInfo, Type wrappingType, bool processJoinCollections = false)
            : this(propertyInfo, wrappingType, null, processJoinCollections) { }

        public PropertyInfoWrapper(PropertyInfo propertyInfo, Type wrappingType, IStereoType wrappingTypeStereoType, bool processJoinCollections = false)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException(nameof(propertyInfo), @"Value must be provided");
            }

            this.PropertyInfo = propertyInfo;
            this.WrappingType = wrappingType;
            this.WrappingTypeStereoType = wrappingTypeStereoType;
            this.ProcessJoinCollections = processJoinCollections;

            // A SubsetsAttribute on the property decides the matter on its own; only without it is
            // the DomainElementPropertyAttribute consulted.
            if (SubsetsAttribute.GetFromType(propertyInfo) != null)
            {
                this.IsSubsets = true;
            }
            else
            {
                DomainElementPropertyAttribute domainPropAttr = DomainElementPropertyAttribute.GetFromType(propertyInfo);
                // True only when that attribute exists and names a ReferenceType; a missing
                // attribute gives false through the null-conditional.
                this.IsSubsets = domainPropAttr?.ReferenceType != null;
            }

            // States are excluded even though they are elements, so a property typed as an IState
            // yields false here.
            this.IsElement = typeof(IElement).IsAssignableFrom(propertyInfo.PropertyType)
                            && !typeof(IState).IsAssignableFrom(propertyInfo.PropertyType);
        }

        public PropertyInfo PropertyInfo { get; }

        public Type WrappingType { get; }

        public IStereoType WrappingTypeStereoType { get; }

        public bool IsSubsets { get; }

        public bool IsElement { get; }

        public bool ProcessJoinCollections { get; }
    }

    public class MatchingRelationshipTarget
    {
        public MatchingRelationshipTarget(Type targetType)
        : this(targetType, null)
        {
        }

        public MatchingRelationshipTarget(Type targetType, IStereoType targetStereoType)
        {
            this.TargetType = targetType;
            this.TargetStereoType = targetStereoType;
        }

        public Type TargetType { get; }

        public IStereoType TargetStereoType { get; }
    }
}
