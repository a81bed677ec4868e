/*
 * Matches stereotype hierarchies, which are segments joined by StereoTypeHierarchySeparator,
 * against accepted hierarchies given as one string or as a list. Each ValidateStereoTypeHierarchy
 * overload handles empty accepted input and a missing value to validate, then passes each
 * comparison to IsOrHasInHierarchy.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    public static class StereoTypeExtensions
    {
        /// <summary>
        /// This is a public static field that is not readonly, so assigning a new value changes how
        /// IsOrHasInHierarchy matches for every caller at once.
        /// </summary>
        public static string StereoTypeHierarchySeparator = "|";

        public static bool ValidateStereoTypeHierarchy(this IList<string> acceptedStereoTypeHierarchies, ViewModel selectedViewModel)
        {
            // An absent or empty accepted list imposes no restriction, so it passes before the
            // view model is even inspected.
            if ((acceptedStereoTypeHierarchies == null) || (acceptedStereoTypeHierarchies.Count == 0))
            {
                return true;
            }

            // Once a restriction exists, a view model whose hierarchy cannot be read fails.
            if (!selectedViewModel.TryGetStereoTypeHierarchy(out string selectedHierarchy))
            {
                return false;
            }

            foreach (var acceptedStereoTypeHierarchy in acceptedStereoTypeHierarchies)
            {
                if (acceptedStereoTypeHierarchy.IsOrHasInHierarchy(selectedHierarchy))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ValidateStereoTypeHierarchy(this string acceptedStereoTypeHierarchy, ViewModel selectedViewModel)
        {
            // For a single accepted hierarchy, a blank value counts as no restriction, so it
            // passes.
            if (string.IsNullOrWhiteSpace(acceptedStereoTypeHierarchy))
            {
                return true;
            }

            if (!selectedViewModel.TryGetStereoTypeHierarchy(out string selectedHierarchy))
            {
                return false;
            }

            return acceptedStereoTypeHierarchy.IsOrHasInHierarchy(selectedHierarchy);
        }

        public static bool ValidateStereoTypeHierarchy(this IList<string> acceptedStereoTypeHierarchies, string stereoTypeHierarchyToValidate)
        {
            if ((acceptedStereoTypeHierarchies == null) || (acceptedStereoTypeHierarchies.Count == 0))
            {
                return true;
            }

            // A blank value fails whenever the accepted list is non-empty.
            if (string.IsNullOrWhiteSpace(stereoTypeHierarchyToValidate))
            {
                return false;
            }

            foreach (var acceptedStereoTypeHierarchy in acceptedStereoTypeHierarchies)
            {
                if (acceptedStereoTypeHierarchy.IsOrHasInHierarchy(stereoTypeHierarchyToValidate))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The receiver is the accepted hierarchy and the argument is the value being tested. A
        /// value passes when it is equal, or when it ends with the separator plus the accepted
        /// text: for value "X|Y|Z", accepted "Y|Z" or "Z" passes and "Y" fails, and "Z" does not
        /// match "X|YZ".
        /// </summary>
        public static bool IsOrHasInHierarchy(this string acceptedStereoTypeHierarchy, string stereoTypeHierarchyToValidate)
        {
            if (stereoTypeHierarchyToValidate == acceptedStereoTypeHierarchy)
            {
                return true;
            }
            else if (stereoTypeHierarchyToValidate.EndsWith(StereoTypeHierarchySeparator + acceptedStereoTypeHierarchy))
            {
                return true;
            }
            return false;
        }
    }
}
