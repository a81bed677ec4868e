/*
 * Backs a property dialog for a part, mapping PartPropertyDialogData in and out and validating as
 * fields change. Most setters call Validate, which reruns every per-property check and records
 * each result with SetValidationError; only Name can produce an error. CopyFromViewData loads
 * fields through the setters, so validation and change events run during loading, and
 * CopyToViewData writes back a subset of them. The element and the AdditionalChildren list form
 * the child tree. The part's own id, its stereotype id and its type id are reported as observed
 * entities.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(PartPropertyDialogData))]
    public class PartPropertyDialogModel : ValidatingViewModel
    {
        #region Private fields

        private string _name;
        private string _cardinality;
        private EntityId _stereoTypeId;
        private string _typeName;
        private string _stereoTypeName;
        private EntityId _typeId;
        private ElementViewModel _element;
        private string _description;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        /// <summary>
        /// Backing list for AdditionalChildren; AddChild and CopyFromViewData fill it.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the child list read-only for bindings and registers it with ObserveChildren on the
        /// base class before any children are added.
        /// </summary>
        public PartPropertyDialogModel()
        {
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            ObserveChildren(_additionalChildren);
        }

        #endregion

        /// <summary>
        /// Validation runs after the field is stored and before the change event, so listeners
        /// already see the updated error state.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string Cardinality
        {
            get { return _cardinality; }
            set
            {
                if (_cardinality != value)
                {
                    string oldValue = _cardinality;
                    _cardinality = value;
                    Validate();
                    FirePropertyChanged("Cardinality");
                }
            }
        }

        /// <summary>
        /// On every set, Validate runs and the field is replaced, but the event fires only when the
        /// id goes from null to a value, or when oldValue.EqualsIgnoreVersion reports a difference.
        /// For example, null to X notifies, while replacing X with an id that EqualsIgnoreVersion
        /// matches stays silent.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Display text set only within the assembly; it is not validated and notifies only on
        /// change.
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
            internal set
            {
                if (_typeName != value)
                {
                    _typeName = value;
                    FirePropertyChanged("TypeName");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Follows the same notification rule as StereoTypeId but skips validation, and only code
        /// in this assembly can set it.
        /// </summary>
        public EntityId TypeId
        {
            get { return _typeId; }
            internal set
            {
                var oldValue = _typeId;
                _typeId = value;
                if ((oldValue == null && _typeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId)))
                {
                    FirePropertyChanged("TypeId");
                }
            }
        }

        /// <summary>
        /// A non-null element is reparented to this dialog before validation and the change event;
        /// replacing it does nothing to the old element's parent.
        /// </summary>
        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();

                    FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Runs every check in a fixed order, each one setting or clearing the error for its own
        /// property name, so one call refreshes the whole error state.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateCardinality();
            ValidateStereoTypeId();
            ValidateTypeName();
            ValidateStereoTypeName();
            ValidateTypeId();
            ValidateElement();
            ValidateDescription();
            ValidateAdditionalChildren();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Example: a null or empty _name records the localized
        /// GenericDialog_Validation_NameIsEmpty text under Name, while "Engine" passes null and
        /// clears any earlier error.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError("Name", validationError);
        }

        /// <summary>
        /// Records a null error, so Cardinality never stays flagged; the remaining Validate helpers
        /// follow the same pattern.
        /// </summary>
        private void ValidateCardinality()
        {
            string validationError = null;
            SetValidationError("Cardinality", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateTypeName()
        {
            string validationError = null;
            SetValidationError("TypeName", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateTypeId()
        {
            string validationError = null;
            SetValidationError("TypeId", validationError);
        }

        private void ValidateElement()
        {
            string validationError = null;
            SetValidationError("Element", validationError);
        }

        /// <summary>
        /// Lists the element and then every additional child, after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.Add(_element);
            children.AddRange(_additionalChildren.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Restored children go straight into their field or list without setter logic, so neither
        /// validation nor change events run; every child is then parented to this dialog.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    _element = (ElementViewModel)childViewModel;
                    break;
                case "AdditionalChildren":
                    _additionalChildren.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the setters, so each assignment may validate and notify. Element comes
        /// from ViewModelFactory.GetOrCreate, or is null, and the additional children are synced
        /// last.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (PartPropertyDialogData)viewData;
            Name = data.Name;
            Cardinality = data.Cardinality;
            StereoTypeId = data.StereoTypeId;
            TypeName = data.TypeName;
            StereoTypeName = data.StereoTypeName;
            TypeId = data.TypeId;
            Description = data.Description;
            TabPositionSettings = data.TabPositionSettings;
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;

            _additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
        }

        /// <summary>
        /// Writes back Name, Cardinality, StereoTypeId, Description, the element's own view data
        /// and TabPositionSettings. TypeId, TypeName, StereoTypeName and the additional children
        /// flow only from the data into the model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (PartPropertyDialogData)viewData;
            data.Name = Name;
            data.Cardinality = Cardinality;
            data.StereoTypeId = StereoTypeId;
            data.Description = Description;

            data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            data.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Yields up to three ids, skipping nulls: the dialog's own id, then the stereotype's, then
        /// the type's. Example: with only EntityId and TypeId set, two ids come back.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (TypeId != null)
            {
                yield return TypeId;
            }
        }

        /// <summary>
        /// Free text with no validation rule, but a change still reruns every check.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    string oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        private void ValidateDescription()
        {
            string validationError = null;
            SetValidationError("Description", validationError);
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        /// <summary>
        /// Kept as an opaque string; like Description, a change reruns every check before
        /// notifying.
        /// </summary>
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    string oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string validationError = null;
            SetValidationError("TabPositionSettings", validationError);
        }

        private void ValidateAdditionalChildren()
        {
            string validationError = null;
            SetValidationError("AdditionalChildren", validationError);
        }

        /// <summary>
        /// Notifies only on change and, unlike the other public setters, does not call Validate.
        /// </summary>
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
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }
    }
}
