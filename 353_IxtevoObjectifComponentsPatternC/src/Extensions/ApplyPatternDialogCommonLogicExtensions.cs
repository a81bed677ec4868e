/*
 * Fills pattern element view data from a pattern's element configurations. It sets position,
 * description and label, plus a stereotype restriction and a default target element for the
 * storage location, and gives each of the last two a ConfigurationStatus. ConfigurePatternElements
 * is the public entry point and passes every view data item through SetConfigurationData.
 * SetConfigurationData sets the restriction before the default target, because the default-target
 * check switches on the restriction status and compares against the restriction's hierarchical id.
 * Failed checks are logged as warnings and stored as ConfigurationInvalid instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using log4net;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
    public static class ApplyPatternDialogCommonLogicExtensions
    {
        /// <summary>
        /// Receives the warnings written when a restriction or default target fails validation.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ApplyPatternDialogCommonLogicExtensions));

        /// <summary>
        /// Renumbers positions from 1. Configured elements come first, in configuration order, and
        /// the remaining view data follows by name. Example: configurations Y at 2 and X at 5, plus
        /// unconfigured A and Z, give Y=1, X=2, A=3, Z=4.
        /// </summary>
        public static void ConfigurePatternElements(this Pattern parentPattern, RiaSession session, ViewDataCollection<PatternElementViewData> patternElementViewDatas)
        {
            // Counts only view data items that are actually updated, so gaps in the configured
            // Position values disappear.
            long position = 1;
            var patternElementsToRemove = new List<PatternElementViewData>();

            // Configurations without an element are dropped, and the element name breaks ties
            // between equal Position values.
            foreach (var pec in parentPattern.PatternElementConfigurations.Where(pec => pec.PatternElement != null).OrderBy(pec => pec.Position).ThenBy(pec => pec.PatternElement.Name))
            {
                // Compares the view data's string id with the element id formatted in invariant
                // culture, so matching does not depend on the current culture.
                var patternElement = patternElementViewDatas.Items.FirstOrDefault(i => i.EntityId.Id == pec.PatternElement.Id.ToString(CultureInfo.InvariantCulture));
                // A configuration whose element has no view data is skipped without using up a
                // position.
                if (patternElement == null)
                {
                    continue;
                }

                SetConfigurationData(patternElement, session, parentPattern, pec, position);

                // If two configurations name the same element, the later one overwrites the
                // earlier and both use up a position.
                patternElementsToRemove.Add(patternElement);

                ++position;
            }

            // Every view data item not matched above is placed after the configured ones, in name
            // order, with a null configuration.
            foreach (var unconfiguredPatternElement in patternElementViewDatas.Items.Except(patternElementsToRemove).OrderBy(pe => pe.Name))
            {
                SetConfigurationData(unconfiguredPatternElement, session, parentPattern, null, position);

                ++position;
            }
        }

        /// <summary>
        /// With a configuration, copies its id, description, restriction, default target and label.
        /// Without one, only the configuration id (null) and the position are written before the
        /// label is derived from the name.
        /// </summary>
        private static void SetConfigurationData(this PatternElementViewData viewData, RiaSession session,
            Pattern parentPattern, PatternElementConfiguration configuration, long position)
        {
            var hasConfigurationData = configuration != null;
            viewData.PatternElementConfigurationId = hasConfigurationData ? EntityService.GetEntityId(session, configuration) : null;
            viewData.Position = position;
            if (hasConfigurationData)
            {
                viewData.Description = configuration.Description;
                viewData.HasDescription = !string.IsNullOrWhiteSpace(configuration.Description);

                // Must run before the default-target setter, which reads the restriction status
                // and hierarchical id written here.
                viewData.SetRestrictionConfigurationData(session, parentPattern, configuration);
                viewData.SetDefaultTargetEntityConfigurationData(session, parentPattern, configuration);

                // A non-blank configured label wins and ends the method, so the name-based label
                // below is not applied.
                if (!string.IsNullOrWhiteSpace(configuration.Label))
                {
                    viewData.HasLabel = true;
                    viewData.Label = configuration.Label;
                    return;
                }
            }

            // Placeholder elements end up with no label, and every other element gets one derived
            // from its name.
            var hasPlaceholderProperty = false;
            if (viewData.IsPlaceholderElement && !hasPlaceholderProperty)
            {
                viewData.HasLabel = false;
            }
            else
            {
                viewData.HasLabel = true;
                // Strips braces from the name, e.g. "{Component}" becomes "Component".
                viewData.Label = viewData.Name.Replace("{", string.Empty).Replace("}", string.Empty);
            }
        }

        private static void SetRestrictionConfigurationData(this PatternElementViewData viewData,
            RiaSession session, Pattern parentPattern, PatternElementConfiguration configuration)
        {
            // A missing configuration or restriction marks the restriction NotConfigured and
            // leaves the other restriction fields unchanged.
            var restrictionStereoType = configuration?.StereotypeRestrictionForTargetElement;
            if (restrictionStereoType == null)
            {
                viewData.RestrictionStereoTypeConfigurationStatus = ConfigurationStatus.NotConfigured;
                return;
            }

            viewData.RestrictionEntityType = restrictionStereoType.GetObjectifType();
            viewData.RestrictionStereoTypeId = EntityService.GetEntityId(session, restrictionStereoType);
            // The hierarchical id is used later for prefix checks against the default target's
            // stereotype.
            viewData.RestrictionStereoTypeHierarchicalId = restrictionStereoType.HierarchicalSuperStereotypeId;
            viewData.RestrictionStereoTypeHierarchy = restrictionStereoType.GetStereoTypeHierarchy(session);
            viewData.RestrictionStereoTypeName = restrictionStereoType.Name;
            viewData.RestrictionStereoTypeConfigurationStatus = viewData.GetStereoTypeOfStorageLocationConfigurationStatus(parentPattern, restrictionStereoType);
        }

        /// <summary>
        /// Only artifact view data is checked against its allowed parent stereotypes, and every
        /// other entity type counts as valid.
        /// </summary>
        private static ConfigurationStatus GetStereoTypeOfStorageLocationConfigurationStatus(this PatternElementViewData viewData,
            Pattern parentPattern, IStereoType restrictionStereoType)
        {
            if (viewData.EntityId.EntityTypeId == typeof(Artifact).FullName)
            {
                return viewData.ValidateStereoTypeOfStorageLocationForArtifact(parentPattern, restrictionStereoType);
            }
            else
            {
                return ConfigurationStatus.ConfigurationValid;
            }
        }

        private static void SetDefaultTargetEntityConfigurationData(this PatternElementViewData viewData,
            RiaSession session, Pattern parentPattern, PatternElementConfiguration configuration)
        {
            // A missing default target marks it NotConfigured and leaves the other default-target
            // fields unchanged.
            var defaultTargetElement = configuration?.DefaultTargetElement;
            if (defaultTargetElement == null)
            {
                viewData.DefaultTargetEntityConfigurationStatus = ConfigurationStatus.NotConfigured;
                return;
            }

            viewData.DefaultTargetEntityId = EntityService.GetEntityId(session, defaultTargetElement);
            viewData.DefaultTargetEntityName = defaultTargetElement.Name;
            // Set before the status call below, because the restricted check compares this id
            // against the restriction's.
            viewData.DefaultTargetEntityStereoTypeHierarchicalId = defaultTargetElement.StereoType.HierarchicalSuperStereotypeId;
            viewData.DefaultTargetEntityStereoTypeHierarchy = defaultTargetElement.StereoType.GetStereoTypeHierarchy(session);
            viewData.DefaultTargetEntityConfigurationStatus = viewData.GetStorageLocationConfigurationStatus(parentPattern, defaultTargetElement, configuration);
        }

        /// <summary>
        /// Chooses the check from the restriction status. NotConfigured and ConfigurationInvalid
        /// both validate without the restriction, the invalid case logging that the restriction is
        /// ignored. ConfigurationValid also requires a restriction match. Any other value throws.
        /// </summary>
        private static ConfigurationStatus GetStorageLocationConfigurationStatus(this PatternElementViewData viewData,
            Pattern parentPattern, IElement defaultTargetElement, PatternElementConfiguration configuration)
        {
            ConfigurationStatus result;
            switch (viewData.RestrictionStereoTypeConfigurationStatus)
            {
                case ConfigurationStatus.NotConfigured:
                    result = viewData.ValidateStorageLocationWithoutRestriction(parentPattern, defaultTargetElement, configuration);
                    break;
                case ConfigurationStatus.ConfigurationInvalid:
                    _logger.Warn(viewData.GetDefaultTargetElementNotValidatedLogMessage(parentPattern, defaultTargetElement));
                    result = viewData.ValidateStorageLocationWithoutRestriction(parentPattern, defaultTargetElement, configuration);
                    break;
                case ConfigurationStatus.ConfigurationValid:
                    result = parentPattern.ValidateStorageLocationWithRestriction(viewData, defaultTargetElement, configuration);
                    break;
                default:
                    throw new Exception("Unknown configuration status.");
            }

            return result;
        }

        /// <summary>
        /// Passes only when the default target is a valid artifact parent and its stereotype falls
        /// under the restriction.
        /// </summary>
        private static ConfigurationStatus ValidateStorageLocationWithRestriction(this Pattern parentPattern,
            PatternElementViewData viewData, IElement defaultTargetElement, PatternElementConfiguration configuration)
        {
            var result = viewData.ValidateStorageLocationWithoutRestriction(parentPattern, defaultTargetElement, configuration);
            if (result == ConfigurationStatus.ConfigurationInvalid)
            {
                return ConfigurationStatus.ConfigurationInvalid;
            }

            // Prefix test on hierarchical ids: a target id of "1.4.7" matches a restriction of
            // "1.4" but not one of "1.5".
            if (!viewData.DefaultTargetEntityStereoTypeHierarchicalId.StartsWith(viewData.RestrictionStereoTypeHierarchicalId))
            {
                _logger.Warn(viewData.GetDefaultTargetElementDoesNotMatchRestrictionValidLogMessage(parentPattern, defaultTargetElement));
                return ConfigurationStatus.ConfigurationInvalid;
            }

            return ConfigurationStatus.ConfigurationValid;
        }

        /// <summary>
        /// Accepts the restriction stereotype only if it lies under one of the parent root
        /// stereotypes allowed for the artifact's available types.
        /// </summary>
        private static ConfigurationStatus ValidateStereoTypeOfStorageLocationForArtifact(this PatternElementViewData viewData,
            Pattern parentPattern, IStereoType restrictionStereoType)
        {
            if (IsArtifactParentRestrictionValid(viewData, restrictionStereoType.HierarchicalSuperStereotypeId))
            {
                return ConfigurationStatus.ConfigurationValid;
            }

            _logger.Warn(viewData.GetInvalidRestrictionStereoTypeLogMessage(parentPattern, restrictionStereoType));
            return ConfigurationStatus.ConfigurationInvalid;
        }

        private static ConfigurationStatus ValidateStorageLocationWithoutRestriction(this PatternElementViewData viewData,
            Pattern parentPattern, IElement defaultTargetElement, PatternElementConfiguration configuration)
        {
            // Non-artifact view data, including view data with no entity id, needs no parent
            // check.
            if (viewData?.EntityId?.EntityTypeId != typeof(Artifact).FullName)
            {
                return ConfigurationStatus.ConfigurationValid;
            }

            if (IsArtifactParentRestrictionValid(viewData, defaultTargetElement.StereoType.HierarchicalSuperStereotypeId))
            {
                return ConfigurationStatus.ConfigurationValid;
            }

            _logger.Warn(viewData.GetDefaultTargetElementParentNotValidLogMessage(parentPattern, defaultTargetElement));
            return ConfigurationStatus.ConfigurationInvalid;
        }

        /// <summary>
        /// Returns true on the first parent root stereotype whose hierarchical id is a prefix of
        /// the given id, e.g. "1.4.7" against "1.4". With no available types or no roots it returns
        /// false.
        /// </summary>
        private static bool IsArtifactParentRestrictionValid(PatternElementViewData viewData, string hierarchicalSuperStereotypeIdToCheck)
        {
            foreach (var availablePatternType in viewData.ArtifactAvailableTypes.Items)
            {
                foreach (var patternTypeParentRestriction in availablePatternType.ArtifactParentRootStereoTypes.Items)
                {
                    if (hierarchicalSuperStereotypeIdToCheck.StartsWith(patternTypeParentRestriction.HierarchicalStereoTypeId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Each log message builder writes one or two lines about the problem, then
        /// AddPatternContextInfo appends the pattern, the element and a closing line.
        /// </summary>
        private static string GetInvalidRestrictionStereoTypeLogMessage(this PatternElementViewData viewData,
            Pattern parentPattern, IStereoType restrictionStereoType)
        {
            var builder = new StringBuilder();
            builder.AppendLine($"The configured stereotype of storage location ('{restrictionStereoType.Name}') is not valid.");

            viewData.AddPatternContextInfo(parentPattern, builder);
            return builder.ToString();
        }

        private static string GetDefaultTargetElementNotValidatedLogMessage(this PatternElementViewData viewData,
            Pattern parentPattern, IElement defaultTargetElement)
        {
            var builder = new StringBuilder();
            builder.AppendLine($"The storage location '{defaultTargetElement.Name}' will be validated without configured stereotype of storage location.");
            builder.AppendLine("Reason: Configured stereotype of storage location is not valid for pattern element.");

            viewData.AddPatternContextInfo(parentPattern, builder);
            return builder.ToString();
        }

        private static string GetDefaultTargetElementDoesNotMatchRestrictionValidLogMessage(this PatternElementViewData viewData,
            Pattern parentPattern, IElement defaultTargetElement)
        {
            var builder = new StringBuilder();
            builder.AppendLine($"The storage location '{defaultTargetElement.Name}' is not valid.");
            builder.AppendLine("Reason: Stereotype of storage location does not match configured stereotype of storage location.");

            viewData.AddPatternContextInfo(parentPattern, builder);
            return builder.ToString();
        }

        private static string GetDefaultTargetElementParentNotValidLogMessage(this PatternElementViewData viewData,
            Pattern parentPattern, IElement defaultTargetElement)
        {
            string targetElementFullTypeName = defaultTargetElement.GetElementFullTypeName();

            var builder = new StringBuilder();
            builder.AppendLine($"The storage location '{defaultTargetElement.Name}' is not valid.");
            // Names the target's full type and its stereotype, since both decide whether it can be
            // the parent.
            builder.AppendLine($"Reason: element of '{targetElementFullTypeName}' type with '{defaultTargetElement.StereoType.Name}' stereotype is not valid parent for pattern element.");

            viewData.AddPatternContextInfo(parentPattern, builder);
            return builder.ToString();
        }

        /// <summary>
        /// Appends three lines naming the pattern and the pattern element, followed by a request to
        /// contact the administrator.
        /// </summary>
        private static void AddPatternContextInfo(this PatternElementViewData viewData, Pattern parentPattern, StringBuilder logMessageBuilder)
        {
            logMessageBuilder.AppendLine($"Pattern: '{parentPattern.Name}'.");
            logMessageBuilder.AppendLine($"Pattern element: '{viewData.Name}'.");
            logMessageBuilder.AppendLine("Please contact administrator to resolve this issue.");
        }
    }
}
