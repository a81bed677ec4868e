/*
 * Holds the default target restriction of a pattern element: entity type, stereotype name,
 * hierarchical id, hierarchy and a configuration status. Each public constructor reads these
 * values from either an apply or a configure view model and hands them to the private constructor.
 * That constructor throws ArgumentException when any of the four values is null or whitespace. The
 * status is then set to ConfigurationInvalid when the hierarchical id is empty, and otherwise
 * copied from the context.
 */
using System;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services
{
    internal class DefaultTargetRestrictionTypeInfo
    {
        private const string DefaultExceptionMessage = "Value cannot be null or whitespace.";
        
        /// <summary>
        /// Runs before either public constructor body, so an incomplete restriction throws and no
        /// instance is created with empty fields.
        /// </summary>
        private DefaultTargetRestrictionTypeInfo(string entityType, string stereoTypeName, string stereoTypeHierarchicalId, string stereoTypeHierarchy)
        {
            if (String.IsNullOrWhiteSpace(entityType))
            {
                throw new ArgumentException(DefaultExceptionMessage, nameof(entityType));
            }

            if (String.IsNullOrWhiteSpace(stereoTypeName))
            {
                throw new ArgumentException(DefaultExceptionMessage, nameof(stereoTypeName));
            }

            if (String.IsNullOrWhiteSpace(stereoTypeHierarchicalId))
            {
                throw new ArgumentException(DefaultExceptionMessage, nameof(stereoTypeHierarchicalId));
            }

            if (String.IsNullOrWhiteSpace(stereoTypeHierarchy))
            {
                throw new ArgumentException(DefaultExceptionMessage, nameof(stereoTypeHierarchy));
            }

            EntityType = entityType;
            StereoTypeName = stereoTypeName;
            StereoTypeHierarchicalId = stereoTypeHierarchicalId;
            StereoTypeHierarchy = stereoTypeHierarchy;
        }

        /// <summary>
        /// For elements being applied; values come from the element's Restriction properties.
        /// </summary>
        public DefaultTargetRestrictionTypeInfo(PatternElementViewModel context) : this(context.RestrictionEntityType, context.RestrictionStereoTypeName, context.RestrictionStereoTypeHierarchicalId, context.RestrictionStereoTypeHierarchy)
        {
            if (String.IsNullOrEmpty(context.RestrictionStereoTypeHierarchicalId))
            {
                ConfigurationStatus = ConfigurationStatus.ConfigurationInvalid;
            }
            else
            {
                ConfigurationStatus = context.RestrictionStereoTypeConfigurationStatus;
            }
        }

        /// <summary>
        /// For elements under configuration; same validation and status rule as the apply variant.
        /// </summary>
        public DefaultTargetRestrictionTypeInfo(PatternElementConfigurationViewModel context) : this(context.RestrictionEntityType, context.RestrictionStereoTypeName, context.RestrictionStereotypeHierarchicalId, context.RestrictionStereoTypeHierarchy)
        {
            if (String.IsNullOrEmpty(context.RestrictionStereotypeHierarchicalId))
            {
                ConfigurationStatus = ConfigurationStatus.ConfigurationInvalid;
            }
            else
            {
                ConfigurationStatus = context.RestrictionStereoTypeConfigurationStatus;
            }
        }

        /// <summary>
        /// Private setter; assigned only in the public constructors.
        /// </summary>
        public ConfigurationStatus ConfigurationStatus { get; private set; }
        
        public string EntityType { get; private set; }
        
        /// <summary>
        /// Only ConfigurationValid counts; for any other status the filter base class ignores the
        /// restriction and uses its defaults.
        /// </summary>
        public bool HasValidConfigurationForEntity => ConfigurationStatus == ConfigurationStatus.ConfigurationValid;
        
        public string StereoTypeName { get; private set; }
        public string StereoTypeHierarchicalId { get; private set; }
        public string StereoTypeHierarchy { get; private set; }
    }
}
