/*
 * Gives callers compile-time constants for the property names of
 * ResourceAssignmentResourceRequestTreeViewModel, so they need no string literals. Most of the
 * constants are built with nameof, so renaming the property breaks the build here instead of
 * silently changing a notification name. As const values, they are compiled into the code that
 * uses them.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {

    /// <summary>
    /// Names of the ResourceAssignmentResourceRequestTreeViewModel properties its change
    /// notifications and validation errors name.
    /// </summary>
    public static class ResourceAssignmentResourceRequestTreeViewModelPropertyNames {
        public const string ActivityResources = nameof(ResourceAssignmentResourceRequestTreeViewModel.ActivityResources);
        public const string AdditionalChildRows = nameof(ResourceAssignmentResourceRequestTreeViewModel.AdditionalChildRows);
        public const string AdditionalValues = nameof(ResourceAssignmentResourceRequestTreeViewModel.AdditionalValues);
        public const string IsExpanded = nameof(ResourceAssignmentResourceRequestTreeViewModel.IsExpanded);
        public const string Name = nameof(ResourceAssignmentResourceRequestTreeViewModel.Name);
        public const string ResourcePoolId = nameof(ResourceAssignmentResourceRequestTreeViewModel.ResourcePoolId);
        /// <summary>
        /// A plain literal that nameof does not tie to any member, so a rename elsewhere leaves it
        /// as it is.
        /// </summary>
        public const string ResourcePoolName = "ResourcePoolName";
        public const string SubElementsSortCriteria = nameof(ResourceAssignmentResourceRequestTreeViewModel.SubElementsSortCriteria);
        public const string TimeStamp = nameof(ResourceAssignmentResourceRequestTreeViewModel.TimeStamp);
        public const string WorkloadsPerDay = nameof(ResourceAssignmentResourceRequestTreeViewModel.WorkloadsPerDay);
    }
}
