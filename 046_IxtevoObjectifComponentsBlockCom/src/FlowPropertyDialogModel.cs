/*
 * Backs the flow property dialog: it holds the direction flags, name, description, type, element
 * and dialog settings, loads them from a FlowPropertyDialogData and writes them back after
 * editing. Direction is a view over the In and Out flags. Setting TypeId recomputes CanGoToType,
 * and every editable setter reruns Validate, which flags an empty name and an element with no
 * stereotype. Element and DialogSettings are child view models: CopyFromViewData obtains them from
 * ViewModelFactory with this model as parent, GetChildren lists them, and AddChild stores and
 * parents them.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(FlowPropertyDialogData))]
    public class FlowPropertyDialogModel : ValidatingViewModel, IDialogModel
    {
        private bool _in;
        private bool _out;
        private string _name;
        private string _typeName;
        private EntityId _typeId;
        private ElementViewModel _element;
        private string _description;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        private bool _canGoToType;
        private DialogSettingsViewModel _dialogSettings;

        /// <summary>
        /// Stored only; nothing in this class invokes the callback.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }

        public FlowPropertyDialogModel()
        {

        }

        public bool In
        {
            get => _in;
            set
            {
                if (_in == value)
                    return;

                _in = value;
                Validate();
                FirePropertyChanged();
            }
        }

        public bool Out
        {
            get => _out;
            set
            {
                if (_out == value)
                    return;

                _out = value;
                Validate();
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// Maps the two flags to one kind: both set gives Inout, only Out gives Out. When neither
        /// is set the getter itself sets In, which runs Validate and raises In's notification, and
        /// reports In; so reading Direction from a false, false state leaves the flags at true,
        /// false.
        /// </summary>
        public FlowDirectionKind Direction
        {
            get
            {
                if (In && Out)
                    return FlowDirectionKind.Inout;

                if (Out)
                    return FlowDirectionKind.Out;

                if (!@In)
                    In = true;

                return FlowDirectionKind.In;
            }
            // Values outside the three cases leave both flags unchanged. In each case the flag
            // being turned on is set before the other is cleared, so moving from In to Out passes
            // through true, true rather than false, false, the state the getter would repair by
            // turning In back on.
            set
            {
                switch (value)
                {
                    case FlowDirectionKind.Inout:
                        In = true;
                        Out = true;
                        break;
                    case FlowDirectionKind.In:
                        In = true;
                        Out = false;
                        break;
                    case FlowDirectionKind.Out:
                        Out = true;
                        In = false;
                        break;
                }
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;

                _name = value;
                Validate();
                FirePropertyChanged();
            }
        }

        protected override void Validate()
        {
            ValidateIn();
            ValidateOut();
            ValidateName();
            ValidateDirection();
            ValidateTypeName();
            ValidateTypeId();
            ValidateElement();
            ValidateDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateCanGoToType();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }

        private void ValidateIn()
        {
            string validationError = null;

            SetValidationError(nameof(In), validationError);
        }

        private void ValidateOut()
        {
            string validationError = null;

            SetValidationError(nameof(Out), validationError);
        }

        /// <summary>
        /// A null or empty name records the localized empty-name message; any other name, even one
        /// of only whitespace, clears the error.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;
            if (string.IsNullOrEmpty(_name))
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");

            SetValidationError(nameof(Name), validationError);
        }

        /// <summary>
        /// Scalar values go through their setters, so TypeId also recomputes CanGoToType. A null
        /// Element or DialogSettings in the data sets the property to null; otherwise the child
        /// view model comes from ViewModelFactory.GetOrCreate with this model as parent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dialogData = (FlowPropertyDialogData)viewData;

            In = dialogData.In;
            Out = dialogData.Out;
            Name = dialogData.Name;
            Description = dialogData.Description;
            TabPositionSettings = dialogData.TabPositionSettings;
            TypeName = dialogData.TypeName;
            TypeId = dialogData.TypeId;
            Element = dialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, dialogData.Element) : null;
            DialogSettings = dialogData.DialogSettings != null
                ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, dialogData.DialogSettings) 
                : null;
        }

        /// <summary>
        /// Child view models are turned back into their view data, and a null child writes null.
        /// IsReadOnly and CanGoToType are not written; CanGoToType is recomputed from TypeId on
        /// every load.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dialogData = (FlowPropertyDialogData)viewData;

            dialogData.In = In;
            dialogData.Out = Out;
            dialogData.Name = Name;
            dialogData.Description = Description;
            dialogData.TypeName = TypeName;
            dialogData.TypeId = TypeId;
            dialogData.Element = Element?.GetViewData<ElementViewData>();
            dialogData.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
            dialogData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Reports the dialog's own id and the type id when they are set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (TypeId != null)
                yield return TypeId;
        }

        private void ValidateDirection()
        {
            string validationError = null;

            SetValidationError(nameof(Direction), validationError);
        }

        private void ValidateTypeName()
        {
            string validationError = null;

            SetValidationError(nameof(TypeName), validationError);
        }

        public string TypeName
        {
            get => _typeName;
            set
            {
                if (_typeName == value)
                    return;

                _typeName = value;
                Validate();
                FirePropertyChanged();
            }
        }

        private void ValidateTypeId()
        {
            string validationError = null;

            SetValidationError(nameof(TypeId), validationError);
        }

        public EntityId TypeId
        {
            get => _typeId;
            set
            {
                var prevValue = _typeId;
                _typeId = value;
                // CanGoToType is computed before Validate and the notification: it is true only
                // for a non-null id that has list access kind and is not a RevisionEntityId marked
                // as a deleted revision stub, so clearing TypeId sets it to false.
                CanGoToType = _typeId != null && _typeId.HasListAccessKind() && !(_typeId is RevisionEntityId revisionEntityId && revisionEntityId.IsDeletedRevisionStub);
                Validate();
                // The TypeId notification fires only when the id goes from null to a value or
                // changes other than by version; a version-only change is stored without it.
                if (prevValue == null && _typeId != null || prevValue != null && !prevValue.EqualsIgnoreVersion(_typeId))
                    FirePropertyChanged();
            }
        }

        /// <summary>
        /// Calls Validate again after the setter, so validation runs even when the name is
        /// unchanged and the setter returns early.
        /// </summary>
        internal void SetTypeName(string name)
        {
            TypeName = name;
            Validate();
        }

        public ElementViewModel Element
        {
            get => _element;
            set
            {
                if (_element == value)
                    return;

                // The new element is parented to this model before validating, and ValidateElement
                // then reads its StereoTypeId; a null element skips parenting and records the
                // missing-stereotype error.
                _element = value;
                _element?.SetParentViewModel(this);
                Validate();
                FirePropertyChanged();
            }
        }

        private void ValidateElement()
        {
            string validationError = null;
            // Missing either the element or its stereotype id gives the same localized error under
            // Element.
            if (_element == null || _element.StereoTypeId == null)
                validationError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");

            SetValidationError(nameof(Element), validationError);
        }

        /// <summary>
        /// Appends the element and dialog settings to the base children; either field is still null
        /// until it has been loaded or assigned.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_element);
            children.Add(_dialogSettings);

            return children;
        }

        /// <summary>
        /// Assigns the Element or DialogSettings field directly, bypassing the setters, so no
        /// Validate runs and no notification fires; any other property name goes to the base. In
        /// every case the child is then parented to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Element))
            {
                _element = (ElementViewModel)childViewModel;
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

        public string Description
        {
            get => _description;
            set
            {
                if (_description == value)
                    return;

                _description = value;
                Validate();
                FirePropertyChanged();
            }
        }

        private void ValidateDescription()
        {
            string validationError = null;

            SetValidationError(nameof(Description), validationError);
        }

        public string TabPositionSettings
        {
            get => _tabPositionSettings;
            set
            {
                if (_tabPositionSettings == value)
                    return;

                _tabPositionSettings = value;
                Validate();
                FirePropertyChanged();
            }
        }

        private void ValidateTabPositionSettings()
        {
            string validationError = null;

            SetValidationError(nameof(TabPositionSettings), validationError);
        }

        /// <summary>
        /// IsReadOnly and CanGoToType change without running Validate; their validators record no
        /// error in any case.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly == value)
                    return;

                _isReadOnly = value;
                FirePropertyChanged();
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError(nameof(IsReadOnly), validationError);
        }

        public bool CanGoToType
        {
            get => _canGoToType;
            set
            {
                if (_canGoToType == value)
                {
                    return;
                }
                _canGoToType = value;
                FirePropertyChanged();
            }
        }

        private void ValidateCanGoToType()
        {
            string validationError = null;

            SetValidationError(nameof(CanGoToType), validationError);
        }

        private void ValidateProcessResultAction()
        {
            string validationError = null;

            SetValidationError(nameof(ProcessResultAction), validationError);
        }

        public DialogSettingsViewModel DialogSettings
        {
            get => _dialogSettings;
            set
            {
                if (_dialogSettings == value)
                    return;

                // The new settings are parented to this model before validation, as with Element.
                _dialogSettings = value;
                _dialogSettings?.SetParentViewModel(this);
                Validate();
                FirePropertyChanged();
            }
        }

        private void ValidateDialogSettings()
        {
            string validationError = null;

            SetValidationError(nameof(DialogSettings), validationError);
        }
    }
}
