/*
 * Models a project's backstage menu for binding and implements IBackstageProjectMenu. It holds
 * five submenu view models (import, export, share, revision and settings), a project kind, a
 * delete-pending flag and a pipe-separated stereotype hierarchy. CopyFromViewData builds the
 * submenus from a ProjectMenuViewData through the property setters, which parent each non-null
 * submenu to this instance and raise change notifications. StereoTypeHierarchyToLocalize derives a
 * single stereotype name from the hierarchy, and the hierarchy setter notifies both properties.
 * AddChild and GetChildren map the same five fields by property name for the base ViewModel's
 * child handling.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ProjectMenuViewData))]
    public class ProjectMenuViewModel : ViewModel, IBackstageProjectMenu
    {
        private ProjectKind _projectKind;
        private string _stereoTypeHierarchy;
        private bool _isDeletePending;
        private ProjectImportMenuViewModel _projectImportMenu;
        private ProjectExportMenuViewModel _projectExportMenu;
        private ProjectShareMenuViewModel _projectShareMenu;
        private ProjectRevisionMenuViewModel _projectRevisionMenu;
        private ProjectSettingsMenuViewModel _projectSettingsMenu;

        public ProjectMenuViewModel()
        {

        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other ViewData type is passed in.
            ProjectMenuViewData data = (ProjectMenuViewData)viewData;
            // Each submenu is assigned through its setter, not its field. A submenu missing from
            // the data clears the current one, and a present one is parented to this instance and
            // announced; a result equal to the current submenu raises nothing.
            ProjectImportMenu = data.ProjectImportMenu == null ? null : ViewModelFactory.GetOrCreate<ProjectImportMenuViewModel>(this, data.ProjectImportMenu);
            ProjectExportMenu = data.ProjectExportMenu == null ? null : ViewModelFactory.GetOrCreate<ProjectExportMenuViewModel>(this, data.ProjectExportMenu);
            ProjectShareMenu = data.ProjectShareMenu == null ? null : ViewModelFactory.GetOrCreate<ProjectShareMenuViewModel>(this, data.ProjectShareMenu);
            ProjectRevisionMenu = data.ProjectRevisionMenu == null ? null : ViewModelFactory.GetOrCreate<ProjectRevisionMenuViewModel>(this, data.ProjectRevisionMenu);
            ProjectSettingsMenu = data.ProjectSettingsMenu == null ? null : ViewModelFactory.GetOrCreate<ProjectSettingsMenuViewModel>(this, data.ProjectSettingsMenu);
        }

        public ProjectKind ProjectKind
        {
            get { return _projectKind; }
            set
            {
                // Assigning the current kind again raises no notification.
                if (_projectKind != value)
                {
                    _projectKind = value;
                    FirePropertyChanged(nameof(ProjectKind));
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises nothing.
                // StereoTypeHierarchyToLocalize has no setter of its own, so it is announced here,
                // after the field is updated, which lets a listener that reads it see the new
                // value.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchyToLocalize));
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        public string StereoTypeHierarchyToLocalize
        {
            get
            {
                // A null, empty or whitespace-only hierarchy falls back to "Project".
                if (string.IsNullOrWhiteSpace(_stereoTypeHierarchy))
                    return "Project";

                string[] speciallyTreatedStereoTypes = new[] { "Program", "Portfolio" };
                // For "Portfolio|Program|Team" the split gives three entries. The first entry that
                // is exactly "Program" or "Portfolio" wins, in hierarchy order, so that example
                // yields "Portfolio". With neither present, as in "Division|Team", the last entry
                // "Team" is returned. Matching is case-sensitive, and a trailing pipe makes the
                // last entry an empty string.
                string[] stereoTypes = _stereoTypeHierarchy.Split('|');

                //Specific stereotypes
                return stereoTypes.FirstOrDefault(s => speciallyTreatedStereoTypes.Contains(s))
                //Last stereotype in hiearchy
                    ?? stereoTypes.Last();
            }
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields an empty sequence when no entity id is set, so an unbound menu observes no
            // entities.
            if (EntityId != null)
                yield return EntityId;
        }

        public bool IsDeletePending
        {
            get { return _isDeletePending; }
            set
            {
                // Assigning the current value again raises no notification.
                if (_isDeletePending != value)
                {
                    _isDeletePending = value;
                    FirePropertyChanged(nameof(IsDeletePending));
                }
            }
        }

        public ProjectImportMenuViewModel ProjectImportMenu
        {
            get { return _projectImportMenu; }
            set
            {
                if (_projectImportMenu != value)
                {
                    _projectImportMenu = value;
                    // Assigning null skips the parent link but still raises the change
                    // notification; the same pattern holds for every submenu setter below.
                    if (_projectImportMenu != null)
                        _projectImportMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(ProjectImportMenu));
                }
            }
        }

        public ProjectExportMenuViewModel ProjectExportMenu
        {
            get { return _projectExportMenu; }
            set
            {
                if (_projectExportMenu != value)
                {
                    _projectExportMenu = value;
                    if (_projectExportMenu != null)
                        _projectExportMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(ProjectExportMenu));
                }
            }
        }

        public ProjectShareMenuViewModel ProjectShareMenu
        {
            get { return _projectShareMenu; }
            set
            {
                if (_projectShareMenu != value)
                {
                    _projectShareMenu = value;
                    if (_projectShareMenu != null)
                        _projectShareMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(ProjectShareMenu));
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base list and appends the five submenu fields in a fixed order; a
            // submenu that was never set is appended as null.
            List<ViewModel> children = base.GetChildren();
            children.Add(_projectImportMenu);
            children.Add(_projectExportMenu);
            children.Add(_projectShareMenu);
            children.Add(_projectRevisionMenu);
            children.Add(_projectSettingsMenu);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Matches the property name against the five submenu names and writes the field
            // directly, bypassing the setter, so no change notification is raised here. Any other
            // name falls through to the base class.
            if (propertyName == nameof(ProjectImportMenu))
                _projectImportMenu = (ProjectImportMenuViewModel)childViewModel;
            else if (propertyName == nameof(ProjectExportMenu))
                _projectExportMenu = (ProjectExportMenuViewModel)childViewModel;
            else if (propertyName == nameof(ProjectShareMenu))
                _projectShareMenu = (ProjectShareMenuViewModel)childViewModel;
            else if (propertyName == nameof(ProjectRevisionMenu))
                _projectRevisionMenu = (ProjectRevisionMenuViewModel)childViewModel;
            else if (propertyName == nameof(ProjectSettingsMenu))
                _projectSettingsMenu = (ProjectSettingsMenuViewModel)childViewModel;
            else
                base.AddChild(childViewModel, propertyName);

            // Runs for every property name, including names the base class handled, so the child
            // is always parented to this instance.
            childViewModel.SetParentViewModel(this);
        }

        public ProjectRevisionMenuViewModel ProjectRevisionMenu
        {
            get { return _projectRevisionMenu; }
            set
            {
                if (_projectRevisionMenu != value)
                {
                    _projectRevisionMenu = value;
                    if (_projectRevisionMenu != null)
                        _projectRevisionMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(ProjectRevisionMenu));
                }
            }
        }

        public ProjectSettingsMenuViewModel ProjectSettingsMenu
        {
            get { return _projectSettingsMenu; }
            set
            {
                if (_projectSettingsMenu != value)
                {
                    _projectSettingsMenu = value;
                    if (_projectSettingsMenu != null)
                        _projectSettingsMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(ProjectSettingsMenu));
                }
            }
        }
    }
}
