/*
 * Holds the editable state of one cost center dialog and exchanges it with CostCenterDialogData
 * through CopyFromViewData and CopyToViewData. That state is two flags, a name, a short name and a
 * list of user entry child view models. Each logged property setter reruns the whole Validate pass
 * before raising its change notification, so every field's error is recomputed on any edit. Only
 * Name and ShortName have real checks: blank or whitespace values, and values CostCenterHelper
 * reports as taken, with a different message when Version is not 0. Child entries live in a
 * private collection behind a read-only wrapper and enter through CreateItemInCostCenterResources
 * or AddChild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// The Copy methods cast the incoming ViewData to CostCenterDialogData, so passing any other
    /// data type throws an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(CostCenterDialogData))]
    public class CostCenterDialogModel : ValidatingViewModel
    {
        public CostCenterDialogModel()
        {
            // The wrapper is built once over the private collection and reflects its later
            // additions and removals, so callers see changes without being able to edit the list.
            CostCenterResources = new ReadOnlyObservableCollection<CostCenterUserEntryViewModel>(_costCenterResources);
            // Name and ShortName are still null here, so both get their "is empty" error and the
            // dialog starts invalid until both are filled.
            Validate();
            ObserveChildren(_costCenterResources);
        }

        public bool AssignUsersAutomatically
        {
            get { return _assignUsersAutomatically; }
            set
            {
                // Assigning an equal value does nothing, so no logging, validation or notification
                // happens for repeated assignments.
                if (_assignUsersAutomatically != value)
                {
                    Log.DebugModelField(_assignUsersAutomatically, value);
                    _assignUsersAutomatically = value;
                    // Validation runs before the notification, so anything reacting to the change
                    // already sees the updated errors.
                    Validate();
                    FirePropertyChanged("AssignUsersAutomatically");
                }
            }
        }

        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                if (_isDisabled != value)
                {
                    Log.DebugModelField(_isDisabled, value);
                    _isDisabled = value;
                    Validate();
                    FirePropertyChanged("IsDisabled");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // String != compares by value, so "Sales" to "Sales " still counts as a change and
                // revalidates.
                if (_name != value)
                {
                    Log.DebugModelField(_name, value);
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public CostCentersViewModel CostCentersView { get; set; }

        public bool IsAdministrativeMode
        {
            // Recomputed on every read; false while CostCentersView is unset. No change
            // notification is raised for it here.
            get { return CostCentersView != null && CostCentersView.IsAdministrativeMode; }
        }

        public bool IsReadOnly
        {
            // Unlike the editable fields, this setter neither logs nor revalidates.
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        public IEnumerable<CostCenterUserEntryViewModel> SelectedUsers
        {
            get { return _selectedUsers; }
            set
            {
                // Compared by reference, so a new sequence with the same users still raises a
                // notification.
                if (_selectedUsers != value)
                {
                    _selectedUsers = value;
                    FirePropertyChanged("SelectedUsers");
                }
            }
        }

        /// <summary>
        /// Each check hands SetValidationError either null or a message for its own property name;
        /// only the Name and ShortName checks can produce a message.
        /// </summary>
        protected override void Validate()
        {
            ValidateAssignUsersAutomatically();
            ValidateIsDisabled();
            ValidateName();
            ValidateCostCenterResources();
            ValidateCostCentersView();
            ValidateIsReadOnly();
            ValidateSelectedUsers();
            ValidateShortName();
            ValidateValidationErrorMessage();
        }

        private void ValidateAssignUsersAutomatically()
        {
            string errMessage = null;
            SetValidationError("AssignUsersAutomatically", errMessage);
        }

        private void ValidateIsDisabled()
        {
            string errMessage = null;
            SetValidationError("IsDisabled", errMessage);
        }

        private void ValidateName()
        {
            string errMessage = null;
            // The Trim test catches whitespace-only input: "   " trims to "" and is treated as
            // empty.
            if (String.IsNullOrEmpty(_name) || String.IsNullOrEmpty(_name.Trim()))
            {
                errMessage = LocalizationService.Localize("CostCenterDialog_Validation_NameIsEmpty");
            }
            else if (CostCenterHelper.NameAlreadyExists(this, _name) && Version == 0) //Version == 0 -> Adding new CostCenter
            {
                // Example: name "Sales" already in use and Version 0 gives the "already exists"
                // message with "Sales" as {0}. The helper is called before Version is tested, so
                // on an edit it is called again by the next branch.
                errMessage = string.Format(LocalizationService.Localize("_MESSAGE_|CostCenterDialog_Exception_CostCenterNameAlreadyExists|{0}"), _name);
            }
            else if (CostCenterHelper.NameAlreadyExists(this, _name))
            {
                // Reached when Version is not 0, that is an edit, and the helper still reports the
                // name as taken; the Edit variant of the message is used.
                errMessage = string.Format(LocalizationService.Localize("_MESSAGE_|CostCenterDialog_Exception_Edit_CostCenterNameAlreadyExists|{0}"), _name);
            }

            // A null message is passed when no branch matched.
            SetValidationError("Name", errMessage);
        }

        /// <summary>
        /// Values go through the property setters, so each assignment logs and triggers a full
        /// Validate. Name is set before ShortName, so during the Name pass ShortName still holds
        /// its previous value.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CostCenterDialogData data = (CostCenterDialogData) viewData;

            AssignUsersAutomatically = data.AssignUsersAutomatically;
            IsDisabled = data.IsDisabled;
            Name = data.Name;
            ShortName = data.ShortName;

            // The child entries are loaded last, after the scalar validation passes above.
            _costCenterResources.CopyFromViewDataCollection<CostCenterUserEntryViewData>(this,
                data.CostCenterResources);
        }

        /// <summary>
        /// Only the two flags, the two names and the resource entries are written back; IsReadOnly,
        /// SelectedUsers and ValidationErrorMessage stay on the model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CostCenterDialogData data = (CostCenterDialogData) viewData;
            data.AssignUsersAutomatically = AssignUsersAutomatically;
            data.IsDisabled = IsDisabled;
            data.Name = Name;
            data.ShortName = ShortName;
            data.CostCenterResources = _costCenterResources.GetViewDataCollection<CostCenterUserEntryViewData>();
        }

        /// <summary>
        /// Yields nothing when EntityId is null, otherwise exactly that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            // The resource entries are appended to whatever the base class returns, so walks over
            // the children reach them too.
            list.AddRange(_costCenterResources.Cast<ViewModel>());  //CostCenterResources
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name must match exactly; any other name goes to the base class. The
            // parent link below is set in both branches.
            if (propertyName == "CostCenterResources") //CostCenterResources
                _costCenterResources.Add((CostCenterUserEntryViewModel) childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        private void ValidateCostCenterResources()
        {
            string errMessage = null;
            SetValidationError("CostCenterResources", errMessage);
        }

        public ReadOnlyObservableCollection<CostCenterUserEntryViewModel> CostCenterResources { get; private set; }

        public CostCenterUserEntryViewModel CreateItemInCostCenterResources(bool localInitialization)
        {
            CostCenterUserEntryViewModel viewModel;

            // True builds the entry locally with InitNew(EntityId, this); false lets
            // ViewModelService create it. Either way the entry is added with this model as owner.
            if (localInitialization)
            {
                viewModel = new CostCenterUserEntryViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<CostCenterUserEntryViewModel>(this);
            }

            _costCenterResources.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromCostCenterResources(CostCenterUserEntryViewModel item)
        {
            _costCenterResources.Remove(item);
        }

        public string ShortName
        {
            get { return _shortName; }
            set
            {
                if (_shortName != value)
                {
                    Log.DebugModelField(_shortName, value);
                    _shortName = value;
                    // Same pattern as Name: change check, log, full Validate, then notification.
                    Validate();
                    FirePropertyChanged("ShortName");
                }
            }
        }

        private void ValidateCostCentersView()
        {
            string errMessage = null;
            SetValidationError("CostCentersView", errMessage);
        }

        private void ValidateIsReadOnly()
        {
            string errMessage = null;
            SetValidationError("IsReadOnly", errMessage);
        }

        private void ValidateSelectedUsers()
        {
            string errMessage = null;
            SetValidationError("SelectedUsers", errMessage);
        }

        private void ValidateShortName()
        {
            string errMessage = null;
            // Same rules as ValidateName, applied to the short name with its own message keys.
            if (String.IsNullOrEmpty(_shortName) || String.IsNullOrEmpty(_shortName.Trim()))
            {
                errMessage = LocalizationService.Localize("CostCenterDialog_Validation_ShortNameIsEmpty");
            }
            else if (CostCenterHelper.ShortNameAlreadyExists(this, _shortName) && Version == 0) //Version == 0 -> Adding new CostCenter
            {
                errMessage = string.Format(LocalizationService.Localize("_MESSAGE_|CostCenterDialog_Exception_CostCenterShortNameAlreadyExists|{0}"), _shortName);
            }
            else if (CostCenterHelper.ShortNameAlreadyExists(this, _shortName))
            {
                errMessage = string.Format(LocalizationService.Localize("_MESSAGE_|CostCenterDialog_Exception_Edit_CostCenterShortNameAlreadyExists|{0}"), _shortName);
            }

            SetValidationError("ShortName", errMessage);
        }

        /// <summary>
        /// A plain settable text; nothing here fills it from the validation results.
        /// </summary>
        public string ValidationErrorMessage
        {
            get { return _validationErrorMessage; }
            set
            {
                if (_validationErrorMessage != value)
                {
                    _validationErrorMessage = value;
                    FirePropertyChanged("ValidationErrorMessage");
                }
            }
        }

        private void ValidateValidationErrorMessage()
        {
            string errMessage = null;
            SetValidationError("ValidationErrorMessage", errMessage);
        }

        #region Fields

        private bool _assignUsersAutomatically;
        private bool _isDisabled;
        private string _name;
        private bool _isReadOnly;
        private IEnumerable<CostCenterUserEntryViewModel> _selectedUsers;
        /// <summary>
        /// The only backing store for CostCenterResources; readonly, so the wrapper made in the
        /// constructor always points at this instance.
        /// </summary>
        private readonly ViewModelCollection<CostCenterUserEntryViewModel> _costCenterResources = new ViewModelCollection<CostCenterUserEntryViewModel>();
        private string _shortName;
        private string _validationErrorMessage;

        #endregion

        #region Methods

        /// <summary>
        /// Lets callers rerun every check from outside, for example after setting CostCentersView,
        /// whose setter validates nothing.
        /// </summary>
        public void ValidateDialogOnInitialization()
        {
            Validate();
        }

        #endregion
    }
}
