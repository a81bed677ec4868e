/*
 * Holds the editable state of one user's membership in a project: scalar settings, project group
 * memberships, profile relationships, an optional user and element child, and a list of hourly
 * rates. CopyFromViewData fills the model from ProjectUserDialogData, wires up hourly-rate change
 * handling, picks the rate valid today and clears the dirty flag; CopyToViewData writes the edited
 * values back. Almost every property setter re-runs Validate, which calls a fixed sequence of
 * per-property rules and records each result with SetValidationError. Child view models reach the
 * model through AddChild or the Create/Remove helpers and are reported to the base class through
 * GetChildren.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using LocalizationService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;

#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

/// <summary>
/// Binds this view model to ProjectUserDialogData, the type that CopyFromViewData and
/// CopyToViewData cast their argument to. Through IViewModelWithHourlyRateDefinition the model is
/// passed as the owner to HourlyRateService, together with its private rate collection.
/// </summary>
[ViewModel(typeof(ProjectUserDialogData))]
public class ProjectUserDialogModel : ValidatingViewModel, IViewModelWithHourlyRateDefinition
{
    #region Properties

    /// <summary>Gets the name.</summary>
    public string Name
    {
        get
        {
            // The lookup key is the full runtime type name, so a subclass is looked up under its
            // own name and not under this one.
            string name = LocalizationService.Localize(GetType().FullName);
            // A localized result that starts with "@" is not shown; callers get an empty string in
            // its place.
            if (name.StartsWith("@"))
            {
                return string.Empty;
            }
            return name;
        }
    }

    private bool _isDisabled;

    /// <summary>Gets or sets the is disabled.</summary>
    public bool IsDisabled
    {
        get { return _isDisabled; }
        set
        {
            // Every validating setter in this class follows the same order: skip unchanged values,
            // store the new one, re-run the whole Validate pass, then raise PropertyChanged.
            // Listeners therefore see error state that already reflects the new value.
            if (_isDisabled == value)
                return;
            _isDisabled = value;
            Validate();
            FirePropertyChanged("IsDisabled");
        }
    }

    private long _rights;

    /// <summary>Gets or sets the rights.</summary>
    public long Rights
    {
        get { return _rights; }
        set
        {
            if (_rights == value)
                return;
            _rights = value;
            Validate();
            FirePropertyChanged("Rights");
        }
    }

    private bool _hourlyRatesAreValid;

    /// <summary>Gets or sets whether the hourly rates are valid.</summary>
    public bool HourlyRatesAreValid
    {
        get { return _hourlyRatesAreValid; }
        set
        {
            // This setter does not call Validate. ValidateHourlyRatesAreValid only sees the new
            // value the next time some other change triggers a Validate pass.
            if (_hourlyRatesAreValid != value)
            {
                _hourlyRatesAreValid = value;
                FirePropertyChanged("HourlyRatesAreValid");
            }
        }
    }

    /// <summary>Gets the self and children are valid.</summary>
    public bool SelfAndChildrenAreValid
    {
        get
        {
            // Uses base.IsValid and not the overridden IsValid, so reading this property does not
            // run PropagateDialogValidation. All returns true for an empty member list. A null
            // user counts as valid. Only the selected hourly rate is checked here, not the other
            // entries in the rate list.
            if (_selectedHourlyRate != null)
            {
                return base.IsValid && _projectGroupMembers.All(m => m.SelfAndChildrenAreValid)
                               && (_user == null || _user.SelfAndChildrenAreValid) && _selectedHourlyRate.SelfAndChildrenAreValid;
            }
            return base.IsValid && _projectGroupMembers.All(m => m.SelfAndChildrenAreValid)
                           && (_user == null || _user.SelfAndChildrenAreValid);
        }
    }

    private bool _isAdministrativeMode;

    /// <summary>Gets or sets the is administrative mode.</summary>
    public bool IsAdministrativeMode
    {
        get { return _isAdministrativeMode; }
        set
        {
            if (_isAdministrativeMode == value)
                return;
            _isAdministrativeMode = value;
            Validate();
            FirePropertyChanged("IsAdministrativeMode");
        }
    }
#endregion

    #region IsValid

    private bool _isActive;

    /// <summary>Gets or sets the is active.</summary>
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            if (_isActive == value)
                return;
            _isActive = value;
            Validate();
            FirePropertyChanged("IsActive");
        }
    }

    private bool _isProjectAdministrator;

    /// <summary>Gets or sets the is project administrator.</summary>
    public bool IsProjectAdministrator
    {
        get
        {
            return _isProjectAdministrator;
        }
        set
        {
            if (_isProjectAdministrator == value)
                return;
            _isProjectAdministrator = value;
            Validate();
            FirePropertyChanged("IsProjectAdministrator");
        }
    }

    private string _rootPath;

    /// <summary>Gets or sets the root path.</summary>
    public string RootPath
    {
        get { return _rootPath; }
        set
        {
            if (_rootPath == value)
                return;
            _rootPath = value;
            Validate();
            FirePropertyChanged("RootPath");
        }
    }

    private EntityId _userId;

    /// <summary>Gets the user id.</summary>
    public EntityId UserId
    {
        get { return _userId; }
        private set
        {
            // The new value is stored even when no event is raised, so an id that differs only in
            // version replaces the old one silently. Changing from null to an id raises the event.
            // Changing between two ids raises it only when EqualsIgnoreVersion reports them as
            // different.
            EntityId oldValue = _userId;
            _userId = value;
            if ((oldValue == null && _userId != null)
                || (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)))
            {
                FirePropertyChanged("UserId");
            }
        }
    }
#endregion

    #region Constructor

    /// <summary>Initializes a new instance of the <see cref="ProjectUserDialogModel" /> class.</summary>
    public ProjectUserDialogModel()
    {
        // Callers get read-only wrappers over the private collections. Changes made through the
        // Create/Remove/Add helpers show up in these wrappers.
        ProjectGroupMembers =
            new ReadOnlyObservableCollection<ProjectUserDialogProjectGroupMemberViewModel>(
                _projectGroupMembers);
        ProfileRshps =
            new ReadOnlyObservableCollection<ProjectUserDialogProfileViewModel>(_profileRshps);
        HourlyRates =
            new ReadOnlyObservableCollection<ViewModel>(_hourlyRates);

        // Starts as true so that a new model has no "hourly rates invalid" error before any rate
        // handling has run.
        HourlyRatesAreValid = true;

        // Registers the three collections with the base class so that changes in their items can
        // be tracked; the handling itself lives in the base class.
        ObserveChildren(_projectGroupMembers);
        ObserveChildren(_profileRshps);
        ObserveChildren(_hourlyRates);
    }
    #endregion

    private void HourlyRatesCollectionChanged(object sender,
                                              NotifyCollectionChangedEventArgs e)
    {
        // Subscribed in CopyFromViewData. Every add, remove or reset in the rate list is forwarded
        // to HourlyRateService together with the current project currency unit.
        HourlyRateService.HourlyRatesCollectionChanged(this, _hourlyRates, e, ProjectCurrencyUnit);
    }

    #region IsDirty, IsValid

    /// <summary>Gets a value indicating whether this instance is valid.</summary>
    public override bool IsValid
    {
        get
        {
            // Reading IsValid has a side effect: PropagateDialogValidation runs before the base
            // result is returned.
            PropagateDialogValidation();
            return base.IsValid;
        }
    }

    #endregion


    #region Validate

    /// <summary>Validates this instance.</summary>
    protected override void Validate()
    {
        // Runs every property rule in a fixed order on each call, and each rule overwrites its own
        // error entry. ValidateProjectGroupMembers also sets ValidationErrorMessage, so that
        // message follows the member list after each pass.
        ValidateIsDisabled();
        ValidateRights();
        ValidateIsAdministrativeMode();
        ValidateIsActive();
        ValidateIsProjectAdministrator();
        ValidateRootPath();
        ValidateUserId();
        ValidateNote();
        ValidateTabPositionSettings();
        ValidateProjectGroupMembers();
        ValidateValidationErrorMessage();
        ValidateSelectedProjectGroup();
        ValidateIsReadOnly();
        ValidateProjectCurrencyUnit();
        ValidateProjectId();
        ValidateHourlyRates();
        ValidateInternalHourlyRateDefault();
        ValidateExternalHourlyRateDefault();
        ValidateSelectedHourlyRate();
        ValidateHourlyRatesAreValid();
        ValidateProfileRshps();
        ValidateSelectedProfileRshp();
        ValidateCanViewTimeRecordingReporting();
        ValidateAccessRightsId();
        ValidateElement();
        ValidateExportImportRights();
        ValidateOverrideExportImportRights();
        ValidateInheritedRights();
        ValidateIsCurrentUserEdit();
        ValidateUser();
        ValidateProjectUsersView();
        ValidateProductExportImportAllRights();
    }
    #endregion

    #region Validation Methods

    private void ValidateIsDisabled()
    {
        // The message stays null, so this rule only clears any error recorded for IsDisabled. The
        // other rules below that keep a null message work the same way for their own property.
        string validationMessage = null;

        SetValidationError("IsDisabled", validationMessage);
    }

    private void ValidateRights()
    {
        string validationMessage = null;

        SetValidationError("Rights", validationMessage);
    }

    #endregion

    /// <summary>Copies to view model.</summary>
    /// <param name="viewData">The view data.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var data = (ProjectUserDialogData) viewData;

        // Each assignment goes through its setter, so every one of them triggers a full Validate
        // pass and a change notification. UserId uses its private setter, which notifies only when
        // the id identity changes.
        IsDisabled = data.IsDisabled;
        Rights = data.Rights;
        IsAdministrativeMode = data.IsAdministrativeMode;
        IsActive = data.IsActive;
        IsProjectAdministrator = data.IsProjectAdministrator;
        RootPath = data.RootPath;
        Note = data.Note;
        TabPositionSettings = data.TabPositionSettings;
        ProjectCurrencyUnit = data.ProjectCurrencyUnit;
        ProjectId = data.ProjectId;
        InternalHourlyRateDefault = data.InternalHourlyRateDefault;
        ExternalHourlyRateDefault = data.ExternalHourlyRateDefault;
        CanViewTimeRecordingReporting = data.CanViewTimeRecordingReporting;
        AccessRightsId = data.AccessRightsId;
        ExportImportRights = data.ExportImportRights;
        OverrideExportImportRights = data.OverrideExportImportRights;
        InheritedRights = data.InheritedRights;
        IsCurrentUserEdit = data.IsCurrentUserEdit;
        UserId = data.UserId;

        // The collections are filled after the scalar properties, so ProjectCurrencyUnit is
        // already set when the rates are configured further down.
        _projectGroupMembers.CopyFromViewDataCollection(this, data.ProjectGroupMembers);
        _profileRshps.CopyFromViewDataCollection(this, data.ProfileRshps);

        // ViewModelFactory.GetOrCreate supplies the child view model for the given data. When the
        // data has no element or user, the property is set to null.
        Element = data.Element != null
                      ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element)
                      : null;
        User = data.User != null
                   ? ViewModelFactory.GetOrCreate<ProjectUserDialogUserViewModel>(this, data.User)
                   : null;

        // The rate list is typed as ViewData/ViewModel and not as the hourly-rate types, so the
        // copy is not limited to one concrete rate class.
        _hourlyRates.CopyFromViewDataCollection<ViewData>(this, data.HourlyRates);

        // Local date at midnight, compared below with each rate's validity range.
        var today = DateTime.Now.Date;

        // The handlers are attached only after the initial copy, so filling the list above does
        // not reach HourlyRateService through these events. The Observe call reacts only to
        // ValidFromDate and ValidToDate changes on the items.
        _hourlyRates.CollectionChanged += HourlyRatesCollectionChanged;
        _hourlyRates.Observe(
            this,
            (sender, e) => HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true),
            ["ValidFromDate", "ValidToDate"]);
        // Runs the rate handling once explicitly, because the copy above happened before the
        // handlers were attached.
        HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true);

        // Selects the first rate whose range contains today. A missing ValidFrom counts as open
        // toward the past and a missing ValidTo as open toward the future. Example: ranges [Jan
        // 1–Jun 30] and [Jul 1–open] with today in August select the second rate. If no range
        // matches, the first rate is selected.
        HourlyRateViewModel selectedHourlyRate =
            _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault(h => h.ValidFromDate.GetValueOrDefault(DateTime.MinValue) <= today && h.ValidToDate.GetValueOrDefault(DateTime.MaxValue) >= today)
            ?? (_hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault());
        // With no rates at all, SelectedHourlyRate keeps whatever value it had before.
        if (selectedHourlyRate != null)
        {
            SelectedHourlyRate = selectedHourlyRate;
        }

        // The foreach casts every entry to HourlyRateViewModel, so the list is expected to hold
        // only that type at this point. Each rate gets the project's currency unit and is marked
        // clean, so that loading does not count as an edit.
        foreach (HourlyRateViewModel hourlyRate in _hourlyRates)
        {
            hourlyRate.ProjectCurrencyUnit = ProjectCurrencyUnit;
            hourlyRate.IsDirty = false;
        }

        // Loaded from ExportImportRightsService and not from the view data, so CopyToViewData does
        // not write it back.
        ProductExportImportAllRights = ExportImportRightsService.GetProductExportImportRights();

        // reset at the end
        IsDirty = false;
    }

    /// <summary>Copies to view data.</summary>
    /// <param name="viewData">The view data.</param>
    protected override void CopyToViewData(ViewData viewData)
    {
        // Writes the editable state back into the given data object. ProjectId,
        // ProjectCurrencyUnit, IsAdministrativeMode and IsCurrentUserEdit are only read in, never
        // written here.
        var data = (ProjectUserDialogData) viewData;

        data.IsDisabled = IsDisabled;
        data.Rights = Rights;
        data.IsActive = IsActive;
        data.IsProjectAdministrator = IsProjectAdministrator;
        data.RootPath = RootPath;
        data.Note = Note;
        data.InternalHourlyRateDefault = InternalHourlyRateDefault;
        data.ExternalHourlyRateDefault = ExternalHourlyRateDefault;
        data.CanViewTimeRecordingReporting = CanViewTimeRecordingReporting;
        data.AccessRightsId = AccessRightsId;
        data.UserId = UserId;

        data.ProjectGroupMembers = _projectGroupMembers.GetViewDataCollection<ProjectUserDialogProjectGroupMemberViewData>();
        data.ProfileRshps = _profileRshps.GetViewDataCollection<ProjectUserDialogProfileViewData>();

        // Null children produce null data entries, matching how CopyFromViewData reads them.
        data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
        data.User = User != null ? User.GetViewData<ProjectUserDialogUserViewData>() : null;

        data.TabPositionSettings = TabPositionSettings;
        data.HourlyRates = _hourlyRates.GetViewDataCollection<ViewData>();
        // Stores the effective rights: the model's own ExportImportRights when
        // OverrideExportImportRights is true, otherwise InheritedRights. For example, with
        // override off, the inherited value is written even if ExportImportRights holds something
        // else. Both source values are written as well, so the data keeps the override flag and
        // the inherited value.
        data.ExportImportRights = OverrideExportImportRights
                                      ? ExportImportRights
                                      : InheritedRights;
        data.OverrideExportImportRights = OverrideExportImportRights;
        data.InheritedRights = InheritedRights;
    }

    /// <summary>Gets the observed entity ids.</summary>
    /// <returns>The entity ids.</returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        // Yields up to four ids in a fixed order (own entity, user, project, access rights),
        // skipping any that are null. Because this is an iterator, the ids are read when the
        // sequence is enumerated, not when the method is called.
        if (EntityId != null)
        {
            yield return EntityId;
        }

        if (UserId != null)
        {
            yield return UserId;
        }

        if (ProjectId != null)
        {
            yield return ProjectId;
        }

        if (AccessRightsId != null)
        {
            yield return AccessRightsId;
        }
    }

    #region NotifyPropertyChanged Implementation

    /// <summary>Validates the is administrative mode.</summary>
    private void ValidateIsAdministrativeMode()
    {
        string validationMessage = null;

        SetValidationError("IsAdministrativeMode", validationMessage);
    }

    #endregion

    #region NotifyPropertyChanged Implementation

    /// <summary>Validates the is active.</summary>
    private void ValidateIsActive()
    {
        string validationMessage = null;

        SetValidationError("IsActive", validationMessage);
    }

    /// <summary>Validates the is project administrator.</summary>
    private void ValidateIsProjectAdministrator()
    {
        string validationMessage = null;

        SetValidationError("IsProjectAdministrator", validationMessage);
    }

    /// <summary>Validates the root path.</summary>
    private void ValidateRootPath()
    {
        string validationMessage = null;

        SetValidationError("RootPath", validationMessage);
    }

    /// <summary>Validates the user id.</summary>
    private void ValidateUserId()
    {
        string validationMessage = null;

        SetValidationError("UserId", validationMessage);
    }

    #endregion

    #region NotifyPropertyChanged Implementation

    private string _tabPositionSettings;

    /// <summary>Gets or sets the tab position settings.</summary>
    public string TabPositionSettings
    {
        get
        {
            return _tabPositionSettings;
        }
        set
        {
            if (_tabPositionSettings == value)
                return;
            _tabPositionSettings = value;
            Validate();
            FirePropertyChanged("TabPositionSettings");
        }
    }

    private string _note;

    /// <summary>Gets or sets the note.</summary>
    public string Note
    {
        get
        {
            return _note;
        }
        set
        {
            if (_note == value)
                return;
            _note = value;
            Validate();
            FirePropertyChanged("Note");
        }
    }

    private string _validationErrorMessage;

    /// <summary>Gets or sets the validation error message.</summary>
    public string ValidationErrorMessage
    {
        get
        {
            return _validationErrorMessage;
        }
        set
        {
            if (_validationErrorMessage != value)
            {
                _validationErrorMessage = value;
                FirePropertyChanged("ValidationErrorMessage");
            }
        }
    }

    /// <summary>Validates the tab position settings.</summary>
    private void ValidateTabPositionSettings()
    {
        string validationMessage = null;

        SetValidationError("TabPositionSettings", validationMessage);
    }

    /// <summary>Validates the note.</summary>
    private void ValidateNote()
    {
        string validationMessage = null;

        SetValidationError("Note", validationMessage);
    }

    #region NotifyPropertyChanged Implementation

    /// <summary>
    /// The private, editable side of ProjectGroupMembers. It is readonly, so the wrapper created in
    /// the constructor always points to this instance.
    /// </summary>
    private readonly ViewModelCollection<ProjectUserDialogProjectGroupMemberViewModel> _projectGroupMembers =
        new ViewModelCollection<ProjectUserDialogProjectGroupMemberViewModel>();

    /// <summary>Gets the project group members list.</summary>
    public ReadOnlyObservableCollection<ProjectUserDialogProjectGroupMemberViewModel>
        ProjectGroupMembers { get; private set; }

    /// <summary>Creates a new ProjectGroupMembers Item.</summary>
    /// <param name="localInitialization">If True the ViewModel will be initialized localy, otherwise from the
    /// PT-Backend.</param>
    /// <returns>The ViewModel for the new Item</returns>
    public ProjectUserDialogProjectGroupMemberViewModel
        CreateItemInProjectGroupMembers(bool localInitialization)
    {
        ProjectUserDialogProjectGroupMemberViewModel item;

        // A local item is created directly and initialized against this model's EntityId.
        // Otherwise ViewModelService builds it with the argument 0. In both cases the item is
        // added with this model as owner.
        if (localInitialization)
        {
            item = new ProjectUserDialogProjectGroupMemberViewModel();
            item.InitNew(EntityId, this);
        }
        else
        {
            item =
                ViewModelService.InitViewModel<ProjectUserDialogProjectGroupMemberViewModel>(this, 0);
        }

        _projectGroupMembers.Add(this, item);

        return item;
    }

    /// <summary>Removes the item from ProjectGroupMembers.</summary>
    /// <param name="item">Item from type ProjectUserDialogProjectGroupMemberViewModel.</param>
    public void RemoveItemFromProjectGroupMembers(
        ProjectUserDialogProjectGroupMemberViewModel item)
    {
        // Removing an item raises the collection change, but the new list is not validated until
        // the next Validate pass.
        _projectGroupMembers.Remove(item);
    }

    /// <summary>Selected Project Group</summary>
    private ProjectUserDialogProjectGroupMemberViewModel _selectedProjectGroup;

    #endregion

    /// <summary>Gets or sets the selected project group.</summary>
    public ProjectUserDialogProjectGroupMemberViewModel SelectedProjectGroup
    {
        get
        {
            return _selectedProjectGroup;
        }
        set
        {
            // Changing the selection only raises PropertyChanged; it does not re-run validation.
            // The same holds for SelectedProfileRshp and SelectedHourlyRate.
            if (_selectedProjectGroup == value)
                return;

            _selectedProjectGroup = value;

            FirePropertyChanged("SelectedProjectGroup");
        }
    }

    /// <summary>Selected Profile</summary>
    private ProjectUserDialogProfileViewModel _selectedProfileRshp;

    /// <summary>Gets or sets the selected profile.</summary>
    public ProjectUserDialogProfileViewModel SelectedProfileRshp
    {
        get
        {
            return _selectedProfileRshp;
        }
        set
        {
            if (_selectedProfileRshp == value)
                return;

            _selectedProfileRshp = value;

            FirePropertyChanged("SelectedProfileRshp");
        }
    }

    /// <summary>Validates the project group members.</summary>
    private void ValidateProjectGroupMembers()
    {
        string validationMessage = null;

        // An empty member list, like an empty sum, leaves ValidationErrorMessage cleared.
        if (_projectGroupMembers != null && _projectGroupMembers.Any())
        {
            // The relative availabilities of all members must not add up to more than 1.0. For
            // example, 0.6 + 0.5 = 1.1 sets the localized error on both ValidationErrorMessage and
            // the ProjectGroupMembers entry, while 0.5 + 0.5 = 1.0 passes.
            if (_projectGroupMembers.Sum(m => m.RelativeAvailability) > 1.0)
            {
                ValidationErrorMessage =
                    validationMessage =
                    LocalizationService.Localize(
                        "ProjectGroupMember_Validation_RelativeAvailabilitySumOutOfBounds");
            }
            else
            {
                ValidationErrorMessage = null;
            }
        }
        else
        {
            ValidationErrorMessage = null;
        }

        SetValidationError("ProjectGroupMembers", validationMessage);
    }

    /// <summary>Gets the children.</summary>
    /// <returns>The children list.</returns>
    protected override List<ViewModel> GetChildren()
    {
        // Extends the base list with every member, every profile, the element, the user and every
        // hourly rate. The element and user are added even when they are null, so the list may
        // contain null entries.
        List<ViewModel> children = base.GetChildren();
        children.AddRange(_projectGroupMembers.Cast<ViewModel>());
        children.AddRange(_profileRshps.Cast<ViewModel>());
        children.Add(_element);
        children.Add(_user);
        children.AddRange(_hourlyRates);
        return children;
    }

    /// <summary>Add view model as child to another view model.</summary>
    /// <param name="childViewModel">The child view model.</param>
    /// <param name="propertyName">Name of the target property (Associated/Part... {order index}.</param>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        // Routes a child to the collection or field named by propertyName; unknown names go to the
        // base class. The element and user are assigned to their fields directly, bypassing the
        // setters, so neither Validate nor PropertyChanged runs for them here. The casts throw if
        // the child has the wrong type.
        if (propertyName == "ProjectGroupMembers")
        {
            _projectGroupMembers.Add((ProjectUserDialogProjectGroupMemberViewModel) childViewModel);
        }
        else if (propertyName == "ProfileRshps")
        {
            _profileRshps.Add((ProjectUserDialogProfileViewModel) childViewModel);
        }
        else if (propertyName == "Element")
        {
            _element = (ElementStateViewModel) childViewModel;
        }
        else if (propertyName == "User")
        {
            _user = (ProjectUserDialogUserViewModel) childViewModel;
        }
        else if (propertyName == "HourlyRates")
        {
            _hourlyRates.Add(childViewModel);
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        // Runs for every branch, including the base fallback, so every child added this way gets
        // this model as its parent.
        childViewModel.SetParentViewModel(this);
    }

    /// <summary>Validates the validation error message.</summary>
    private void ValidateValidationErrorMessage()
    {
        string validationMessage = null;

        SetValidationError("ValidationErrorMessage", validationMessage);
    }

    /// <summary>Validates the selected project group.</summary>
    private void ValidateSelectedProjectGroup()
    {
        string validationMessage = null;

        SetValidationError("SelectedProjectGroup", validationMessage);
    }

    #region IsReadOnly Property

    private bool _isReadOnly;

    /// <summary>Gets or sets if this item is read-only.</summary>
    public bool IsReadOnly
    {
        get
        {
            return _isReadOnly;
        }
        set
        {
            // Read-only state is not a validated property; it only raises PropertyChanged.
            if (_isReadOnly != value)
            {
                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }
    }

    /// <summary>Validates the is read only.</summary>
    private void ValidateIsReadOnly()
    {
        string validationMessage = null;
        SetValidationError("IsReadOnly", validationMessage);
    }
    #endregion

    private string _projectCurrencyUnit;

    /// <summary>Gets or sets the project currency unit.</summary>
    public string ProjectCurrencyUnit
    {
        get
        {
            return _projectCurrencyUnit;
        }
        // Only code in the same assembly can set this. The setter raises PropertyChanged without
        // running Validate. Rates already in the list keep their unit until CopyFromViewData or
        // the collection handler assigns a new one.
        internal set
        {
            if (_projectCurrencyUnit != value)
            {
                _projectCurrencyUnit = value;
                FirePropertyChanged("ProjectCurrencyUnit");
            }
        }
    }

    private EntityId _projectId;

    /// <summary>Gets or sets the project id.</summary>
    public EntityId ProjectId
    {
        get
        {
            return _projectId;
        }
        // Uses the same identity check as UserId: the value is always stored, and the event is
        // raised only when EqualsIgnoreVersion reports a different id or the value goes from null
        // to an id.
        internal set
        {
            EntityId oldValue = _projectId;
            _projectId = value;
            if ((oldValue == null && _projectId != null)
                || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId)))
            {
                FirePropertyChanged("ProjectId");
            }
        }
    }

    /// <summary>
    /// Typed as ViewModel so that it can hold any view model child. The HourlyRates wrapper created
    /// in the constructor wraps this instance.
    /// </summary>
    private ViewModelCollection<ViewModel> _hourlyRates = new ViewModelCollection<ViewModel>();

    /// <summary>Gets the hourly rates list.</summary>
    public ReadOnlyObservableCollection<ViewModel> HourlyRates
    {
        get;
        private set;
    }

    private void ValidateProjectCurrencyUnit()
    {
        string validationMessage = null;

        SetValidationError("ProjectCurrencyUnit", validationMessage);
    }

    private void ValidateProjectId()
    {
        string validationMessage = null;

        SetValidationError("ProjectId", validationMessage);
    }

    private void ValidateHourlyRates()
    {
        string validationMessage = null;

        SetValidationError("HourlyRates", validationMessage);
    }

    /// <summary>Adds to HourlyRates.</summary>
    /// <param name="childViewModel">The childViewModel.</param>
    public void AddHourlyRate(ViewModel childViewModel)
    {
        // Goes through AddChild, so the rate is parented to this model, and the CollectionChanged
        // handler (if already attached) forwards the change to HourlyRateService.
        AddChild(childViewModel, "HourlyRates");
    }

    /// <summary>Removes from HourlyRates.</summary>
    /// <param name="childViewModel">The childViewModel.</param>
    public void RemoveHourlyRate(ViewModel childViewModel)
    {
        // Removal is handed to HourlyRateService instead of removing the item from the list here.
        HourlyRateService.RemoveHourlyRate(
            this, _hourlyRates, childViewModel);
    }

    /// <summary>Gets or sets the selected Hourly Rate.</summary>
    private HourlyRateViewModel _selectedHourlyRate;

    /// <summary>Gets or sets the selected Hourly Rate.</summary>
    public HourlyRateViewModel SelectedHourlyRate
    {
        get
        {
            return _selectedHourlyRate;
        }
        set
        {
            if (_selectedHourlyRate == value)
                return;

            _selectedHourlyRate = value;

            FirePropertyChanged("SelectedHourlyRate");
        }
    }

    private HourlyRateDefaultKind _internalHourlyRateDefault;

    /// <summary>Gets or sets the internal hourly rate default.</summary>
    public HourlyRateDefaultKind InternalHourlyRateDefault
    {
        get { return _internalHourlyRateDefault; }
        set
        {
            if (_internalHourlyRateDefault == value)
                return;
            _internalHourlyRateDefault = value;
            Validate();
            FirePropertyChanged("InternalHourlyRateDefault");
        }
    }

    /// <summary>Gets the internal hourly rate defaults.</summary>
    public IEnumerable<HourlyRateDefaultKind> InternalHourlyRateDefaults
    {
        // Returns every defined value of the enum, sorted by underlying value, for use as a choice
        // list. ExternalHourlyRateDefaults below returns the same sequence.
        get { return Enum.GetValues(typeof(HourlyRateDefaultKind)).Cast<HourlyRateDefaultKind>(); }
    }

    private HourlyRateDefaultKind _externalHourlyRateDefault;

    /// <summary>Gets or sets the external hourly rate default.</summary>
    public HourlyRateDefaultKind ExternalHourlyRateDefault
    {
        get { return _externalHourlyRateDefault; }
        set
        {
            if (_externalHourlyRateDefault == value)
                return;
            _externalHourlyRateDefault = value;
            Validate();
            FirePropertyChanged("ExternalHourlyRateDefault");
        }
    }

    /// <summary>Gets the external hourly rate defaults.</summary>
    public IEnumerable<HourlyRateDefaultKind> ExternalHourlyRateDefaults
    {
        get { return Enum.GetValues(typeof(HourlyRateDefaultKind)).Cast<HourlyRateDefaultKind>(); }
    }

    /// <summary>Validates the internal hourly rate default.</summary>
    private void ValidateInternalHourlyRateDefault()
    {
        string validationMessage = null;

        SetValidationError("InternalHourlyRateDefault", validationMessage);
    }

    /// <summary>Validates the external hourly rate default.</summary>
    private void ValidateExternalHourlyRateDefault()
    {
        string validationMessage = null;

        SetValidationError("ExternalHourlyRateDefault", validationMessage);
    }

    /// <summary>Validates the selected hourly rate.</summary>
    private void ValidateSelectedHourlyRate()
    {
        string validationMessage = null;

        SetValidationError("SelectedHourlyRate", validationMessage);
    }

    /// <summary>Gets a value indicating whether this instance is project scope.</summary>
    public bool IsProjectScope
    {
        get
        {
            // Always true for this model; the property carries no state.
            return true;
        }
    }

    #endregion

    #region Validation rules

    /// <summary>Validates the hourly rates are valid.</summary>
    private void ValidateHourlyRatesAreValid()
    {
        string validationMessage = null;

        // The error is recorded only while HourlyRatesAreValid is false. Because that setter does
        // not validate, the error appears or disappears only with the next Validate pass.
        if (!HourlyRatesAreValid)
        {
            // The boolean arguments are passed to LocalizationManager as they stand; their meaning
            // is defined there.
            validationMessage =
                LocalizationManager.Instance.LocalizeString(
                    "Hourly_Rates_Invalid_Message",
                    true,
                    false,
                    false);
        }

        SetValidationError("HourlyRatesAreValid", validationMessage);
    }

    #endregion

    #region NotifyPropertyChanged Implementation

    private readonly ViewModelCollection<ProjectUserDialogProfileViewModel> _profileRshps =
        new ViewModelCollection<ProjectUserDialogProfileViewModel>();

    /// <summary>Gets the profile rshps list.</summary>
    public ReadOnlyObservableCollection<ProjectUserDialogProfileViewModel> ProfileRshps { get; private set; }

    /// <summary>Creates a new ProfileRshps Item.</summary>
    /// <param name="localInitialization">If True the ViewModel will be initialized localy, otherwise from the
    /// PT-Backend.</param>
    /// <returns>The ViewModel for the new Item</returns>
    public ProjectUserDialogProfileViewModel CreateItemInProfileRshps(bool localInitialization)
    {
        ProjectUserDialogProfileViewModel item;

        if (localInitialization)
        {
            item = new ProjectUserDialogProfileViewModel();
            item.InitNew(EntityId, this);
        }
        else
        {
            item = ViewModelService.InitViewModel<ProjectUserDialogProfileViewModel>(this, 0);
        }

        _profileRshps.Add(this, item);

        return item;
    }

    /// <summary>Removes the item from ProfileRshps.</summary>
    /// <param name="item">Item from type ProjectUserDialogProfileViewModel.</param>
    public void RemoveItemFromProfileRshps(ProjectUserDialogProfileViewModel item)
    {
        _profileRshps.Remove(item);
    }

    #endregion

    #region NotifyPropertyChanged Implementation

    /// <summary>Validates the profile rshps.</summary>
    private void ValidateProfileRshps()
    {
        string validationMessage = null;

        SetValidationError("ProfileRshps", validationMessage);
    }

    #endregion

    #region NotifyPropertyChanged Implementation

    /// <summary>Validates the selected profile rshp.</summary>
    private void ValidateSelectedProfileRshp()
    {
        string validationMessage = null;

        SetValidationError("SelectedProfileRshp", validationMessage);
    }

    #endregion

    #region NotifyPropertyChanged Implementation

    private bool _canViewTimeRecordingReporting;

    /// <summary>Gets or sets the User has reporting rights for times bookings.</summary>
    public bool CanViewTimeRecordingReporting
    {
        get { return _canViewTimeRecordingReporting; }
        set
        {
            if (_canViewTimeRecordingReporting == value)
                return;
            _canViewTimeRecordingReporting = value;
            Validate();
            FirePropertyChanged("CanViewTimeRecordingReporting");
        }
    }

    private EntityId _accessRightsId;

    /// <summary>Gets or sets the access rights id.</summary>
    public EntityId AccessRightsId
    {
        get
        {
            return _accessRightsId;
        }
        set
        {
            // Unlike the other setters, this one stores the value and runs Validate even when the
            // id is unchanged. Only the PropertyChanged event is gated by the EqualsIgnoreVersion
            // identity check.
            EntityId oldValue = _accessRightsId;
            _accessRightsId = value;
            Validate();
            if ((oldValue == null && _accessRightsId != null)
                || (oldValue != null && !oldValue.EqualsIgnoreVersion(_accessRightsId)))
            {
                FirePropertyChanged("AccessRightsId");
            }
        }
    }

    /// <summary>Validates the CanViewTimeRecordingReporting.</summary>
    private void ValidateCanViewTimeRecordingReporting()
    {
        string validationMessage = null;

        SetValidationError("CanViewTimeRecordingReporting", validationMessage);
    }

    /// <summary>Validates the AccessRightsId</summary>
    private void ValidateAccessRightsId()
    {
        string validationMessage = null;

        SetValidationError("AccessRightsId", validationMessage);
    }
    #endregion

    #region NotifyPropertyChanged Implementation

    /// <summary>Gets the view context.</summary>
    public string ViewContext
    {
        // A fixed context name for this dialog; it does not depend on any state.
        get { return "ProjectUserDialog"; }
    }

    private ElementStateViewModel _element;

    /// <summary>Gets or sets the element.</summary>
    public ElementStateViewModel Element
    {
        get
        {
            return _element;
        }
        set
        {
            if (_element == value)
                return;

            // A non-null element is parented to this model before validation and notification run.
            // Setting null only clears the field.
            _element = value;
            if (_element != null)
            {
                _element.SetParentViewModel(this);
            }

            Validate();
            FirePropertyChanged("Element");
        }
    }

    /// <summary>Validates the element.</summary>
    private void ValidateElement()
    {
        string validationMessage = null;

        SetValidationError("Element", validationMessage);
    }

    private ExportImportRights _exportImportRights;

    /// <summary>Gets the the export/import right.</summary>
    public ExportImportRights ExportImportRights
    {
        get
        {
            return _exportImportRights;
        }
        set
        {
            // Edited only when OverrideExportImportRights is true, as far as saving is concerned:
            // CopyToViewData writes InheritedRights otherwise.
            if (_exportImportRights == value)
                return;
            _exportImportRights = value;
            Validate();
            FirePropertyChanged("ExportImportRights");
        }
    }

    private bool _overrideExportImportRights;

    /// <summary>Gets or sets if the Export import rights are overriden.</summary>
    public bool OverrideExportImportRights
    {
        get
        {
            return _overrideExportImportRights;
        }
        set
        {
            if (_overrideExportImportRights == value)
                return;
            _overrideExportImportRights = value;
            Validate();
            FirePropertyChanged("OverrideExportImportRights");
        }
    }

    private ExportImportRights _inheritedRights;

    /// <summary>Gets inherited rights.</summary>
    public ExportImportRights InheritedRights
    {
        get
        {
            return _inheritedRights;
        }
        set
        {
            if (_inheritedRights == value)
                return;
            _inheritedRights = value;
            Validate();
            FirePropertyChanged("InheritedRights");
        }
    }

    /// <summary>Validates the export import rights.</summary>
    private void ValidateExportImportRights()
    {
        string validationMessage = null;

        SetValidationError("ExportImportRights", validationMessage);
    }

    /// <summary>Validates the inherited rights.</summary>
    private void ValidateInheritedRights()
    {
        string validationMessage = null;

        SetValidationError("InheritedRights", validationMessage);
    }

    private bool _isCurrentUserEdit;

    /// <summary>Gets or sets the is current user edit.</summary>
    public bool IsCurrentUserEdit
    {
        get
        {
            return _isCurrentUserEdit;
        }
        set
        {
            if (_isCurrentUserEdit == value)
                return;
            _isCurrentUserEdit = value;
            Validate();
            FirePropertyChanged("IsCurrentUserEdit");
        }
    }

    ProjectUserDialogUserViewModel _user;
    /// <summary>Gets or sets the user.</summary>
    public ProjectUserDialogUserViewModel User
    {
        get
        {
            return _user;
        }
        set
        {
            if (_user == value)
                return;

            // Like Element, a new non-null user is parented here, and it then takes part in
            // SelfAndChildrenAreValid.
            _user = value;
            if (_user != null)
            {
                _user.SetParentViewModel(this);
            }

            Validate();
            FirePropertyChanged("User");
        }
    }

    /// <summary>Gets the project users view.</summary>
    public ProjectUsersViewModel ProjectUsersView { get; internal set; }

    /// <summary>Validates the is current user edit.</summary>
    private void ValidateIsCurrentUserEdit()
    {
        string validationMessage = null;

        SetValidationError("IsCurrentUserEdit", validationMessage);
    }

    /// <summary>Validates the user.</summary>
    private void ValidateUser()
    {
        string validationMessage = null;

        SetValidationError("User", validationMessage);
    }

    /// <summary>Validates the project users view.</summary>
    private void ValidateProjectUsersView()
    {
        string validationMessage = null;

        SetValidationError("ProjectUsersView", validationMessage);
    }
    #endregion

    /// <summary>Validates the OverrideExportImportRights property.</summary>
    private void ValidateOverrideExportImportRights()
    {
        string validationMessage = null;

        SetValidationError("OverrideExportImportRights", validationMessage);
    }

    /// <summary>Contains the ExportImportRights for all products</summary>
    private ExportImportRights _productExportImportAllRights;

    /// <summary>Gets or sets the ExportImportRights for all products.</summary>
    public ExportImportRights ProductExportImportAllRights
    {
        get { return _productExportImportAllRights; }
        set
        {
            // Set from ExportImportRightsService at the end of CopyFromViewData. The setter only
            // notifies; it does not run Validate.
            if (_productExportImportAllRights == value)
                return;

            _productExportImportAllRights = value;
            FirePropertyChanged("ProductExportImportAllRights");
        }
    }

    private void ValidateProductExportImportAllRights()
    {
        string validationMessage = null;

        SetValidationError("ProductExportImportAllRights", validationMessage);
    }
}
