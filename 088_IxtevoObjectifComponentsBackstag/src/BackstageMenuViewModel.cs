/*
 * Holds the backstage menu as a parent view model with five menu children: personal, create,
 * organization, project and system. The constructor builds the personal, create and system menus
 * locally, leaves organization and project null, and makes the system menu the active one.
 * CopyFromViewData later replaces all five from a BackstageMenuViewData, going through the
 * property setters so that each new child gets this instance as its parent and raises a change
 * notification. GetChildren and AddChild give the framework a second route to the same five
 * backing fields. The fields are keyed by the same property-name strings that the setters pass to
 * FirePropertyChanged.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(BackstageMenuViewData))]
    public class BackstageMenuViewModel :
        ViewModel,
        IBackstageMenu
    {
        /// <summary>
        /// InitNew(null, this) starts each menu with no entity id and this instance as parent. The
        /// setters have already attached the parent, and InitNew passes it again.
        /// </summary>
        public BackstageMenuViewModel()
        {
            this.PersonalMenu = new PersonalMenuViewModel();
            this.PersonalMenu.InitNew(null, this);

            this.CreateMenu = new CreateMenuViewModel();
            this.CreateMenu.InitNew(null, this);
            this.SystemMenu = new SystemMenuViewModel();
            this.SystemMenu.InitNew(null, this);
            // The system menu starts as the active one. OrganizationMenu and ProjectMenu are still
            // null at this point.
            this.ActiveMenu = this.SystemMenu;
        }

        public string Name
        {
            get
            {
                string localized = LocalizationService.Localize(this.GetType().FullName);
                if (localized.StartsWith("@"))
                {
                    return string.Empty;
                }
                else
                {
                    return localized;
                }
            }
        }

        #region CreateMenu
        CreateMenuViewModel _createMenu = null;
        /// <summary>
        /// Each menu setter has the same shape. It does nothing when the value is the same
        /// reference. Otherwise it stores the value and attaches a non-null value to this parent,
        /// then notifies. Assigning null clears the field and still notifies.
        /// </summary>
        public CreateMenuViewModel CreateMenu
        {
            get { return _createMenu; }
            set
            {
                if (_createMenu != value)
                {
                    _createMenu = value;
                    if (_createMenu != null)
                    {
                        _createMenu.SetParentViewModel(this);
                    }
                    FirePropertyChanged("CreateMenu");
                }
            }
        }
        #endregion
        #region OrganizationMenu
        OrganizationMenuViewModel _organizationMenu = null;
        public OrganizationMenuViewModel OrganizationMenu
        {
            get { return _organizationMenu; }
            set
            {
                if (_organizationMenu != value)
                {
                    _organizationMenu = value;
                    if (_organizationMenu != null)
                    {
                        _organizationMenu.SetParentViewModel(this);
                    }
                    FirePropertyChanged("OrganizationMenu");
                }
            }
        }
        #endregion
        #region ProjectMenu
        /// <summary>
        /// The explicit interface member exposes the typed ProjectMenu as a plain ViewModel to
        /// IBackstageMenu callers.
        /// </summary>
        ViewModel IBackstageMenu.ProjectMenu
        {
            get { return this.ProjectMenu; }
        }

        ProjectMenuViewModel _projectMenu = null;
        public ProjectMenuViewModel ProjectMenu
        {
            get { return _projectMenu; }
            set
            {
                if (_projectMenu != value)
                {
                    _projectMenu = value;
                    if (_projectMenu != null)
                    {
                        _projectMenu.SetParentViewModel(this);
                    }
                    FirePropertyChanged("ProjectMenu");
                }
            }
        }
        #endregion
        /// <summary>
        /// Appends all five backing fields after the base children. A field that is still null,
        /// such as OrganizationMenu right after construction, is appended as it is.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_createMenu);
            children.Add(_organizationMenu);
            children.Add(_projectMenu);
            children.Add(_systemMenu);
            children.Add(_personalMenu);

            return children;
        }

        /// <summary>
        /// Routes a child to its backing field by property name, writing the field directly. The
        /// setters are skipped here, so no PropertyChanged is raised. Any other name goes to the
        /// base. Every branch then attaches the child to this parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CreateMenu")
            {
                _createMenu = (CreateMenuViewModel)childViewModel;
            }
            else if (propertyName == "OrganizationMenu")
            {
                _organizationMenu = (OrganizationMenuViewModel)childViewModel;
            }
            else if (propertyName == "ProjectMenu")
            {
                _projectMenu = (ProjectMenuViewModel)childViewModel;
            }
            else if (propertyName == "SystemMenu")
            {
                _systemMenu = (SystemMenuViewModel)childViewModel;
            }
            else if (propertyName == "PersonalMenu")
            {
                _personalMenu = (PersonalMenuViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each menu is null when its data entry is null. Otherwise ViewModelFactory.GetOrCreate
        /// returns a model for that data under this parent. ActiveMenu is not reassigned here, so
        /// it keeps the instance it last held. The cast throws InvalidCastException for any other
        /// data type.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (BackstageMenuViewData)viewData;
            this.CreateMenu = data.CreateMenu == null ? null : ViewModelFactory.GetOrCreate<CreateMenuViewModel>(this, data.CreateMenu);
            this.OrganizationMenu = data.OrganizationMenu == null ? null : ViewModelFactory.GetOrCreate<OrganizationMenuViewModel>(this, data.OrganizationMenu);
            this.ProjectMenu = data.ProjectMenu == null ? null : ViewModelFactory.GetOrCreate<ProjectMenuViewModel>(this, data.ProjectMenu);
            this.SystemMenu = data.SystemMenu == null ? null : ViewModelFactory.GetOrCreate<SystemMenuViewModel>(this, data.SystemMenu);
            this.PersonalMenu = data.PersonalMenu == null ? null : ViewModelFactory.GetOrCreate<PersonalMenuViewModel>(this, data.PersonalMenu);
        }

        /// <summary>
        /// Yields this model's EntityId only when one is set, otherwise an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }

        #region ActiveMenu
        ViewModel _activeMenu = null;

        /// <summary>
        /// Unlike the menu setters, this setter does not attach a parent. It only points at a model
        /// and notifies when the reference changes.
        /// </summary>
        public ViewModel ActiveMenu
        {
            get { return _activeMenu; }
            set
            {
                if (_activeMenu != value)
                {
                    _activeMenu = value;
                    FirePropertyChanged("ActiveMenu");
                }
            }
        }
        #endregion
        #region SystemMenu
        SystemMenuViewModel _systemMenu = null;
        public SystemMenuViewModel SystemMenu
        {
            get { return _systemMenu; }
            set
            {
                if (_systemMenu != value)
                {
                    _systemMenu = value;
                    if (_systemMenu != null)
                    {
                        _systemMenu.SetParentViewModel(this);
                    }
                    FirePropertyChanged("SystemMenu");
                }
            }
        }
        #endregion
        #region PersonalMenu
        PersonalMenuViewModel _personalMenu = null;
        public PersonalMenuViewModel PersonalMenu
        {
            get { return _personalMenu; }
            set
            {
                if (_personalMenu != value)
                {
                    _personalMenu = value;
                    if (_personalMenu != null)
                    {
                        _personalMenu.SetParentViewModel(this);
                    }
                    FirePropertyChanged("PersonalMenu");
                }
            }
        }
        #endregion

        /// <summary>
        /// Surfaces the inherited InstanceId through the IBackstageMenu interface.
        /// </summary>
        long IBackstageMenu.InstanceId { get { return this.InstanceId; } }
    }
}
