/*
 * Backs a dialog for choosing an activity port's target: the chosen entity id, input/output port
 * flags, a setting name, and a child collection of setting-element view models exposed through a
 * read-only wrapper. Loading from and saving to SelectActivityPortTargetDialogData covers these
 * plus ShowTargetDirectory. Filters, access-kind requirements, TargetActivity and
 * InputFileProducts live only on the view model and are not copied either way. Most setters skip
 * equal values, then run the full Validate pass and notify. Validate reports an error only for a
 * selected target that is missing or not a directory product. IsPortSelected and DialogTitle are
 * derived on read from other state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// @summary Shared select target dialog viewmodel
    /// </summary>
    [ViewModel(typeof(SelectActivityPortTargetDialogData))]
    public class SelectActivityPortTargetDialogModel : ValidatingViewModel
    {
        private EntityId _selectedTargetId;
        private string _settingName;
        private bool _isInput;
        private bool _isOutput;

        /// <summary>
        /// The only writable store for the setting elements; SettingElementViews wraps this same
        /// instance, so adds and removes here show up through the read-only view.
        /// </summary>
        private readonly ViewModelCollection<SelectTargetDialogSettingElementViewModel> _settingElementViews = new ViewModelCollection<SelectTargetDialogSettingElementViewModel>();
        
        /// <summary>
        /// Starts as Read; SetRequiredAccessKind changes it together with the equality flag.
        /// </summary>
        private AccessKind _requiredAccessKind = AccessKind.Read;

        #region CTOR

        public SelectActivityPortTargetDialogModel()
        {
            // The wrapper is created once here and never replaced; its setter is private and no
            // other code assigns it.
            SettingElementViews = new ReadOnlyObservableCollection<SelectTargetDialogSettingElementViewModel>(_settingElementViews);
        }

        #endregion CTOR

        #region Properties

        public EntityId SelectedTargetId
        {
            get { return this._selectedTargetId; }
            set
            {
                // Unlike the other setters, this one stores the value and runs Validate even when
                // the id is unchanged. The event fires when a null becomes non-null, or when the
                // old id is non-null and EqualsIgnoreVersion reports a difference. An id that
                // differs only in version therefore updates the field silently, and null to null
                // fires nothing.
                var oldValue = this._selectedTargetId;
                this._selectedTargetId = value;
                Validate();
                if ((oldValue == null && this._selectedTargetId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._selectedTargetId)))
                {
                    this.FirePropertyChanged("SelectedTargetId");
                }
            }
        }

        public string SettingName
        {
            get { return this._settingName; }
            set
            {
                if (this._settingName != value)
                {
                    this._settingName = value;
                    Validate();
                    this.FirePropertyChanged("SettingName");
                }
            }
        }

        public bool IsInput
        {
            get { return this._isInput; }
            set
            {
                if (this._isInput != value)
                {
                    // IsPortSelected has no setter, so its change is announced here, before
                    // Validate and before the IsInput event itself.
                    this._isInput = value;
                    this.FirePropertyChanged("IsPortSelected");
                    Validate();
                    this.FirePropertyChanged("IsInput");
                }
            }
        }

        public bool IsOutput
        {
            get { return this._isOutput; }
            set
            {
                if (this._isOutput != value)
                {
                    // Same ordering as IsInput: derived IsPortSelected first, then validation,
                    // then IsOutput.
                    this._isOutput = value;
                    this.FirePropertyChanged("IsPortSelected");
                    Validate();
                    this.FirePropertyChanged("IsOutput");
                }
            }
        }

        public ReadOnlyObservableCollection<SelectTargetDialogSettingElementViewModel> SettingElementViews { get; private set; }

        /// <summary>
        /// With localInitialization the item is built directly and given this model's EntityId and
        /// this model as parent. Otherwise ViewModelService creates it with this model as parent, 0
        /// and null. In both cases it is appended to the backing collection and returned.
        /// </summary>
        public SelectTargetDialogSettingElementViewModel CreateItemInSettingElementViews(bool localInitialization)
        {
            SelectTargetDialogSettingElementViewModel item;
            if (localInitialization)
            {
                item = new SelectTargetDialogSettingElementViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<SelectTargetDialogSettingElementViewModel>(this, 0, null);
            }
            this._settingElementViews.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removal goes through the backing collection, so the read-only SettingElementViews
        /// reflects it at once.
        /// </summary>
        public void RemoveItemFromSettingElementViews(SelectTargetDialogSettingElementViewModel item)
        {
            this._settingElementViews.Remove(item);
        }

        #endregion Properties

        #region implementing ViewModel

        /// <summary>
        /// Runs all eleven validators on every change. Only ValidateSelectedTargetId can report an
        /// error; the rest report null for their keys.
        /// </summary>
        protected override void Validate()
        {
            ValidateSelectedTargetId();
            ValidateSettingName();
            ValidateIsInput();
            ValidateIsOutput();
            ValidateSettingElementViews();
            ValidateSelectTargetFilter();
            ValidateRequiredAccessKind();
            ValidateRequiredAccessKindCheckEqual();
            ValidateTargetActivity();
            ValidateShowTargetDirectory();
            ValidateInputFileProducts();
        }

        #region Validation

        private void ValidateSelectedTargetId()
        {
            string error = null;
            // The type check compares the full entity type name as an exact, case-sensitive
            // string. Null or any other type, for example a file product id, gives the error. A
            // newly constructed model holds no id, so the first Validate call reports this error.
            if (_selectedTargetId == null || _selectedTargetId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")
            {
                error = "Selected target must be of type directory.";
            }
            SetValidationError("SelectedTargetId", error);
        }

        private void ValidateSettingName()
        {
            string error = null;
            SetValidationError("SettingName", error);
        }

        private void ValidateIsInput()
        {
            string error = null;
            SetValidationError("IsInput", error);
        }

        private void ValidateIsOutput()
        {
            string error = null;
            SetValidationError("IsOutput", error);
        }

        private void ValidateSettingElementViews()
        {
            string error = null;
            SetValidationError("SettingElementViews", error);
        }

        #endregion Validation

        #region ViewModel overrides

        /// <summary>
        /// Extends the base child list with every setting element so that operations walking
        /// children also reach them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(this._settingElementViews.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Children arriving under "SettingElementViews" go into the backing collection through its
        /// single-argument Add; any other property name is left to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SettingElementViews")
            {
                this._settingElementViews.Add((SelectTargetDialogSettingElementViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set on both branches, including children handled by the base
            // class.
            childViewModel.SetParentViewModel(this);
        }

        #endregion ViewModel overrides

        #endregion implementing ViewModel

        #region CopyViewData

        /// <summary>
        /// Scalar properties go through their setters, so each differing value validates and
        /// notifies, and SelectedTargetId validates even when unchanged. The setting-element
        /// collection is synchronised last, with this model as parent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectActivityPortTargetDialogData)viewData;
            SelectedTargetId = data.SelectedTargetId;
            SettingName = data.SettingName;
            IsInput = data.IsInput;
            IsOutput = data.IsOutput;
            ShowTargetDirectory = data.ShowTargetDirectory;
            this._settingElementViews.CopyFromViewDataCollection(this, data.SettingElementViews);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SelectActivityPortTargetDialogData)viewData;
            data.SelectedTargetId = this.SelectedTargetId;
            data.SettingName = this.SettingName;
            data.IsInput = this.IsInput;
            data.IsOutput = this.IsOutput;
            data.ShowTargetDirectory = this.ShowTargetDirectory;
            // The element collection is rebuilt as view data from the current children, so items
            // removed on the view model are absent from the saved data.
            data.SettingElementViews = this._settingElementViews.GetViewDataCollection<SelectTargetDialogSettingElementViewData>();
        }

        /// <summary>
        /// Yields up to two ids: the model's own EntityId, then SelectedTargetId, each only when
        /// non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SelectedTargetId != null)
            {
                yield return SelectedTargetId;
            }
        }

        #endregion CopyViewData

        #region custom filter

        /// <summary>
        /// Controller needs this to apply 'real' filtering after some default one..
        /// </summary>
        public List<Filter> SelectTargetFilter
        {
            get { return _selectTargetFilters; }
            set
            {
                // The comparison is by reference, so changing the existing list in place raises
                // nothing; only assigning a different list instance notifies. No validation runs
                // here.
                if (!ReferenceEquals(_selectTargetFilters, value))
                {
                    _selectTargetFilters = value;
                    this.FirePropertyChanged("SelectTargetFilter");
                }
            }
        }

        /// <summary>
        /// Default: <see cref="AccessKind.Read"/>
        /// </summary>
        public AccessKind RequiredAccessKind
        {
            get => this._requiredAccessKind;
            set
            {
                if (this._requiredAccessKind != value)
                {
                    this._requiredAccessKind = value;
                    Validate();
                    this.FirePropertyChanged("RequiredAccessKind");
                }
            }
        }

        /// <summary>
        /// Default: false. When true, RequiredAccessKind will be checked equal
        /// </summary>
        public bool RequiredAccessKindCheckEqual
        {
            get { return this._requiredAccessKindCheckEqual; }
            set
            {
                if (this._requiredAccessKindCheckEqual != value)
                {
                    this._requiredAccessKindCheckEqual = value;
                    Validate();
                    this.FirePropertyChanged("RequiredAccessKindCheckEqual");
                }
            }
        }

        /// <summary>
        /// Both setters run one after the other, each with its own Validate and event. Because
        /// checkEqual defaults to false, a call with only the access kind also clears a previously
        /// set equality flag.
        /// </summary>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            this.RequiredAccessKind = requiredAccessKind;
            this.RequiredAccessKindCheckEqual = checkEqual;
        }

        private void ValidateSelectTargetFilter()
        {
            string error = null;
            SetValidationError("SelectTargetFilter", error);
        }

        private void ValidateRequiredAccessKind()
        {
            string error = null;
            SetValidationError("RequiredAccessKind", error);
        }

        private void ValidateRequiredAccessKindCheckEqual()
        {
            string error = null;
            SetValidationError("RequiredAccessKindCheckEqual", error);
        }

        private List<Filter> _selectTargetFilters;
        private bool _requiredAccessKindCheckEqual;

        #endregion custom filter

        #region target activity

        public ViewModel TargetActivity
        {
            get { return this._targetActivity; }
            set
            {
                // Assigning only stores the reference: no validation runs and no change event is
                // raised.
                if (ReferenceEquals(this._targetActivity, value))
                {
                    return;
                }

                this._targetActivity = value;
            }
        }

        private void ValidateTargetActivity()
        {
            string error = null;
            SetValidationError("TargetActivity", error);
        }

        private ViewModel _targetActivity;
        #endregion target activity

        #region ShowTargetDirectory

        public bool ShowTargetDirectory
        {
            get { return this._showTargetDirectory; }
            set
            {
                if (this._showTargetDirectory != value)
                {
                    this._showTargetDirectory = value;
                    Validate();
                    this.FirePropertyChanged("ShowTargetDirectory");
                }
            }
        }

        private void ValidateShowTargetDirectory()
        {
            string error = null;
            SetValidationError("ShowTargetDirectory", error);
        }

        private bool _showTargetDirectory;

        #endregion ShowTargetDirectory

        #region IsPortSelected

        /// <summary>
        /// Yes this is a readonly property that means exactly this:
        /// <value>this.IsOutput || this.IsInput</value>>
        /// </summary>
        public bool IsPortSelected
        {
            get
            {
                // True when at least one port flag is set; for example, IsInput false and IsOutput
                // true gives true.
                if (this.IsOutput == false
                    && this.IsInput == false)
                {
                    return false;
                }
                return true;
            }
        }

        #endregion IsPortSelected

        #region InputFileProducts

        /// <summary>
        /// Required if ShowTargetDirectory is true
        /// </summary>
        public List<ViewModel> InputFileProducts
        {
            // A plain stored list with no change check or notification.
            get { return this._inputFileProducts;}
            set { _inputFileProducts = value; }
        }

        private List<ViewModel> _inputFileProducts;

        #endregion InputFileProducts

        #region Title

        public string DialogTitle
        {
            get
            {
                // The title is looked up on every read from the current ShowTargetDirectory value,
                // using one of two localization keys.
                return this._showTargetDirectory ?
                    LocalizationManager.Instance.LocalizeString("SelectActivityPortTargetDialog_Existing_FileProduct_Title", true, false, false)
                    : LocalizationManager.Instance.LocalizeString("SelectTargetDialog_Title", true, false, false);
            }
        }

        private void ValidateInputFileProducts()
        {
            string error = null;
            SetValidationError("InputFileProducts", error);
        }

        #endregion Title

        #region AutoRefresh
        /// <summary>
        /// Always true for this dialog model, whatever its state.
        /// </summary>
        public override bool IsAutoRefreshDisabled
        {
            get { return true; }
        }
        #endregion AutoRefresh

        #region Overrides
        public override bool IsValid
        {
            get
            {
                // Every read calls PropagateDialogValidation before asking the base class, so
                // validity is never answered from base.IsValid alone.
                this.PropagateDialogValidation();
                return base.IsValid;
            }
        }
        #endregion
    }
}
