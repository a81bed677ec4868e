/*
 * Backs a dialog for picking a target entity. It holds the selected target id, a setting name,
 * open-dialog options and a child collection of setting element view models. Data enters through
 * CopyFromViewData and leaves through CopyToViewData, and the child list is exposed read-only
 * while creation, removal and framework-driven AddChild all go through the private collection.
 * Most setters call Validate, which runs every per-property check; only SelectedTargetId can yield
 * an error, when it is null or lacks the required access. RequiredAccessKind, its equality flag
 * and SelectTargetFilter are never copied to or from view data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary />
    [ViewModel(typeof(SelectTargetDialogData))]
    public class SelectTargetDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Creates a child either locally, seeded with this model's EntityId and with this model as
        /// parent, or through ViewModelService, then appends it to the private list so it appears
        /// in SettingElementViews and in GetChildren.
        /// </summary>
        public SelectTargetDialogSettingElementViewModel CreateItemInSettingElementViews(bool localInitialization)
        {
            SelectTargetDialogSettingElementViewModel result;

            if (localInitialization)
            {
                result = new SelectTargetDialogSettingElementViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<SelectTargetDialogSettingElementViewModel>(this);
            }

            _settingElementViews.Add(this, result);
            return result;
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Setting elements follow the base children, so anything walking GetChildren also
            // visits every setting element.
            children.AddRange(_settingElementViews);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children arriving for SettingElementViews go to the private collection, and the cast
            // throws InvalidCastException for any other type; children for other properties go to
            // the base handling.
            if (propertyName == nameof(SettingElementViews))
            {
                _settingElementViews.Add((SelectTargetDialogSettingElementViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent link is set in both branches.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectTargetDialogData)viewData;
            // Scalar properties are set first, each possibly validating and notifying, before the
            // child collection is replaced.
            SelectedTargetId = data.SelectedTargetId;
            SettingName = data.SettingName;
            IsOpenDialogSelectable = data.IsOpenDialogSelectable;
            IsOpenDialog = data.IsOpenDialog;
            OpenDialogLocalizationKey = data.OpenDialogLocalizationKey;
            _settingElementViews.CopyFromViewDataCollection(this, data.SettingElementViews);
            // Refresh value of Validation property after CopyFromViewData
            SelectedTargetId = data.SelectedTargetId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id, then the selected target, each only when it is non-null.
            if (EntityId != null)
                yield return EntityId;
            if (SelectedTargetId != null)
                yield return SelectedTargetId;
        }

        protected override void Validate()
        {
            // Runs every check on each call; only the first can produce a non-null error, and the
            // rest clear their keys.
            ValidateSelectedTargetId();
            ValidateSettingElementViews();
            ValidateSelectTargetFilter();
            ValidateSettingName();
            ValidateRequiredAccessKind();
            ValidateRequiredAccessKindCheckEqual();
            ValidateIsOpenDialogSelectable();
            ValidateIsOpenDialog();
            ValidateOpenDialogLocalizationKey();
        }

        private void ValidateSettingElementViews()
        {
            string validationError = null;
            SetValidationError("SettingElementViews", validationError);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SelectTargetDialogData)viewData;
            data.SelectedTargetId = SelectedTargetId;
            data.SettingName = SettingName;
            data.IsOpenDialogSelectable = IsOpenDialogSelectable;
            data.IsOpenDialog = IsOpenDialog;
            data.OpenDialogLocalizationKey = OpenDialogLocalizationKey;
            // Child data is rebuilt from the current private collection, so removed items are
            // absent from the written data.
            data.SettingElementViews = _settingElementViews.GetViewDataCollection<SelectTargetDialogSettingElementViewData>();
        }

        public void RemoveItemFromSettingElementViews(SelectTargetDialogSettingElementViewModel item)
        {
            _settingElementViews.Remove(item);
        }

        private readonly ViewModelCollection<SelectTargetDialogSettingElementViewModel> _settingElementViews = new ViewModelCollection<SelectTargetDialogSettingElementViewModel>();
        /// <summary>
        /// Defaults to Read, which makes SelectionHasValidAccessRights true for any non-null target
        /// without calling HasAccessKind.
        /// </summary>
        private AccessKind _requiredAccessKind = AccessKind.Read;


        /// <summary />
        public SelectTargetDialogModel()
        {            
            // The read-only wrapper shares the private collection, so additions and removals there
            // show up here with change notifications.
            SettingElementViews = new ReadOnlyObservableCollection<SelectTargetDialogSettingElementViewModel>(_settingElementViews);
        }

        /// <summary />
        public EntityId SelectedTargetId
        {
            get => _selectedTargetId;
            set
            {
                var oldValue = _selectedTargetId;
                _selectedTargetId = value;
                // There is no equality guard, so each assignment validates; the second assignment
                // in CopyFromViewData relies on this. The event still fires only on a change that
                // ignores version.
                Validate();
                if ((oldValue == null && _selectedTargetId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedTargetId)))
                {
                    FirePropertyChanged(nameof(SelectedTargetId));
                }
            }
        }

        private EntityId _selectedTargetId;

        private void ValidateSelectedTargetId()
        {
            string validationError = null;
            // For a null target the error comes from the localized key, or from the built-in text
            // when Localize returns null. For example, with RequiredAccessKind Read any non-null
            // id passes; with another kind, HasAccessKind decides, using the equality flag.
            if (_selectedTargetId == null)
            {
                var selectElement = LocalizationService.Localize("SelectTargetDialog_Exception_SelectedTargetId");
                validationError = selectElement ?? "<SelectedTargetId> must not be null.";
            }
            else if (!SelectionHasValidAccessRights)
            {
                // Reached only for a non-null target whose access check failed, meaning
                // HasAccessKind returned false for the required kind and flag.
                var elementInaccessible = LocalizationService.Localize("InsufficientAccessRightsException");
                validationError = elementInaccessible ?? "<SelectedTargetId> has insufficient access rights.";
            }
            // A null error clears the entry for SelectedTargetId.
            SetValidationError("SelectedTargetId", validationError);
        }

        /// <summary />
        public Filter SelectTargetFilter
        {
            get => _selectTargetFilter;
            set
            {
                // Unlike the other setters, this one does not call Validate; it only stores the
                // value and notifies.
                if (_selectTargetFilter != value)
                {
                    _selectTargetFilter = value;
                    FirePropertyChanged(nameof(SelectTargetFilter));
                }
            }
        }

        private Filter _selectTargetFilter;

        private void ValidateSelectTargetFilter()
        {
            string validationError = null;
            SetValidationError("SelectTargetFilter", validationError);
        }

        /// <summary />
        public string SettingName
        {
            get => _settingName;
            set
            {                
                if (_settingName != value)
                {
                    var oldValue = _settingName;
                    _settingName = value;
                    Validate();
                    FirePropertyChanged(nameof(SettingName));
                }
            }
        }

        private string _settingName;

        private void ValidateSettingName()
        {
            string validationError = null;
            SetValidationError("SettingName", validationError);
        }

        /// <summary />        
        public AccessKind RequiredAccessKind
        {
            get => _requiredAccessKind;
            set
            {
                // The early return keeps an unchanged kind from re-running validation. A change
                // does re-validate, since the SelectedTargetId error depends on this kind.
                if (_requiredAccessKind == value)
                {
                    return;
                }
                _requiredAccessKind = value;
                Validate();
                FirePropertyChanged(nameof(RequiredAccessKind));
            }
        }

        /// <summary />        
        public bool RequiredAccessKindCheckEqual
        {
            get => _requiredAccessKindCheckEqual;
            set
            {
                if (_requiredAccessKindCheckEqual == value)
                {
                    return;
                }
                // The flag also feeds the access check, so a change re-validates SelectedTargetId.
                _requiredAccessKindCheckEqual = value;
                Validate();
                FirePropertyChanged(nameof(RequiredAccessKindCheckEqual));
            }
        }
        private bool _requiredAccessKindCheckEqual;

        /// <summary/>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            // The kind is set before the flag. Each setter validates on change, so up to two
            // passes run. Omitting checkEqual resets the flag to false.
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }

        private void ValidateRequiredAccessKind()
        {
            string validationError = null;
            SetValidationError("RequiredAccessKind", validationError);
        }

        private void ValidateRequiredAccessKindCheckEqual()
        {
            string validationError = null;
            SetValidationError("RequiredAccessKindCheckEqual", validationError);
        }

        /// <summary/>
        public bool SelectionHasValidAccessRights => _selectedTargetId != null &&
                                                     (_requiredAccessKind == AccessKind.Read || _selectedTargetId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual));

        /// <summary />        
        public bool IsOpenDialogSelectable
        {
            get => _isOpenDialogSelectable;
            set
            {
                // Validates on change even though no check reads this flag; the call still
                // refreshes the SelectedTargetId error.
                if (_isOpenDialogSelectable != value)
                {
                    var oldValue = _isOpenDialogSelectable;
                    _isOpenDialogSelectable = value;
                    Validate();
                    FirePropertyChanged(nameof(IsOpenDialogSelectable));
                }
            }
        }

        private bool _isOpenDialogSelectable;

        /// <summary />        
        public bool IsOpenDialog
        {
            get => _isOpenDialog;
            set
            {                
                if (_isOpenDialog != value)
                {
                    var oldValue = _isOpenDialog;
                    _isOpenDialog = value;
                    Validate();
                    FirePropertyChanged(nameof(IsOpenDialog));
                }
            }
        }

        private bool _isOpenDialog;

        /// <summary />        
        public string OpenDialogLocalizationKey
        {
            get => _openDialogLocalizationKey;
            set
            {
                // Changing the key changes LocalizedOpenDialogLabel, but only this property's
                // change event is raised.
                if (_openDialogLocalizationKey != value)
                {
                    var oldValue = _openDialogLocalizationKey;
                    _openDialogLocalizationKey = value;
                    Validate();
                    FirePropertyChanged(nameof(OpenDialogLocalizationKey));
                }
            }
        }

        private string _openDialogLocalizationKey;

        /// <summary />        
        public string LocalizedOpenDialogLabel => LocalizationManager.Instance.LocalizeString(_openDialogLocalizationKey);

        /// <summary />
        public SelectTargetDialogSettingElementViewModel GetTargetOwner()
        {
            // Matches with == rather than EqualsIgnoreVersion, and returns null when no element's
            // TargetId matches.
            return SettingElementViews.FirstOrDefault(se => se.TargetId == SelectedTargetId);
        }

        /// <summary />        
        public ReadOnlyObservableCollection<SelectTargetDialogSettingElementViewModel> SettingElementViews { get; private set; }

        private void ValidateIsOpenDialogSelectable()
        {
            // The error is always null, so this check and the two below only clear their entries.
            string validationError = null;
            SetValidationError("IsOpenDialogSelectable", validationError);
        }

        private void ValidateIsOpenDialog()
        {
            string validationError = null;
            SetValidationError("IsOpenDialog", validationError);
        }

        private void ValidateOpenDialogLocalizationKey()
        {
            string validationError = null;
            SetValidationError("OpenDialogLocalizationKey", validationError);
        }
    }
}
