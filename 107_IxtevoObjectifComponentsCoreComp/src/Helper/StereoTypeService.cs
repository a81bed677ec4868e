/*
 * Checks whether one stereo type equals or lies below another by comparing hierarchical ids from
 * the workspace menu cache.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper
{
    using CoreViewServices;

    public static class StereoTypeService
    {
        public static bool IsStereoTypeEqualOrSubStereoType(this string parentStereoTypeId, string stereoTypeId)
        {
            if (string.IsNullOrEmpty(parentStereoTypeId) || string.IsNullOrEmpty(stereoTypeId))
            {
                return false;
            }
            var path = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(parentStereoTypeId);
            // Prefix test: true when the child's hierarchical id starts with the parent's. A null
            // or empty id on either side gives false.
            return ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(stereoTypeId).StartsWith(path);
        }
    }
}
