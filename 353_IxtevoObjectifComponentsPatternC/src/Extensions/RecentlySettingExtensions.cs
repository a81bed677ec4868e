namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Extensions for <see cref="RecentlySetting"/>
    /// </summary>
    internal static class RecentlySettingExtensions
    {
        /// <summary>
        /// Gets the extension settings.
        /// </summary>
        /// <param name="recentlySettings">The recently settings.</param>
        /// <param name="isExtensionFilterAllowed">If set to <c>true</c> [is extension filter allowed].</param>
        /// <returns>The Extension settings.</returns>
        internal static IList<RecentlySetting> GetExtensionSettings(this IList<RecentlySetting> recentlySettings, bool isExtensionFilterAllowed)
        {
            // When the filter is not allowed, a new empty list is returned instead of null, so
            // callers can enumerate the result without a check.
            if (!isExtensionFilterAllowed)
            {
                var recentlySettingsList = new List<RecentlySetting>();
                return recentlySettingsList;
            }

            return GetUsegeSettings(recentlySettings, true);
        }

        /// <summary>
        /// Gets the refinement settings.
        /// </summary>
        /// <param name="recentlySettings">The recently settings.</param>
        /// <param name="isRefinementFilterAllowed">If set to <c>true</c> [is refinement filter allowed].</param>
        /// <returns>The usage settings.</returns>
        internal static IList<RecentlySetting> GetRefinementSettings(this IList<RecentlySetting> recentlySettings, bool isRefinementFilterAllowed)
        {
            // This returns an empty list for the same reason as the extension filter.
            if (!isRefinementFilterAllowed)
            {
                var recentlySettingsList = new List<RecentlySetting>();
                return recentlySettingsList;
            }

            return GetUsegeSettings(recentlySettings, false);
        }

        /// <summary>
        /// Gets the usage settings.
        /// </summary>
        /// <param name="recentlySettings">The recently settings.</param>
        /// <param name="findExtensionSettings">If set to <c>true</c> [find Extension Settings].</param>
        /// <returns>The usage settings.</returns>
        internal static IList<RecentlySetting> GetUsegeSettings(this IList<RecentlySetting> recentlySettings, bool findExtensionSettings)
        {
            // The settings are ordered newest first by SettingTime, and at most five are kept. An
            // empty input gives an empty list.
            return recentlySettings.Where(rs => findExtensionSettings ? rs.IsExtensionSetting() : rs.IsRefinementSetting()).OrderByDescending(s => s.SettingTime).Take(5).ToList();
        }

        /// <summary>
        /// Determines whether the setting is an extension setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns>
        /// <c>true</c> if setting is an extension setting; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsExtensionSetting(this RecentlySetting setting)
        {
            // Every kind except Finalization counts as an extension. Kinds that are neither
            // Finalization nor Extension pass both this test and the refinement test.
            return setting.PatternExecutionKind != PatternKind.Finalization;
        }

        /// <summary>
        /// Determines whether the specified source setting is an refinement setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns>
        /// <c>true</c> if the setting is setting; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsRefinementSetting(this RecentlySetting setting)
        {
            // Every kind except Extension counts as a refinement, so such a setting can appear in
            // both lists.
            return setting.PatternExecutionKind != PatternKind.Extension;
        }

        /// <summary>
        /// Determines whether this is a placeholder setting using the specified pattern element.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="patternElement">The pattern element.</param>
        /// <returns>
        /// <c>true</c> if this is a placeholder setting; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsPlaceholderSetting(this RecentlySetting setting, IElement patternElement)
        {
            // A missing element on either side never matches. This also guards the GetType calls
            // below.
            if (setting.RecentlySettingElement == null || patternElement == null)
            {
                return false;
            }

            Type settingElementType = setting.RecentlySettingElement.GetType();
            Type patternElementType = patternElement.GetType();
            // An exact runtime type match is required. A derived type does not count as the same
            // type.
            if (settingElementType != patternElementType)
            {
                return false;
            }

            // Domain elements must also agree on SubtypeName. A setting that is a domain element
            // is rejected when the pattern element is not one.
            var domainElement = setting.RecentlySettingElement as IDomainElement;
            if (domainElement != null)
            {
                var patternDomainElement = patternElement as IDomainElement;
                if (patternDomainElement == null)
                {
                    return false;
                }

                if (domainElement.SubtypeName != patternDomainElement.SubtypeName)
                {
                    return false;
                }
            }

            // Hierarchical stereotype ids are compared by prefix, so a setting whose stereotype
            // lies below the pattern element's stereotype also matches. For example, an id
            // starting with "A.B" matches pattern id "A".
            return setting.RecentlySettingElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(patternElement.StereoType.HierarchicalSuperStereotypeId);
        }

        /// <summary>
        /// Determines whether [is boundary setting] [the specified session].
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="session">The session.</param>
        /// <param name="patternBoundaryElement">The pattern boundary element.</param>
        /// <param name="parentTypes">The parent types</param>
        /// <param name="availableArtifactParents">The available artifact parents.</param>
        /// <returns>
        /// <c>true</c> if [is boundary setting] [the specified session]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsBoundarySetting(this RecentlySetting setting, RiaSession session, IElement patternBoundaryElement, IList<string> parentTypes, IList<ArtifactPatternTypeData> availableArtifactParents)
        {
            // Artifacts need a parent-type and stereotype check. All other elements are matched by
            // their full type name alone.
            var artifactBoundaryElement = patternBoundaryElement as Artifact;

            // Element isn't an artifact, we're trying for a full type name match basically.
            if (artifactBoundaryElement == null)
            {
                // This assumes the setting has an element. A null RecentlySettingElement is not
                // handled on this path.
                var settingsElementType = setting.RecentlySettingElement.GetElementFullTypeName();
                return parentTypes.Contains(settingsElementType);
            }

            // Element is an artifact, which is not compatible with the normal full type name match.
            // We need to go through each parent allowed for that particular artifact child, compare
            // it's "FullTypeNameForRecentlySettings" to the setting and it's parent, and see if it fits.
            return IsValidParentForArtifact(setting.RecentlySettingElement, artifactBoundaryElement, availableArtifactParents);
        }

        /// <summary>
        /// Determines whether [is boundary setting] [the specified session].
        /// </summary>
        /// <param name="sourceSetting">The source setting.</param>
        /// <param name="patternElementViewData">The pattern element view data.</param>
        /// <returns>
        /// <c>true</c> if [is boundary setting] [the specified session]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool DoesBoundarySettingMatchingStereoTypeRestriction(this RecentlySetting sourceSetting, PatternElementViewData patternElementViewData)
        {
            // The stereotype restriction applies only at ConfigurationValid status. At any other
            // status every setting passes.
            if (patternElementViewData.RestrictionStereoTypeConfigurationStatus != ConfigurationStatus.ConfigurationValid)
            {
                return true;
            }

            // A ConfigurationValid status with no restriction id set places no limit on the setting.
            if (string.IsNullOrWhiteSpace(patternElementViewData.RestrictionStereoTypeHierarchicalId))
            {
                return true;
            }

            // Prefix match, so stereotypes under the restriction stereotype in the hierarchy are
            // also accepted.
            return sourceSetting.RecentlySettingElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(patternElementViewData.RestrictionStereoTypeHierarchicalId);
        }

        /// <summary>
        /// Determines whether a parent is valid for the passed artifact.
        /// </summary>
        /// <param name="possibleParent">The possible_ parent.</param>
        /// <param name="artifactElement">The artifact element.</param>
        /// <param name="availableArtifactParents">The available artifact parents.</param>
        /// <returns>
        /// <c>True</c> If the current parent is valid; otherwise, <c>False</c>
        /// </returns>
        internal static bool IsValidParentForArtifact(this IElement possibleParent, Artifact artifactElement, IList<ArtifactPatternTypeData> availableArtifactParents)
        {
            // A missing parent or artifact is never a valid pairing.
            if (possibleParent == null || artifactElement == null)
            {
                return false;
            }

            var settingsElementType = possibleParent.GetElementFullTypeName();
            var settingElementStereoType = possibleParent.StereoType;
            // Only the first entry for this parent type is considered, so later entries with the
            // same ParentType are ignored.
            var parentType = availableArtifactParents.FirstOrDefault(i => i.ParentType == settingsElementType);
            // The parent's stereotype must lie under one of the root stereotypes allowed for that
            // parent type. An unknown parent type is rejected.
            return parentType != null && parentType.ArtifactParentRootStereoTypes.Items.Any(i => settingElementStereoType.HierarchicalSuperStereotypeId.StartsWith(i.HierarchicalStereoTypeId));
        }
    }
}
