/*
 * Resolves the context stereotype of a dashboard item from an IContextConfiguration by looking it
 * up in the workspace menu cache. The lookup tries the first name in the pipe-separated hierarchy
 * first and then the id. The result is a DashboardItemStereoTypeInfo holding the cached
 * stereotype's hierarchy, id and name. When nothing resolves, its fields keep their empty-string
 * and null defaults.
 */
using System;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    /// <summary>
    /// Plain result holder for a resolved context stereotype; only InitContextStereoTypeInfo fills
    /// it.
    /// </summary>
    internal class DashboardItemStereoTypeInfo
    {
        /// <summary>
        /// The defaults mean "not resolved": empty strings and a null id, so callers always get a
        /// usable object.
        /// </summary>
        public DashboardItemStereoTypeInfo()
        {
            ContextStereoTypeHierarchy = String.Empty;
            ContextStereoTypeId = null;
            ContextStereoTypeName = String.Empty;
        }

        public string ContextStereoTypeHierarchy
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the cache entry's EntityId, even though the configuration keeps the id as a
        /// string.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get;
            set;
        }

        public string ContextStereoTypeName
        {
            get;
            set;
        }
    }

    internal static class DashboardItemViewModelExtensions
    {
        /// <summary>
        /// Initialize the context stereotype information from the given context configuration.
        /// </summary>
        /// <param name="configuration">The context configuration.</param>
        /// <returns>Returns the filled context stereo type information.</returns>
        public static DashboardItemStereoTypeInfo InitContextStereoTypeInfo(this IContextConfiguration configuration)
        {
            // Created up front so every return path hands back an object and never null.
            DashboardItemStereoTypeInfo stereoTypeInfo = new DashboardItemStereoTypeInfo();

            // A null configuration gives the unresolved defaults instead of throwing.
            if (configuration == null)
                return stereoTypeInfo;

            CachedStereoTypeViewModel stereoType = null;

            if (!String.IsNullOrEmpty(configuration.ContextStereoTypeHierarchy))
            {
                // Empty segments are dropped, so "A|B" gives ["A","B"] and "|B" gives ["B"]; in
                // both cases only the first entry is looked up.
                string[] stereoTypes = configuration.ContextStereoTypeHierarchy.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                // A hierarchy made only of separators, such as "||", yields no entries and falls
                // through to the id lookup.
                if (stereoTypes.Length > 0) // use the first stereotype name in the hierarchy
                {
                    // The as-cast turns a cache entry of another type into null, which counts as a
                    // miss and falls through to the id lookup.
                    stereoType = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(stereoTypes[0]) as CachedStereoTypeViewModel;

                    if (stereoType != null)
                    {
                        stereoTypeInfo.ContextStereoTypeHierarchy = stereoType.StereoTypeHierarchy;
                        stereoTypeInfo.ContextStereoTypeId = stereoType.EntityId;
                        stereoTypeInfo.ContextStereoTypeName = stereoType.Name;
                        // A hit by name returns at once, so the configuration's
                        // ContextStereoTypeId is then never consulted.
                        return stereoTypeInfo;
                    }
                }
            }

            // Neither a resolvable name nor an id: the defaults are returned.
            if (String.IsNullOrEmpty(configuration.ContextStereoTypeId))
                return stereoTypeInfo;

            // Fallback lookup by id; a miss or an entry of another type leaves the defaults in
            // place.
            stereoType = ApplicationService.WorkspaceMenu.GetStereotypeByIdFromCache(configuration.ContextStereoTypeId) as CachedStereoTypeViewModel;

            if (stereoType != null)
            {
                stereoTypeInfo.ContextStereoTypeHierarchy = stereoType.StereoTypeHierarchy;
                stereoTypeInfo.ContextStereoTypeId = stereoType.EntityId;
                stereoTypeInfo.ContextStereoTypeName = stereoType.Name;
            }

            return stereoTypeInfo;
        }
    }
}
