/*
 * Models an organization's backstage menu for binding. It holds four submenu view models (import,
 * export, share and settings), a delete-pending flag and an organization kind, and each property
 * raises a change notification only when its value actually changes. CopyFromViewData builds the
 * submenus from an OrganizationMenuViewData by assigning through the property setters, so each
 * non-null submenu gets this instance as its parent. AddChild and GetChildren expose the same four
 * fields to the base ViewModel's child handling, keyed by property name, so the names used there
 * must match the property names.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(OrganizationMenuViewData))]
    public class OrganizationMenuViewModel : ViewModel
    {
        private bool _isDeletePending;
        private OrganizationImportMenuViewModel _organizationImportMenu;
        private OrganizationExportMenuViewModel _organizationExportMenu;
        private OrganizationShareMenuViewModel _organizationShareMenu;
        private OrganizationKind _organizationKind;
        private OrganizationSettingsMenuViewModel _organizationSettingsMenu;

        public OrganizationMenuViewModel()
        {

        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other ViewData type is passed in.
            OrganizationMenuViewData data = (OrganizationMenuViewData)viewData;
            // Each submenu is assigned through its setter rather than its field. A submenu missing
            // from the data therefore clears the current one, and a present one is parented to
            // this instance and announced; a result equal to the current submenu raises nothing.
            OrganizationImportMenu = data.OrganizationImportMenu == null ? null : ViewModelFactory.GetOrCreate<OrganizationImportMenuViewModel>(this, data.OrganizationImportMenu);
            OrganizationExportMenu = data.OrganizationExportMenu == null ? null : ViewModelFactory.GetOrCreate<OrganizationExportMenuViewModel>(this, data.OrganizationExportMenu);
            OrganizationShareMenu = data.OrganizationShareMenu == null ? null : ViewModelFactory.GetOrCreate<OrganizationShareMenuViewModel>(this, data.OrganizationShareMenu);
            OrganizationSettingsMenu = data.OrganizationSettingsMenu == null ? null : ViewModelFactory.GetOrCreate<OrganizationSettingsMenuViewModel>(this, data.OrganizationSettingsMenu);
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

        public OrganizationImportMenuViewModel OrganizationImportMenu
        {
            get { return _organizationImportMenu; }
            set
            {
                if (_organizationImportMenu != value)
                {
                    _organizationImportMenu = value;
                    // Assigning null skips the parent link but still raises the change
                    // notification.
                    if (_organizationImportMenu != null)
                        _organizationImportMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(OrganizationImportMenu));
                }
            }
        }

        public OrganizationExportMenuViewModel OrganizationExportMenu
        {
            get { return _organizationExportMenu; }
            set
            {
                if (_organizationExportMenu != value)
                {
                    _organizationExportMenu = value;
                    if (_organizationExportMenu != null)
                        _organizationExportMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(OrganizationExportMenu));
                }
            }
        }

        public OrganizationShareMenuViewModel OrganizationShareMenu
        {
            get { return _organizationShareMenu; }
            set
            {
                if (_organizationShareMenu != value)
                {
                    _organizationShareMenu = value;
                    if (_organizationShareMenu != null)
                        _organizationShareMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(OrganizationShareMenu));
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base list and appends the four submenu fields in a fixed order; a
            // submenu that was never set is appended as null.
            List<ViewModel> children = base.GetChildren();
            children.Add(_organizationImportMenu);
            children.Add(_organizationExportMenu);
            children.Add(_organizationShareMenu);
            children.Add(_organizationSettingsMenu);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Matches the property name against the four submenu names and writes the field
            // directly, bypassing the setter, so no change notification is raised here. Any other
            // name falls through to the base class.
            if (propertyName == nameof(OrganizationImportMenu))
                _organizationImportMenu = (OrganizationImportMenuViewModel)childViewModel;
            else if (propertyName == nameof(OrganizationExportMenu))
                _organizationExportMenu = (OrganizationExportMenuViewModel)childViewModel;
            else if (propertyName == nameof(OrganizationShareMenu))
                _organizationShareMenu = (OrganizationShareMenuViewModel)childViewModel;
            else if (propertyName == nameof(OrganizationSettingsMenu))
                _organizationSettingsMenu = (OrganizationSettingsMenuViewModel)childViewModel;
            else
                base.AddChild(childViewModel, propertyName);

            // Runs for every property name, including names the base class handled, so the child
            // is always parented to this instance.
            childViewModel.SetParentViewModel(this);
        }

        public OrganizationKind OrganizationKind
        {
            get { return _organizationKind; }
            set
            {
                if (_organizationKind != value)
                {
                    _organizationKind = value;
                    FirePropertyChanged(nameof(OrganizationKind));
                }
            }
        }

        public OrganizationSettingsMenuViewModel OrganizationSettingsMenu
        {
            get { return _organizationSettingsMenu; }
            set
            {
                if (_organizationSettingsMenu != value)
                {
                    _organizationSettingsMenu = value;
                    if (_organizationSettingsMenu != null)
                        _organizationSettingsMenu.SetParentViewModel(this);
                    FirePropertyChanged(nameof(OrganizationSettingsMenu));
                }
            }
        }
    }
}
