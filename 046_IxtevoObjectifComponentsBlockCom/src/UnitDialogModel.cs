/*
 * Holds the editable state of a unit dialog: symbol, name, description, a tab layout string, a
 * read-only flag, the chosen quantity kind's id and display name, and child view models for
 * element state and dialog size. CopyFromViewData loads values through the setters, so each change
 * reruns the full Validate pass and then raises a change event. CopyToViewData writes the values
 * back but leaves out the quantity kind name. That name has an internal setter and can be
 * refreshed through SetQuantityKindName. Both the model's own id and the quantity kind id are
 * reported as observed entities.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    [ViewModel(typeof(UnitDialogData))]
    public class UnitDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        #region Properties
        /// <summary>
        /// Plain auto-property: assigning it neither validates nor notifies, and neither copy
        /// method touches it.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
        #endregion
        #region Backing fields
        private string _symbol;
        private string _name;
        private string _quantityKindName;
        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter, so only a change of identity, not of
        /// version alone, raises a notification.
        /// </summary>
        private EntityId _quantityKindId;
        private string _description;
        private string _tabPositionSettings;
        private ElementStateViewModel _element;
        private bool _isReadOnly;
        private DialogSettingsViewModel _dialogSettings;
        #endregion
        public UnitDialogModel()
        {
        }
        #region public string Symbol { get; set; }
        public string Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                // Symbol is revalidated on change, but ValidateSymbol rejects no value, null
                // included.
                if (_symbol != value)
                {
                    _symbol = value;
                    Validate();
                    FirePropertyChanged(nameof(Symbol));
                }
            }
        }
        #endregion
        #region public string Name { get; set; }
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
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        #endregion
        #region Validation
        /// <summary>
        /// Reruns all checks each time in a fixed order. Only ValidateName and ValidateElement can
        /// set an error; the other checks always clear theirs.
        /// </summary>
        protected override void Validate()
        {
            ValidateSymbol();
            ValidateName();
            ValidateQuantityKindName();
            ValidateQuantityKindId();
            ValidateElement();
            ValidateDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }
        private void ValidateSymbol()
        {
            string validationError = null;
            SetValidationError(nameof(Symbol), validationError);
        }
        private void ValidateName()
        {
            string validationError = null;
            // Only null or empty fails; a whitespace-only name passes.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), validationError);
        }
        /// <summary>
        /// Each assignment goes through its setter, so validation and events fire field by field
        /// while the model is only partly loaded. QuantityKindName uses its internal setter, which
        /// raises the event but never runs Validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var model = (UnitDialogData)viewData;
            Name = model.Name;
            QuantityKindName = model.QuantityKindName;
            // The QuantityKindId setter validates even when the id is unchanged, so this line
            // always reruns Validate.
            QuantityKindId = model.QuantityKindId;
            Symbol = model.Symbol;
            Description = model.Description;
            TabPositionSettings = model.TabPositionSettings;
            Element = model.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, model.Element) : null;
            DialogSettings = model.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, model.DialogSettings) : null;
        }
        /// <summary>
        /// QuantityKindName is not written back, so it travels one way, from view data into the
        /// model. IsReadOnly and ProcessResultAction are not written either.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var model = (UnitDialogData)viewData;
            model.Name = Name;
            model.QuantityKindId = QuantityKindId;
            model.Symbol = Symbol;
            model.Description = Description;
            model.Element = Element?.GetViewData<ElementStateViewData>();
            model.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
            model.TabPositionSettings = TabPositionSettings;
        }
        /// <summary>
        /// Yields up to two ids, own id first. For example, a model with a null EntityId but a set
        /// QuantityKindId yields only the quantity kind id, and with both null the sequence is
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (QuantityKindId != null)
            {
                yield return QuantityKindId;
            }
        }
        #endregion
        #region public string QuantityKindName { get; internal set; }
        public string QuantityKindName
        {
            get
            {
                return _quantityKindName;
            }
            // Guarded by equality and raises the change event, but unlike most setters it does not
            // run Validate.
            internal set
            {
                if (_quantityKindName != value)
                {
                    _quantityKindName = value;
                    FirePropertyChanged(nameof(QuantityKindName));
                }
            }
        }
        #endregion
        #region public EntityId QuantityKindId { get; set; }
        public EntityId QuantityKindId
        {
            get
            {
                return _quantityKindId;
            }
            set
            {
                // Unlike the other setters, this one always stores the value and always validates;
                // only the event is guarded.
                var original_quantityKindId = _quantityKindId;
                _quantityKindId = value;
                Validate();
                // Fires when an id appears where there was none, or when the old id differs from
                // the new one by more than version. For example, replacing an id with the same
                // entity at a newer version stores it silently, while switching to another
                // quantity kind fires. Going from null to null fires nothing.
                if ((original_quantityKindId == null && _quantityKindId != null) ||
                    (original_quantityKindId != null && !original_quantityKindId.EqualsIgnoreVersion(_quantityKindId))
                    )
                {
                    FirePropertyChanged(nameof(QuantityKindId));
                }
            }
        }
        private void ValidateQuantityKindName()
        {
            string validationError = null;
            SetValidationError(nameof(QuantityKindName), validationError);
        }
        private void ValidateQuantityKindId()
        {
            string validationError = null;
            SetValidationError(nameof(QuantityKindId), validationError);
        }
        /// <summary>
        /// Delegates to the internal setter, so passing an unchanged name raises no event.
        /// </summary>
        internal void SetQuantityKindName(string name)
        {
            QuantityKindName = name;
        }
        #endregion
        #region public ElementStateViewModel Element { get; set; }
        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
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
                    FirePropertyChanged(nameof(Element));
                }
            }
        }
        private void ValidateElement()
        {
            string validationError = null;
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Element), validationError);
        }
        /// <summary>
        /// Appends the element and dialog settings fields in that order, whether or not they are
        /// set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_element);
            children.Add(_dialogSettings);
            return children;
        }
        /// <summary>
        /// Stores a child straight into its field by property name and skips the setters'
        /// validation and events; other names go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;

            }
            else
            if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;

            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Applies to every branch, so each child, including those handled by the base class,
            // gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }
        #endregion
        #region public string Description { get; set; }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }
        private void ValidateDescription()
        {
            string validationError = null;
            SetValidationError(nameof(Description), validationError);
        }
        #endregion
        #region public string TabPositionSettings { get; set; }
        public string TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }
        private void ValidateTabPositionSettings()
        {
            string validationError = null;
            SetValidationError(nameof(TabPositionSettings), validationError);
        }
        #endregion
        #region public bool IsReadOnly { get; set; }
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Skips Validate, unlike the other setters; only the change event fires.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }
        #endregion
        #region public Action<ViewModel> ProcessResultAction { get; set; }
        private void ValidateProcessResultAction()
        {
            string validationError = null;
            SetValidationError(nameof(ProcessResultAction), validationError);
        }
        #endregion
        #region public DialogSettingsViewModel DialogSettings { get; set; }
        public DialogSettingsViewModel DialogSettings
        {
            get
            {
                return _dialogSettings;
            }
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);

                    }
                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }
        private void ValidateDialogSettings()
        {
            string validationError = null;
            SetValidationError(nameof(DialogSettings), validationError);
        }
        #endregion
        /// <summary>
        /// Returns the dialog settings width, or 0 when no settings are attached, so callers never
        /// get a null here.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }
        /// <summary>
        /// Same rule for height: missing settings give 0.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }
    }
}
