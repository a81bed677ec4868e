    /*
     * Keeps a stereotype hierarchy as a pipe-separated string and derives from it one stereotype
     * name to localize. The derived property has no field of its own and is recomputed on every
     * read, so the setter of the raw hierarchy also raises its change notification.
     */
    using System;
    using System.Linq;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Auto generated view model. DO NOT CHANGE!
    /// </summary>
    public partial class ProjectRevisionMenuViewModel
    {
        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                 if(_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    // Without this notification, bindings to the derived name would not refresh
                    // when the hierarchy changes.
                    FirePropertyChanged("StereoTypeHierarchyToLocalize");
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public string StereoTypeHierarchyToLocalize
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_stereoTypeHierarchy)) return "Project";
                var speciallyTreatedStereoTypes = new[] {"Program", "Portfolio"};
                var splitHierarchy = _stereoTypeHierarchy.Split('|');
                // Example: "Project|Program|Sub" yields "Program", the first specially treated
                // segment. "Project|Phase" yields "Phase", the last segment. Matching is exact and
                // case-sensitive, and a null or whitespace hierarchy gives "Project".
                return splitHierarchy.FirstOrDefault(s => speciallyTreatedStereoTypes.Contains(s)) ?? splitHierarchy.Last();
            }
        }
    }
}
