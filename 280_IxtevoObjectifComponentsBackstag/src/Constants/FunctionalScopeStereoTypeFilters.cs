/*
 * Fixed stereotype name lists for the functional scope. Both are built once, when the type is
 * first used.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants
{
    public static class FunctionalScopeStereoTypeFilters
    {
        #region Fields

        /// <summary>
        /// Union drops names that are in both source lists, so each forbidden name appears once.
        /// The field is readonly but the List itself can still be changed.
        /// </summary>
        public static readonly IList<string> ForbiddenStereoTypes = StereoTypeFilters.SettingStereoTypeNames.Union(StereoTypeFilters.NodeStereoTypeNames).ToList();

        public static readonly IList<string> RootStereoTypesAvailableForCreatingElements = new List<string>
        {
            "Activity",
            "DirectoryProduct",
            "Package"
        };

        #endregion
    }
}
