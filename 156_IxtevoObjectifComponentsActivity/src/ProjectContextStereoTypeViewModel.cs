/*
 * Holds one stereotype entry of the project context: its name, hierarchy text and icon bytes. It
 * is filled once from its view data and raises a change for each value.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// An activity stereotype the project context offers: its name, hierarchy and icon.
    /// </summary>
    [ViewModel(typeof(ProjectContextStereoTypeViewData))]
    public class ProjectContextStereoTypeViewModel : ViewModel
    {
        public string Name { get; private set; }
        public string StereoTypeHierarchy { get; private set; }
        /// <summary>
        /// The array reference is taken over from the view data as it is, not copied.
        /// </summary>
        public byte[] Icon { get; private set; }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectContextStereoTypeViewData)viewData;
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            Icon = data.Icon;
            FirePropertyChanged(nameof(Name));
            FirePropertyChanged(nameof(StereoTypeHierarchy));
            FirePropertyChanged(nameof(Icon));
        }
    }
}
