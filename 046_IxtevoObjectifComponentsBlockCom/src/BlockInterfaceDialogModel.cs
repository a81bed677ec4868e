/*
 * Backs the Block Interface dialog: it loads a BlockInterfaceDialogData into editable properties,
 * checks them and writes them back. CopyFromViewData assigns through the property setters, so each
 * changed value runs Validate and raises a change notification. The element and the dialog
 * settings become child view models obtained from ViewModelFactory, with this model passed in. Any
 * setter that changes a value reruns every validator, not just its own, and only Name and Element
 * can produce errors. CopyToViewData sends back the name, description, identifier, tab positions
 * and both children, while IsReadOnly and ProcessResultAction stay in memory only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Model for dialog Block Interface Dialog.
    /// </summary>
    /// <remarks />
    [ViewModel(typeof(BlockInterfaceDialogData))]
    public class BlockInterfaceDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        #region Member Variables

        private string _name;
        private string _description;
        private string _tabPositionSettings;
        private ElementStateViewModel _element;

        /// <summary>
        /// Flag indication whether the dialog is in read-only state.
        /// </summary>
        private bool _isReadOnly;
        private string _identifier;
        private DialogSettingsViewModel _dialogSettings;

        #endregion

        #region Construction

        public BlockInterfaceDialogModel()
        {
            
        }

        #endregion

        #region Properties

        /// <summary>
        /// Held only in memory: neither copy method reads or writes it, and its validator never
        /// records an error.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so assigning an equal string skips both validation and
                // notification.
                if (_name != value)
                {
                    _name = value;
                    // Validation runs before the notification, so PropertyChanged listeners
                    // already see the error state that matches the new value.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Runs every validator, whichever property changed. During CopyFromViewData this can leave
        /// short-lived errors. For example, setting Name while Element is still null records the
        /// stereotype error. That error is removed only when the later Element assignment runs
        /// ValidateElement with a stereotype present.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateIdentifier();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Direct cast: any other view data type throws InvalidCastException, and the same
            // holds in CopyToViewData.
            var typedMyViewData = (BlockInterfaceDialogData)viewData;

            Name = typedMyViewData.Name;
            Description = typedMyViewData.Description;
            TabPositionSettings = typedMyViewData.TabPositionSettings;
            Identifier = typedMyViewData.Identifier;
            // A null element in the data clears the property rather than keeping the previous
            // child; otherwise GetOrCreate supplies the child, and the setter then re-parents it
            // to this model.
            Element = typedMyViewData.Element == null
                ? null
                : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, typedMyViewData.Element);
            DialogSettings = typedMyViewData.DialogSettings == null
                ? null
                : ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, typedMyViewData.DialogSettings);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedMyViewData = (BlockInterfaceDialogData)viewData;
            typedMyViewData.Name = Name;
            typedMyViewData.Description = Description;
            typedMyViewData.Identifier = Identifier;
            // A null child writes null, mirroring how CopyFromViewData turns a null into a missing
            // child.
            typedMyViewData.Element = Element?.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>();
            typedMyViewData.DialogSettings = DialogSettings?.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>();
            typedMyViewData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Yields this model's own id when it is set and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateName()
        {
            string error = null;
            // IsNullOrEmpty treats null and an empty string alike, but a name made only of spaces
            // passes.
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), error);
        }

        #endregion

        /// <summary>
        /// Stereotype of the dialog.
        /// </summary>
        public ElementStateViewModel Element
        {
            get => _element;
            set
            {
                // Compares by reference, so another instance with the same content still counts as
                // a change and is re-parented, revalidated and announced.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    _element?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }

        private void ValidateElement()
        {
            string error = null;
            // The element is required and must carry a stereotype id; if either is missing, the
            // localized stereotype error is recorded under Element.
            if (_element == null || _element.StereoTypeId == null)
            {
                error = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }

            SetValidationError(nameof(Element), error);
        }

        /// <summary>
        /// Appends the element and settings fields as they currently stand, after whatever the base
        /// class lists.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(_element);
            result.Add(_dialogSettings);
            return result;
        }

        /// <summary>
        /// Stores children by property name straight into the fields, bypassing the setters, so no
        /// Validate or PropertyChanged happens here. The final SetParentViewModel runs for every
        /// child, including those handed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Element))
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == nameof(DialogSettings))
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return _description; }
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

        /// <summary>
        /// This validator and those for TabPositionSettings, IsReadOnly, Identifier,
        /// ProcessResultAction and DialogSettings always pass a null error, so they only clear
        /// errors for their properties.
        /// </summary>
        private void ValidateDescription()
        {
            string error = null;
            SetValidationError(nameof(Description), error);
        }

        /// <summary>
        /// Gets or sets the tab positions of the dialog.
        /// </summary>
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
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
            string error = null;
            SetValidationError(nameof(TabPositionSettings), error);
        }

        #region Readonly

        /// <summary>
        /// Gets or sets the read-only flag. This flag gets enabled if user does not have write permissions to the dialog.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                // Nothing to validate, only visual control
                if (_isReadOnly != value)
                {
                    // Unlike the other setters, this one does not call Validate, so a toggle
                    // leaves the recorded errors as they were.
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }

        #endregion

        /// <summary>
        /// Gets or sets the identifier of this Block Interface.
        /// </summary>
        public string Identifier
        {
            get => _identifier;
            set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    Validate();
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        private void ValidateIdentifier()
        {
            string error = null;
            SetValidationError(nameof(Identifier), error);
        }

        private void ValidateProcessResultAction()
        {
            string error = null;
            SetValidationError(nameof(ProcessResultAction), error);
        }
        
        /// <summary>
        /// Gets or sets settings of the dialog.
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get => _dialogSettings;
            set
            {
                if (!ReferenceEquals(_dialogSettings, value))
                {
                    _dialogSettings = value;
                    _dialogSettings?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string error = null;
            SetValidationError(nameof(DialogSettings), error);
        }

        /// <summary>
        /// Reports the custom size from the dialog settings, falling back to 0. For example, a
        /// model loaded from data whose DialogSettings was null returns 0 for both width and
        /// height.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }
    }
}
