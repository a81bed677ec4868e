using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums;
namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
    /// <summary>
    /// Extension checks run while a pattern is applied, so that each chosen parent suits the
    /// pattern element it receives.
    /// </summary>
    internal static class RecentlySettingParentValidator
    {
        /// <summary>
        /// Checks if the element is a valid parent for one of the available parent types
        /// and meets the stereotype restriction of the pattern element at SetOrCheck status.
        /// </summary>
        /// <param name="parent">The parent for the pattern element</param>
        /// <param name="patternElementView">The pattern element view</param>
        /// <param name="availableParentTypes">The available parent types for the pattern element view</param>
        public static bool CanBeParent(this IElement parent, PatternElementViewData patternElementView, IList<string> availableParentTypes)
        {
            if (parent == null)
            {
                return false;
            }

            // An empty list of parent types means the element cannot be placed anywhere, so no
            // parent qualifies.
            if (availableParentTypes == null || availableParentTypes.Count == 0)
            {
                return false;
            }

			// Type suitability is checked before the stereotype restriction, so the restriction is
			// only consulted for a parent of an allowed type.
			if (!parent.IsValidParentForPatternElement(availableParentTypes))
            {
                return false;
            }

            return parent.MeetsRestrictionConstrainsts(patternElementView);
        }

        /// <summary>
        /// Checks if the element is a valid parent for the artifact
        /// and meets the stereotype restriction of the pattern element at SetOrCheck status.
        /// </summary>
        /// <param name="parent">The parent for the pattern element</param>
        /// <param name="artifact">The artifact for the pattern element</param>
        /// <param name="patternElementView">The pattern element view</param>
        /// <param name="availableArtifactParents">The available artifact parents for the pattern element view</param>
        public static bool CanBeArtifactParent(this IElement parent, Artifact artifact, PatternElementViewData patternElementView, IList<ArtifactPatternTypeData> availableArtifactParents)
        {
            if (parent == null)
            {
                return false;
            }

            if (artifact == null)
            {
                return false;
            }

            // The list of available artifact parents is passed on unchecked, so its null or empty
            // handling is decided by IsValidParentForArtifact.
            if (!parent.IsValidParentForArtifact(artifact, availableArtifactParents))
            {
                return false;
            }

            return parent.MeetsRestrictionConstrainsts(patternElementView);
        }

        /// <summary>
        /// A restriction applies only at ConfigurationValid status with a non-blank hierarchical id; in
        /// every other case any parent passes.
        /// </summary>
        private static bool MeetsRestrictionConstrainsts(this IElement parent, PatternElementViewData patternElementView)
        {
            if (patternElementView.RestrictionStereoTypeConfigurationStatus != ConfigurationStatus.ConfigurationValid)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(patternElementView.RestrictionStereoTypeHierarchicalId))
            {
                return true;
            }

            // The match is an ordinal-agnostic prefix test, so a restriction id of "1.2" also
            // accepts a parent whose super stereotype id is "1.2.5", and likewise "1.20". This
            // line assumes the parent has a stereotype.
            return parent.StereoType.HierarchicalSuperStereotypeId.StartsWith(patternElementView.RestrictionStereoTypeHierarchicalId);
        }
    }
}
