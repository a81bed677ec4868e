/*
 * Holds one mapping of an artefact property to a spreadsheet column header, plus a collection of
 * value mappings, and keeps an aggregate flag that is true when any child mapping reports its
 * property value as unmapped. Children report changes through NotifyConfigurationChanged, which
 * recomputes the flag and passes the notice on to an ArtefactsExcelMappingViewModel parent when
 * there is one. Loading from view data copies the scalar fields first, then the child collection.
 * If ValidateValueMapping is set, it then revalidates every child before recomputing the flag, so
 * the children's checks see the freshly loaded parent settings.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.ObjectModel;

    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    /// <summary>
    /// The attribute pairs this view model with ArtefactPropertyToExcelColumnViewData, the type
    /// both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(ArtefactPropertyToExcelColumnViewData))]
    public class ArtefactPropertyToExcelColumnViewModel
        : ValidatingViewModel
    {
        #region Member Fields

        private string _artefactPropertyName;
        private string _artefactDisplayName;
        private string _columnHeader;
        private bool _validateValueMapping;
        /// <summary>
        /// Aggregate flag changed only through UpdateConfigurationStatus or the public setter;
        /// unlike the other fields, its setter does not run Validate.
        /// </summary>
        private bool _arePropertyValuesNotMapped;
        #endregion // Member Fields

        #region ArtefactPropertyName Property

        public string ArtefactPropertyName
        {
            get
            {
                return _artefactPropertyName;
            }
            set
            {
                // An equal value does nothing; otherwise validation runs before the change event,
                // so listeners see the validation state for the new value.
                if (_artefactPropertyName != value)
                {
                    string previousValue = _artefactPropertyName;
                    _artefactPropertyName = value;
                    Validate();
                    FirePropertyChanged(nameof(ArtefactPropertyName));
                }
            }
        }

        #endregion // ArtefactPropertyName Property

        #region ArtefactDisplayName Property

        public string ArtefactDisplayName
        {
            get
            {
                return _artefactDisplayName;
            }
            set
            {
                if (_artefactDisplayName != value)
                {
                    string previousValue = _artefactDisplayName;
                    _artefactDisplayName = value;
                    Validate();
                    FirePropertyChanged(nameof(ArtefactDisplayName));
                }
            }
        }

        #endregion // ArtefactDisplayName Property

        #region ColumnHeader Property

        public string ColumnHeader
        {
            get
            {
                return _columnHeader;
            }
            set
            {
                if (_columnHeader != value)
                {
                    string previousValue = _columnHeader;
                    _columnHeader = value;
                    Validate();
                    FirePropertyChanged(nameof(ColumnHeader));
                }
            }
        }

        #endregion // ColumnHeader Property

        #region ExistingValueMappings Property

        /// <summary>
        /// Read-only view over _existingValueMappings, built once in the constructor; items enter
        /// or leave only through the Create and Remove methods, AddChild or loading from view data.
        /// </summary>
        public ReadOnlyObservableCollection<PropertyValueToExcelValueMappingViewModel> ExistingValueMappings { get; private set; }
        private readonly ViewModelCollection<PropertyValueToExcelValueMappingViewModel> _existingValueMappings = new ViewModelCollection<PropertyValueToExcelValueMappingViewModel>();
        /// <summary>
        /// With localInitialization true, the item is built here and initialised with this view
        /// model's EntityId and with this as parent; otherwise ViewModelService initialises it.
        /// Either way it is appended and returned, but the aggregate flag is not recomputed here,
        /// unlike on removal.
        /// </summary>
        public PropertyValueToExcelValueMappingViewModel CreateItemInExistingValueMappings(bool localInitialization)
        {
            PropertyValueToExcelValueMappingViewModel newVM;
            if (localInitialization)
            {
                newVM = new PropertyValueToExcelValueMappingViewModel();
                newVM.InitNew(EntityId, this);
            }
            else
            {
                newVM = ViewModelService.InitViewModel<PropertyValueToExcelValueMappingViewModel>(this, 0);
            }
            _existingValueMappings.Add(this, newVM);
            return newVM;
        }

        /// <summary>
        /// The flag is recomputed before its validation error is refreshed because
        /// ValidateArePropertyValuesNotMapped reads the field; NotifyConfigurationChanged then
        /// recomputes once more and informs the parent.
        /// </summary>
        public void RemoveItemFromExistingValueMappings(PropertyValueToExcelValueMappingViewModel item)
        {
            _existingValueMappings.Remove(item);
            UpdateConfigurationStatus();
            ValidateArePropertyValuesNotMapped();
            NotifyConfigurationChanged();
        }

        #endregion // ExistingValueMappings Property

        #region Constructor

        public ArtefactPropertyToExcelColumnViewModel()
        {
            ExistingValueMappings = new ReadOnlyObservableCollection<PropertyValueToExcelValueMappingViewModel>(_existingValueMappings);
        }
        #endregion // Constructor

        #region Validation

        /// <summary>
        /// Only ValidateArePropertyValuesNotMapped can produce a message; the other checks pass a
        /// null message for their key, and child mappings are not revalidated here.
        /// </summary>
        protected override void Validate()
        {
            ValidateArtefactPropertyName();
            ValidateArtefactDisplayName();
            ValidateColumnHeader();
            ValidateExistingValueMappings();
            ValidateValidateValueMapping();
            ValidateArePropertyValuesNotMapped();
        }

        private void ValidateArtefactPropertyName()
        {
            string message = null;

            SetValidationError("ArtefactPropertyName", message);
        }

        private void ValidateArtefactDisplayName()
        {
            string message = null;

            SetValidationError("ArtefactDisplayName", message);
        }

        private void ValidateColumnHeader()
        {
            string message = null;

            SetValidationError("ColumnHeader", message);
        }

        private void ValidateExistingValueMappings()
        {
            string message = null;

            SetValidationError("ExistingValueMappings", message);
        }

        /// <summary>
        /// Reports the mapping items as children after whatever the base class returns.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // default view model code
            children.AddRange(_existingValueMappings.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Children arriving under the key "ExistingValueMappings" are cast and stored in the local
        /// collection (another type throws InvalidCastException); any other key goes to the base
        /// class. The parent link is set in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ExistingValueMappings")
            {
                _existingValueMappings.Add((PropertyValueToExcelValueMappingViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion // Validation

        #region Copying to/from ViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            ArtefactPropertyToExcelColumnViewData typedViewData = (ArtefactPropertyToExcelColumnViewData)viewData;
            this.ArtefactPropertyName = typedViewData.ArtefactPropertyName;
            this.ArtefactDisplayName = typedViewData.ArtefactDisplayName;
            this.ColumnHeader = typedViewData.ColumnHeader;
            // ValidateValueMapping is assigned before the collection is loaded, so the
            // revalidation below and each child's check read the new value.
            this.ValidateValueMapping = typedViewData.ValidateValueMapping;
            // default view model code
            _existingValueMappings.CopyFromViewDataCollection<PropertyValueToExcelValueMappingViewData>(this, typedViewData.ExistingValueMappings);
            // default view model code
            if (ValidateValueMapping)
            {
                // Each child's check reads this parent's ArtefactPropertyName and
                // ValidateValueMapping and calls back into NotifyConfigurationChanged; a child
                // without this parent link treats its value as mapped.
                foreach (var item in _existingValueMappings)
                {
                    item.ValidateMapping();
                }
            }

            // Recounts the flag from the loaded children; an empty collection gives false.
            UpdateConfigurationStatus();
        }

        /// <summary>
        /// ArePropertyValuesNotMapped is not written to the view data; it is recomputed from the
        /// children on load.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ArtefactPropertyToExcelColumnViewData typedViewData = (ArtefactPropertyToExcelColumnViewData)viewData;
            typedViewData.ArtefactPropertyName = this.ArtefactPropertyName;
            typedViewData.ArtefactDisplayName = this.ArtefactDisplayName;
            typedViewData.ColumnHeader = this.ColumnHeader;
            typedViewData.ValidateValueMapping = this.ValidateValueMapping;

            // default view model code
            typedViewData.ExistingValueMappings = _existingValueMappings.GetViewDataCollection<PropertyValueToExcelValueMappingViewData>();
        }

        /// <summary>
        /// Yields this view model's own EntityId when it has one, otherwise an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
        #endregion // Copying to/from ViewData

        #region ValidateValueMapping Property

        public bool ValidateValueMapping
        {
            get
            {
                return _validateValueMapping;
            }
            set
            {
                if (_validateValueMapping != value)
                {
                    bool previousValue = _validateValueMapping;
                    _validateValueMapping = value;
                    Validate();
                    FirePropertyChanged(nameof(ValidateValueMapping));
                }
            }
        }

        #endregion // ValidateValueMapping Property

        #region Validation

        private void ValidateValidateValueMapping()
        {
            string message = null;

            SetValidationError("ValidateValueMapping", message);
        }

        #endregion // Validation

        #region ArePropertyValuesNotMapped Property

        public bool ArePropertyValuesNotMapped
        {
            get
            {
                return _arePropertyValuesNotMapped;
            }
            set
            {
                if (_arePropertyValuesNotMapped == value)
                {
                    return;
                }
                _arePropertyValuesNotMapped = value;
                FirePropertyChanged(nameof(ArePropertyValuesNotMapped));
            }
        }

        #endregion // ArePropertyValuesNotMapped Property

        #region Validation

        /// <summary>
        /// Turns the aggregate flag into a validation error under its own key; the message reflects
        /// the field at the time of the call, so this must run after UpdateConfigurationStatus.
        /// </summary>
        private void ValidateArePropertyValuesNotMapped()
        {
            string message = null;
            if (_arePropertyValuesNotMapped)
            {
                message = "Configuration is not valid.";
            }

            SetValidationError("ArePropertyValuesNotMapped", message);
        }

        #endregion // Validation

        /// <summary>
        /// Reads base.IsValid directly, so PropagateDialogValidation in the override below is not
        /// triggered, and adds the aggregate flag, which catches unmapped children even before
        /// their error is refreshed here.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid && !ArePropertyValuesNotMapped;

        /// <summary>
        /// Calls PropagateDialogValidation on every read before returning the base result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();

                return base.IsValid;
            }
        }

        /// <summary>
        /// Counts the children flagged as unmapped. For example, three mappings with one flagged
        /// give a count of 1, so the flag becomes true; the setter raises a change only when the
        /// result differs.
        /// </summary>
        private void UpdateConfigurationStatus() {
            ArePropertyValuesNotMapped = ExistingValueMappings.Count(vm => vm.IsPropertyValueNotMapped) != 0;
        }

        /// <summary>
        /// Called by each child after it validates its property value, and by
        /// RemoveItemFromExistingValueMappings. The notice goes upward only when the parent is an
        /// ArtefactsExcelMappingViewModel, so one value change can travel from a value mapping
        /// through this level to that parent.
        /// </summary>
        public void NotifyConfigurationChanged() {
            UpdateConfigurationStatus();
            if (ParentViewModel is ArtefactsExcelMappingViewModel parent) {
                parent.NotifyConfigurationChanged();
            }
        }
    }
}
