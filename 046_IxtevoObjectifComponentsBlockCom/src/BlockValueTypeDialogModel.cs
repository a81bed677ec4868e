/*
 * Holds the editable state of a dialog for a block value type: a name, a description, a tab layout
 * string, a read-only flag, and four child view models for quantity kind, unit, element state and
 * dialog size. Data comes in through CopyFromViewData, which routes each value through its
 * property setter. It goes out through CopyToViewData, which asks each child for its own view
 * data. Most setters compare, store, rerun the whole Validate pass and then raise a change
 * notification, so the error set is recomputed on every accepted edit. Only the name and the
 * element's stereotype can produce an error.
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
    [ViewModel(typeof(BlockValueTypeDialogData))]
    public class BlockValueTypeDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        #region Properties
        /// <summary>
        /// Plain auto-property: assigning it triggers neither validation nor a change notification,
        /// and neither copy method reads or writes it.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
        #endregion
        #region Backing fields
        private string _name;
        private BlockValueTypeNodeQuantityKindPropertyViewModel _quantityKindPropertyView;
        private BlockValueTypeNodeUnitPropertyViewModel _unitPropertyView;
        private string _description;
        /// <summary>
        /// Stored and copied as an opaque string; nothing in this model parses or checks it.
        /// </summary>
        private string _tabPositionSettings;
        private ElementStateViewModel _element;
        private bool _isReadOnly;
        /// <summary>
        /// Source of the custom dialog size; while it is null, GetCustomWidth and GetCustomHeight
        /// report 0.
        /// </summary>
        private DialogSettingsViewModel _dialogSettings;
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
                // The equality guard means reassigning the same string runs no validation and
                // raises no event.
                if (_name != value)
                {
                    _name = value;
                    // Validation runs before the notification, so listeners to the Name change
                    // already see the updated error state.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        #endregion
        #region Validation
        /// <summary>
        /// Runs every per-property check in a fixed order, and each one sets or clears the error
        /// keyed by its own property name. One call therefore refreshes the whole error set,
        /// whichever property changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateQuantityKindPropertyView();
            ValidateUnitPropertyView();
            ValidateElement();
            ValidateDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }
        private void ValidateName()
        {
            string validationError = null;
            // Null and empty both fail, but a whitespace-only name such as "  " passes because
            // IsNullOrEmpty does not trim.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), validationError);
        }
        #endregion
        #region Copy from / to view data
        /// <summary>
        /// Assigns through the public setters rather than the fields, so each line that changes a
        /// value runs Validate and raises its event. The checks therefore see a half-loaded model,
        /// and only the state after the last assignment counts. For example, Name is validated
        /// while Element still holds its previous value, and the Element assignment then reruns
        /// every check.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var model = (BlockValueTypeDialogData)viewData;
            Name = model.Name;
            Description = model.Description;
            TabPositionSettings = model.TabPositionSettings;
            // Child view data becomes a view model through the factory, with this model as the
            // owner. A null child in the data clears the property instead.
            QuantityKindPropertyView = model.QuantityKindPropertyView != null ? ViewModelFactory.GetOrCreate<BlockValueTypeNodeQuantityKindPropertyViewModel>(this, model.QuantityKindPropertyView) : null;
            UnitPropertyView = model.UnitPropertyView != null ? ViewModelFactory.GetOrCreate<BlockValueTypeNodeUnitPropertyViewModel>(this, model.UnitPropertyView) : null;
            Element = model.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, model.Element) : null;
            DialogSettings = model.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, model.DialogSettings) : null;
        }
        /// <summary>
        /// Extends the base list with the four child fields in a fixed order, whether or not each
        /// one has been set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_quantityKindPropertyView);
            children.Add(_unitPropertyView);
            children.Add(_element);
            children.Add(_dialogSettings);
            return children;
        }
        /// <summary>
        /// Wires a child into its backing field by property name and bypasses the setters, so no
        /// validation or change event fires here. Any name not listed falls through to the base
        /// class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "QuantityKindPropertyView")
            {
                _quantityKindPropertyView = (BlockValueTypeNodeQuantityKindPropertyViewModel)childViewModel;

            }
            else
            if (propertyName == "UnitPropertyView")
            {
                _unitPropertyView = (BlockValueTypeNodeUnitPropertyViewModel)childViewModel;

            }
            else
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
            // Runs for every branch, including names handled by the base class, so each added
            // child ends up with this model as its parent.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Mirrors CopyFromViewData: scalar values are copied directly, and each child writes out
        /// its own view data, with a missing child producing null. IsReadOnly and
        /// ProcessResultAction are not carried over.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var model = (BlockValueTypeDialogData)viewData;
            model.Name = Name;
            model.Description = Description;
            model.QuantityKindPropertyView = QuantityKindPropertyView?.GetViewData<BlockValueTypeNodeQuantityKindPropertyViewData>();
            model.UnitPropertyView = UnitPropertyView?.GetViewData<BlockValueTypeNodeUnitPropertyViewData>();
            model.Element = Element?.GetViewData<ElementStateViewData>();
            model.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
            model.TabPositionSettings = TabPositionSettings;
        }
        #endregion
        public BlockValueTypeDialogModel()
        {
        }
        /// <summary>
        /// Yields this model's own id only when it is set; with a null EntityId the sequence is
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #region public BlockValueTypeNodeQuantityKindPropertyViewModel QuantityKindPropertyView { get; set; }
        public BlockValueTypeNodeQuantityKindPropertyViewModel QuantityKindPropertyView
        {
            get
            {
                return _quantityKindPropertyView;
            }
            set
            {
                if (_quantityKindPropertyView != value)
                {
                    _quantityKindPropertyView = value;
                    // The parent link is set only for a non-null value; assigning null just clears
                    // the field.
                    if (_quantityKindPropertyView != null)
                    {
                        _quantityKindPropertyView.SetParentViewModel(this);

                    }
                    Validate();
                    FirePropertyChanged(nameof(QuantityKindPropertyView));
                }
            }
        }
        /// <summary>
        /// No rule applies to the quantity kind child, so this only clears any earlier error under
        /// that name.
        /// </summary>
        private void ValidateQuantityKindPropertyView()
        {
            string validationError = null;
            SetValidationError(nameof(QuantityKindPropertyView), validationError);
        }
        #endregion
        #region public BlockValueTypeNodeUnitPropertyViewModel UnitPropertyView { get; set; }
        public BlockValueTypeNodeUnitPropertyViewModel UnitPropertyView
        {
            get
            {
                return _unitPropertyView;
            }
            set
            {
                if (_unitPropertyView != value)
                {
                    _unitPropertyView = value;
                    if (_unitPropertyView != null)
                    {
                        _unitPropertyView.SetParentViewModel(this);

                    }
                    Validate();
                    FirePropertyChanged(nameof(UnitPropertyView));
                }
            }
        }
        private void ValidateUnitPropertyView()
        {
            string validationError = null;
            SetValidationError(nameof(UnitPropertyView), validationError);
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
            // Fails in two cases, no element at all or an element without a stereotype id, and
            // either way the error is stored under Element.
            if (_element == null || _element.StereoTypeId == null)
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }
            SetValidationError(nameof(Element), validationError);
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
                // Unlike the other setters, this one skips Validate and only raises the change
                // event.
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
        /// Returns the dialog settings width, or 0 when no settings are attached. For example,
        /// settings with Width 640 give 640, and missing settings give 0 instead of throwing.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }
        /// <summary>
        /// Same rule for height: missing dialog settings yield 0.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }
    }
}
