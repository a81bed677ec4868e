/*
 * Backs the project group dialog, which edits a group's name, e-mail address and LDAP path
 * together with its members, functional scope assignments, profile relationships and hourly rates.
 * The constructor must run first: it wraps the private collections in read-only views, builds the
 * two member composite lists over them and registers them with ObserveChildren. CopyFromViewData
 * loads everything from ProjectGroupDialogData, wires hourly-rate handling through
 * HourlyRateService, picks the rate valid today and then clears the dirty flags; CopyToViewData
 * writes back only the editable parts. Setters for name, administrative mode, e-mail and LDAP path
 * rerun the whole Validate pass, and the framework attaches and enumerates children through
 * AddChild and GetChildren.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ProjectGroupDialogData))]
    public class ProjectGroupDialogModel : ValidatingViewModel, IViewModelWithHourlyRateDefinition
    {

        /// <summary>
        /// Backing store for the members; outside code sees it only through the read-only
        /// ProjectGroupMembers view and changes it through the create, add and remove methods,
        /// AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ProjectGroupDialogProjectGroupMemberViewModel> _projectGroupMembers =
            new ViewModelCollection<ProjectGroupDialogProjectGroupMemberViewModel>();


        public ProjectGroupDialogModel()
        {
            // This wrapper must exist before InitProjectGroupMemberObservableCompositeList runs,
            // because that method adds ProjectGroupMembers to both composite lists; swapping the
            // order would hand them a null list.
            ProjectGroupMembers = new ReadOnlyObservableCollection<ProjectGroupDialogProjectGroupMemberViewModel>(_projectGroupMembers);

            FunctionalScopeAssignments =
                new ReadOnlyObservableCollection<ProjectGroupDialogFunctionalScopeViewModel>(_functionalScopeAssignments);
            ProfileRshps = new ReadOnlyObservableCollection<ProjectGroupDialogProfileViewModel>(_profileRshps);
            HourlyRates = new ReadOnlyObservableCollection<ViewModel>(_hourlyRates);
            // Starting as true means ValidateHourlyRatesAreValid reports no error until something
            // sets the flag to false.
            HourlyRatesAreValid = true;
            InitProjectGroupMemberObservableCompositeList();
            // All four backing collections are registered with ObserveChildren once they exist and
            // before any view data is loaded.
            ObserveChildren(_projectGroupMembers);
            ObserveChildren(_functionalScopeAssignments);
            ObserveChildren(_profileRshps);
            ObserveChildren(_hourlyRates);
        }

        /// <summary>
        /// Runs every validator on each pass; only those for Name, HourlyRatesAreValid, EMail and
        /// LDAPPath can set an error, the rest clear their entry with null. Setters such as
        /// IsReadOnly, ProjectId, ProjectCurrencyUnit, HourlyRatesAreValid and the selections do
        /// not call Validate, so their changes are checked only on the next pass started elsewhere.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateProjectGroupMembers();
            ValidateSelectedMemberProjectUsers();
            ValidateSubElementsSortCriteria();
            ValidateIsAdministrativeMode();
            ValidateIsReadOnly();
            ValidateHourlyRates();
            ValidateProjectCurrencyUnit();
            ValidateProjectId();
            ValidateSelectedHourlyRate();
            ValidateHourlyRatesAreValid();
            ValidateFunctionalScopeAssignments();
            ValidateSelectedFunctionalScope();
            ValidateProfileRshps();
            ValidateSelectedProfileRshp();
            ValidateSelectedMemberProjectGroups();
            ValidateEMail();
            ValidateLDAPPath();
        }

        #region Name
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private void ValidateName()
        {
            string errorMessage = null;

            // Null, empty and whitespace-only names fail: "" and "   " both produce the localized
            // empty-name error, while " A " passes.
            if (string.IsNullOrWhiteSpace(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", errorMessage);
        }
        #endregion
        #region ProjectGroupMembers

        #region ViewModel type support
        public ReadOnlyObservableCollection<ProjectGroupDialogProjectGroupMemberViewModel> ProjectGroupMembers { get; private set; }


        /// <summary>
        /// With localInitialization the item is constructed here and initialized by InitNew with
        /// this dialog's EntityId and this model as parent; otherwise
        /// ViewModelService.InitViewModel creates it. Either way it is appended to the members and
        /// returned.
        /// </summary>
        public ProjectGroupDialogProjectGroupMemberViewModel CreateItemInProjectGroupMembers(bool localInitialization)
        {
            ProjectGroupDialogProjectGroupMemberViewModel item;
            if (localInitialization)
            {
                item = new ProjectGroupDialogProjectGroupMemberViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectGroupDialogProjectGroupMemberViewModel>(this);
            }
            _projectGroupMembers.Add(this, item);
            return item;
        }

        /// <summary>
        /// Appends an already built member without initializing it; the caller is responsible for
        /// its setup.
        /// </summary>
        public ProjectGroupDialogProjectGroupMemberViewModel AddItemToProjectGroupMembers(ProjectGroupDialogProjectGroupMemberViewModel item)
        {
            _projectGroupMembers.Add(this, item);
            return item;
        }

        public void RemoveItemFromProjectGroupMembers(ProjectGroupDialogProjectGroupMemberViewModel item)
        {
            _projectGroupMembers.Remove(item);
        }

        #endregion

        private void ValidateProjectGroupMembers()
        {
            string errorMessage = null;

            SetValidationError("ProjectGroupMembers", errorMessage);
        }
        #endregion

        #region ProjectGroupMember filtering
        /// <summary>
        /// Creates two separate composite lists whose only source is the same ProjectGroupMembers
        /// collection, so each can be used on its own over the full member set.
        /// </summary>
        private void InitProjectGroupMemberObservableCompositeList()
        {
            _memberProjectUserObservableCompositeList = new ObservableCompositeList();
            _memberProjectUserObservableCompositeList.AddList(ProjectGroupMembers);

            _memberProjectGroupObservableCompositeList = new ObservableCompositeList();
            _memberProjectGroupObservableCompositeList.AddList(ProjectGroupMembers);
        }

        private ObservableCompositeList _memberProjectUserObservableCompositeList;
        public ObservableCompositeList MemberProjectUserObservableCompositeList => _memberProjectUserObservableCompositeList;

        private ObservableCompositeList _memberProjectGroupObservableCompositeList;
        public ObservableCompositeList MemberProjectGroupObservableCompositeList => _memberProjectGroupObservableCompositeList;

        /// <summary>
        /// Each read returns a new delegate; it accepts a member with a MemberProjectUser set and
        /// rejects any other object.
        /// </summary>
        public Predicate<object> IsMemberProjectUserFilterPredicate => new Predicate<object>(IsMemberProjectUser);

        public Predicate<object> IsMemberProjectGroupFilterPredicate => new Predicate<object>(IsMemberProjectGroup);

        /// <summary>
        /// A member that references both a user and a group passes this predicate and
        /// IsMemberProjectGroup; one with neither passes none.
        /// </summary>
        private bool IsMemberProjectUser(object obj)
        {
            ProjectGroupDialogProjectGroupMemberViewModel member = obj as ProjectGroupDialogProjectGroupMemberViewModel;
            return (member != null && member.MemberProjectUser != null);
        }

        private bool IsMemberProjectGroup(object obj)
        {
            ProjectGroupDialogProjectGroupMemberViewModel member = obj as ProjectGroupDialogProjectGroupMemberViewModel;
            return (member != null && member.MemberProjectGroup != null);
        }
        #endregion

        #region SelectedMemberProjectUsers

        /// <summary>
        /// Starts as an empty list; the setter notifies only when a different list instance is
        /// assigned, so adding or removing entries in place raises no notification and no
        /// validation.
        /// </summary>
        private List<ProjectGroupDialogProjectGroupMemberViewModel> _selectedMemberProjectUsers = new List<ProjectGroupDialogProjectGroupMemberViewModel>();

        public List<ProjectGroupDialogProjectGroupMemberViewModel> SelectedMemberProjectUsers
        {
            get
            {
                return _selectedMemberProjectUsers;
            }
            set
            {
                if (_selectedMemberProjectUsers != value)
                {
                    _selectedMemberProjectUsers = value;
                    FirePropertyChanged("SelectedMembersProjectUser");
                }
            }
        }

        private void ValidateSelectedMemberProjectUser()
        {
            string errorMessage = null;
            SetValidationError("SelectedMemberProjectUser", errorMessage);
        }
        #endregion
        #region SelectedMemberProjectGroups

        private List<ProjectGroupDialogProjectGroupMemberViewModel> _selectedMemberProjectGroups = new List<ProjectGroupDialogProjectGroupMemberViewModel>();

        public List<ProjectGroupDialogProjectGroupMemberViewModel> SelectedMemberProjectGroups
        {
            get
            {
                return _selectedMemberProjectGroups;
            }
            set
            {
                if (_selectedMemberProjectGroups != value)
                {
                    _selectedMemberProjectGroups = value;
                    FirePropertyChanged("SelectedMembersProjectGroup");
                }
            }
        }

        private void ValidateSelectedMemberProjectGroup()
        {
            string errorMessage = null;
            SetValidationError("SelectedMemberProjectGroup", errorMessage);
        }
        #endregion

        #region SubElementsSortCriteria
        /// <summary>
        /// Defaults to ViewModelTypeAndName; the setter only notifies and does not rerun Validate.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string errorMessage = null;

            SetValidationError("SubElementsSortCriteria", errorMessage);
        }
        #endregion
        #region IsAdministrativeMode
        private bool _isAdministrativeMode;
        public bool IsAdministrativeMode
        {
            get
            {
                return _isAdministrativeMode;
            }

            set
            {
                if (_isAdministrativeMode != value)
                {
                    var oldValue = _isAdministrativeMode;
                    _isAdministrativeMode = value;
                    Validate();
                    FirePropertyChanged("IsAdministrativeMode");
                }
            }
        }

        private void ValidateIsAdministrativeMode()
        {
            string errorMessage = null;

            SetValidationError("IsAdministrativeMode", errorMessage);
        }
        #endregion
        #region IsReadOnly
        /// <summary>
        /// CopyFromViewData never assigns this flag, and its setter only raises a change
        /// notification without validating.
        /// </summary>
        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;

            SetValidationError("IsReadOnly", errorMessage);
        }
        #endregion

        #region HourlyRates

        #region ViewModel type property support
        /// <summary>
        /// Typed as ViewModel, but CopyFromViewData casts every entry to HourlyRateViewModel, so
        /// only that type may be present once data is loaded.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _hourlyRates = new ViewModelCollection<ViewModel>();
        public ReadOnlyObservableCollection<ViewModel> HourlyRates { get; private set; }

        private void ValidateHourlyRates()
        {
            string errorMessage = null;
            SetValidationError("HourlyRates", errorMessage);
        }

        #region HourlyRates Add and Remove methods

        /// <summary>
        /// Goes through AddChild, so the rate is both appended to the hourly rates and given this
        /// model as parent.
        /// </summary>
        public void AddHourlyRate(ViewModel childViewModel)
        {
            AddChild(childViewModel, "HourlyRates");
        }


        /// <summary>
        /// Removal is left to HourlyRateService, which receives this model, the backing collection
        /// and the rate to remove.
        /// </summary>
        public void RemoveHourlyRate(ViewModel childViewModel)
        {
            HourlyRateService.RemoveHourlyRate(this, _hourlyRates, childViewModel);
        }
        #endregion
        #endregion
        #endregion
        #region HourlyRatesCollectionChanged
        /// <summary>
        /// Attached in CopyFromViewData after the initial copy; HourlyRateService receives the
        /// ProjectCurrencyUnit current when the event fires.
        /// </summary>
        private void HourlyRatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HourlyRateService.HourlyRatesCollectionChanged(this, _hourlyRates, e, ProjectCurrencyUnit);
        }


        #endregion
        #region ProjectCurrencyUnit
        private string _projectCurrencyUnit;

        public string ProjectCurrencyUnit
        {
            get
            {
                return _projectCurrencyUnit;
            }

            // Internal setter that only notifies; CopyFromViewData sets it before the hourly rates
            // are loaded, and each loaded rate copies it.
            internal set
            {
                if (_projectCurrencyUnit != value)
                {
                    _projectCurrencyUnit = value;
                    FirePropertyChanged("ProjectCurrencyUnit");
                }
            }
        }

        private void ValidateProjectCurrencyUnit()
        {
            string errorMessage = null;

            SetValidationError("ProjectCurrencyUnit", errorMessage);
        }
        #endregion
        #region ProjectId

        private EntityId _projectId;

        public EntityId ProjectId
        {
            get
            {
                return _projectId;
            }

            internal set
            {
                var oldValue = _projectId;
                _projectId = value;

                // Notifies on null to non-null or on a different id ignoring version; the same id
                // with another version is stored silently.
                if (oldValue == null && _projectId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId))
                {
                    FirePropertyChanged("ProjectId");
                }
            }
        }

        private void ValidateProjectId()
        {
            string errorMessage = null;

            SetValidationError("ProjectId", errorMessage);
        }
        #endregion
        #region SelectedHourlyRate
        private HourlyRateViewModel _selectedHourlyRate;

        public HourlyRateViewModel SelectedHourlyRate
        {
            get
            {
                return _selectedHourlyRate;
            }

            set
            {
                if (_selectedHourlyRate != value)
                {
                    _selectedHourlyRate = value;
                    FirePropertyChanged("SelectedHourlyRate");
                }
            }
        }

        /// <summary>
        /// Always true for this dialog model.
        /// </summary>
        public bool IsProjectScope => true;

        private void ValidateSelectedHourlyRate()
        {
            string errorMessage = null;

            SetValidationError("SelectedHourlyRate", errorMessage);
        }
        #endregion
        #region HourlyRatesAreValid
        private bool _hourlyRatesAreValid;

        /// <summary>
        /// The setter does not call Validate, so after the flag changes the error appears or clears
        /// on the next Validate pass triggered by a validating setter.
        /// </summary>
        public bool HourlyRatesAreValid
        {
            get
            {
                return _hourlyRatesAreValid;
            }

            set
            {
                if (_hourlyRatesAreValid != value)
                {
                    _hourlyRatesAreValid = value;
                    FirePropertyChanged("HourlyRatesAreValid");
                }
            }
        }

        private void ValidateHourlyRatesAreValid()
        {
            string errorMessage = null;

            if (!HourlyRatesAreValid)
            {
                errorMessage = LocalizationManager.Instance.LocalizeString("Hourly_Rates_Invalid_Message", true, false, false);
            }

            SetValidationError("HourlyRatesAreValid", errorMessage);
        }
        #endregion

        #region FunctionalScopeAssignments

        #region ViewModel type support

        private readonly ViewModelCollection<ProjectGroupDialogFunctionalScopeViewModel> _functionalScopeAssignments =
            new ViewModelCollection<ProjectGroupDialogFunctionalScopeViewModel>();

        public ReadOnlyObservableCollection<ProjectGroupDialogFunctionalScopeViewModel> FunctionalScopeAssignments { get; private set; }


        /// <summary>
        /// Same creation pattern as CreateItemInProjectGroupMembers: local construction with
        /// InitNew or ViewModelService.InitViewModel, then appended with this model as owner.
        /// </summary>
        public ProjectGroupDialogFunctionalScopeViewModel CreateItemInFunctionalScopeAssignments(bool localInitialization)
        {
            ProjectGroupDialogFunctionalScopeViewModel item;
            if (localInitialization)
            {
                item = new ProjectGroupDialogFunctionalScopeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectGroupDialogFunctionalScopeViewModel>(this);
            }
            _functionalScopeAssignments.Add(this, item);
            return item;
        }

        public void RemoveItemFromFunctionalScopeAssignments(ProjectGroupDialogFunctionalScopeViewModel item)
        {
            _functionalScopeAssignments.Remove(item);
        }

        #endregion

        private void ValidateFunctionalScopeAssignments()
        {
            string errorMessage = null;

            SetValidationError("FunctionalScopeAssignments", errorMessage);
        }
        #endregion
        #region SelectedFunctionalScope
        private ProjectGroupDialogFunctionalScopeViewModel _selectedFunctionalScope;

        public ProjectGroupDialogFunctionalScopeViewModel SelectedFunctionalScope
        {
            get
            {
                return _selectedFunctionalScope;
            }

            set
            {
                if (_selectedFunctionalScope != value)
                {
                    _selectedFunctionalScope = value;
                    FirePropertyChanged("SelectedFunctionalScope");
                }
            }
        }

        private void ValidateSelectedFunctionalScope()
        {
            string errorMessage = null;

            SetValidationError("SelectedFunctionalScope", errorMessage);
        }
        #endregion
        #region ProfileRshps

        #region ViewModel type support

        private readonly ViewModelCollection<ProjectGroupDialogProfileViewModel> _profileRshps =
            new ViewModelCollection<ProjectGroupDialogProfileViewModel>();

        public ReadOnlyObservableCollection<ProjectGroupDialogProfileViewModel> ProfileRshps { get; private set; }


        /// <summary>
        /// Same creation pattern as the other collections, appending the new profile relationship
        /// to the backing collection.
        /// </summary>
        public ProjectGroupDialogProfileViewModel CreateItemInProfileRshps(bool localInitialization)
        {
            ProjectGroupDialogProfileViewModel item;
            if (localInitialization)
            {
                item = new ProjectGroupDialogProfileViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectGroupDialogProfileViewModel>(this);
            }
            _profileRshps.Add(this, item);
            return item;
        }

        public void RemoveItemFromProfileRshps(ProjectGroupDialogProfileViewModel item)
        {
            _profileRshps.Remove(item);
        }

        #endregion

        private void ValidateProfileRshps()
        {
            string errorMessage = null;

            SetValidationError("ProfileRshps", errorMessage);
        }
        #endregion
        #region SelectedProfileRshp
        private ProjectGroupDialogProfileViewModel _selectedProfileRshp;

        public ProjectGroupDialogProfileViewModel SelectedProfileRshp
        {
            get
            {
                return _selectedProfileRshp;
            }

            set
            {
                if (_selectedProfileRshp != value)
                {
                    _selectedProfileRshp = value;
                    FirePropertyChanged("SelectedProfileRshp");
                }
            }
        }

        private void ValidateSelectedProfileRshp()
        {
            string errorMessage = null;

            SetValidationError("SelectedProfileRshp", errorMessage);
        }
        #endregion

        #region SelectedMemberProjectUsers
        private void ValidateSelectedMemberProjectUsers()
        {
            string errorMessage = null;

            SetValidationError("SelectedMemberProjectUsers", errorMessage);
        }
        #endregion

        #region SelectedMemberProjectGroups
        private void ValidateSelectedMemberProjectGroups()
        {
            string errorMessage = null;

            SetValidationError("SelectedMemberProjectGroups", errorMessage);
        }
        #endregion

        #region EMail
        private string _eMail;
        public string EMail
        {
            get
            {
                return _eMail;
            }

            set
            {
                if (_eMail != value)
                {
                    var oldValue = _eMail;
                    _eMail = value;
                    Validate();
                    FirePropertyChanged("EMail");
                }
            }
        }
        private void ValidateEMail()
        {
            string errorMessage = null;

            // An empty or null address is accepted; any other value, including whitespace, must
            // pass EMailHelper.IsValidEmail or the localized invalid-address error is set.
            if(!String.IsNullOrEmpty(_eMail) && !EMailHelper.IsValidEmail(_eMail))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_EMailIsInvalid");
            }

            SetValidationError("EMail", errorMessage);
        }
        #endregion

        #region LDAPPath
        private string _lDAPPath;
        public string LDAPPath
        {
            get
            {
                return _lDAPPath;
            }

            set
            {
                if (_lDAPPath != value)
                {
                    var oldValue = _lDAPPath;
                    _lDAPPath = value;
                    Validate();
                    FirePropertyChanged("LDAPPath");
                }
            }
        }
        private void ValidateLDAPPath()
        {
            string errorMessage = null;

            if (!String.IsNullOrEmpty(_lDAPPath) && !_lDAPPath.StartsWith("LDAP://") && !_lDAPPath.StartsWith("GC://"))
            {
                errorMessage = LocalizationService.Localize("ProjectGroupDialogModel_Error_InvalidLDAPPath");
            }

            SetValidationError("LDAPPath", errorMessage);
        }
        #endregion
        #region CopyFromViewData
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ProjectGroupDialogData)viewData;

            // Scalar values go through their setters, so Name, IsAdministrativeMode, EMail and
            // LDAPPath each start a Validate pass during loading; ProjectCurrencyUnit is set here
            // because the hourly-rate loop below copies it into every rate.
            Name = typedViewData.Name;
            IsAdministrativeMode = typedViewData.IsAdministrativeMode;
            ProjectCurrencyUnit = typedViewData.ProjectCurrencyUnit;
            ProjectId = typedViewData.ProjectId;

            EMail = typedViewData.EMail;
            LDAPPath = typedViewData.LDAPPath;

            _projectGroupMembers.CopyFromViewDataCollection(this, typedViewData.ProjectGroupMembers);
            _functionalScopeAssignments.CopyFromViewDataCollection(this, typedViewData.FunctionalScopeAssignments);
            _profileRshps.CopyFromViewDataCollection(this, typedViewData.ProfileRshps);

            _hourlyRates.CopyFromViewDataCollection(this, typedViewData.HourlyRates);
            // Subscribed after the copy, so filling the collection from view data does not reach
            // HourlyRatesCollectionChanged through this handler.
            _hourlyRates.CollectionChanged += HourlyRatesCollectionChanged;

            // Changes to ValidFromDate or ValidToDate on any rate call HandleHourlyRatesChange;
            // the direct call that follows applies the same handling once to the freshly loaded
            // rates.
            _hourlyRates.Observe(this, (sender, e) => HandleHourlyRatesChange(), new string[] { "ValidFromDate", "ValidToDate" });
            HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true);

            // Picks the first rate whose range contains today, reading a missing start as
            // DateTime.MinValue and a missing end as DateTime.MaxValue; a rate with no start that
            // ended yesterday is skipped, while one that started last month with no end matches.
            var now = DateTime.Now.Date;
            var selectedHourlyRate = _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault(h => h.ValidFromDate.GetValueOrDefault(DateTime.MinValue) <= now &&
                                                                                                    h.ValidToDate.GetValueOrDefault(DateTime.MaxValue) >= now);
            // If no rate covers today the first rate is used; with no rates at all
            // SelectedHourlyRate keeps its previous value.
            if (selectedHourlyRate == null)
            {
                selectedHourlyRate = _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault();
            }

            if (selectedHourlyRate != null)
            {
                SelectedHourlyRate = selectedHourlyRate;
            }

            // Casts every entry to HourlyRateViewModel, gives it the project currency and clears
            // its dirty flag so loading does not count as an edit.
            foreach (HourlyRateViewModel hourlyRate in _hourlyRates)
            {
                hourlyRate.ProjectCurrencyUnit = ProjectCurrencyUnit;
                hourlyRate.IsDirty = false;
            }

            // Cleared last, after all setters and collection copies, so the loaded state starts
            // clean.
            IsDirty = false;
        }
        #endregion
        #region CopyToViewData
        /// <summary>
        /// Writes back Name, EMail, LDAPPath and the four collections; IsAdministrativeMode,
        /// ProjectCurrencyUnit, ProjectId and the selections are loaded but never written to the
        /// view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ProjectGroupDialogData)viewData;

            typedViewData.Name = Name;
            typedViewData.EMail = EMail;
            typedViewData.LDAPPath = LDAPPath;

            typedViewData.ProjectGroupMembers = _projectGroupMembers.GetViewDataCollection<ProjectGroupDialogProjectGroupMemberViewData>();
            typedViewData.FunctionalScopeAssignments = _functionalScopeAssignments.GetViewDataCollection<ProjectGroupDialogFunctionalScopeViewData>();
            typedViewData.ProfileRshps = _profileRshps.GetViewDataCollection<ProjectGroupDialogProfileViewData>();

            typedViewData.HourlyRates = _hourlyRates.GetViewDataCollection<ViewData>();
        }
        #endregion

        #region GetChildren and AddChild
        /// <summary>
        /// Children come in the order members, functional scope assignments, profile relationships,
        /// hourly rates, after whatever the base class returns.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_projectGroupMembers.Cast<ViewModel>());

            children.AddRange(_functionalScopeAssignments.Cast<ViewModel>());
            children.AddRange(_profileRshps.Cast<ViewModel>());

            children.AddRange(_hourlyRates);

            return children;
        }

        /// <summary>
        /// Routes a child into the collection named by propertyName, using the one-argument Add
        /// unlike the Create methods; names it does not handle go to the base class, and every
        /// child gets this model as parent afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ProjectGroupMembers")
            {
                _projectGroupMembers.Add((ProjectGroupDialogProjectGroupMemberViewModel)childViewModel);
            }
            else if (propertyName == "FunctionalScopeAssignments")
            {
                _functionalScopeAssignments.Add((ProjectGroupDialogFunctionalScopeViewModel)childViewModel);
            }
            else if (propertyName == "ProfileRshps")
            {
                _profileRshps.Add((ProjectGroupDialogProfileViewModel)childViewModel);
            }
            else if (propertyName == "HourlyRates")
            {
                _hourlyRates.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region HandleHourlyRatesChange
        private void HandleHourlyRatesChange()
        {
            HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true);
        }
        #endregion
        #region GetObservedIdList
        /// <summary>
        /// Yields the dialog's own EntityId and ProjectId when set, so the sequence can have zero,
        /// one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ProjectId != null)
            {
                yield return ProjectId;
            }
        }

        #endregion

        #region IsValid and SelfAndChildrenAreValid
        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Combines this model's base validity with each member's SelfAndChildrenAreValid;
                // with no members only the base result counts, and functional scopes, profiles and
                // hourly rates are not consulted here.
                return base.IsValid && _projectGroupMembers.All(m => m.SelfAndChildrenAreValid);
            }
        }

        public override bool IsValid
        {
            get
            {
                // PropagateDialogValidation runs on every read before the base result is returned.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
        #endregion
    }
}
