/*
 * Checks a stereotype hierarchy string, given directly or read from a view model, against the
 * hierarchies a browser accepts. HasViewModelValidStereoTypeHierarchy reads the value and hands it
 * to IsValidStereoTypeHierarchy. That method fetches the accepted list and looks for an exact
 * match or a match on a trailing '|'-separated suffix.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    public static class IBrowserWithStereoTypeValidationExtensions
    {
        public static bool HasViewModelValidStereoTypeHierarchy(this IBrowserWithStereoTypeValidation browser, ViewModel viewModel)
        {
            if (browser == null)
            {
                return false;

            }

            // A null view model gives a null string here, so the blank check below rejects it just
            // like a missing or whitespace value.
            string stereoTypeHierarchy = viewModel?.SafeGetStereoTypeHierarchyPropertyValue();
            if (string.IsNullOrWhiteSpace(stereoTypeHierarchy))
            {
                return false;
            }
            return browser.IsValidStereoTypeHierarchy(stereoTypeHierarchy);
        }
        public static bool IsValidStereoTypeHierarchy(this IBrowserWithStereoTypeValidation browser, string stereoTypeHierarchy)
        {
            if (browser == null)
            {
                return false;
            }

            if (stereoTypeHierarchy == null)
            {
                return false;
            }

            var acceptedStereoTypeHierarchies = browser.GetAcceptedStereoTypeHierarchies();
            // When there is no accepted list, or it is empty, the browser imposes no restriction
            // and any non-null hierarchy passes.
            if ((acceptedStereoTypeHierarchies == null) || (acceptedStereoTypeHierarchies.Count == 0))
            {
                return true;
            }
            foreach (var acceptedStereoTypeHierarchy in acceptedStereoTypeHierarchies)
            {
                if (stereoTypeHierarchy == acceptedStereoTypeHierarchy)
                {
                    return true;
                }
                else if (stereoTypeHierarchy.EndsWith("|" + acceptedStereoTypeHierarchy))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
