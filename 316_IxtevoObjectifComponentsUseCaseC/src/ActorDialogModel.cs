/*
 * Holds the editable state of an actor's dialog: name, abstract flag, description, tab layout, an
 * element carrying the stereotype, dialog size settings, a history view and a list of
 * communicating use cases. Data arrives from an ActorDialogData through CopyFromViewData and
 * passes through the property setters. Most setters re-run Validate before announcing the change,
 * so validation errors stay in step with every edit. Validate runs one check per property, and
 * only the Name and Element checks can produce an error. Child view models are tracked through
 * GetChildren and AddChild, and LastOpenedDiagram is shared with an enclosing ActorNodeDialogModel
 * when there is one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Registered against ActorDialogData, the view-data type that CopyFromViewData and
    /// CopyToViewData cast to; passing any other ViewData type to those methods throws
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ActorDialogData))]
    public class ActorDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        public Action<ViewModel> ProcessResultAction { get; set; }

        private bool _abstract;
        private string _description;
        private string _name;
        private bool _isReadOnly;
        private string _tabPositionSettings;
        private string _identifier;
        private CommunicatingUseCaseViewModel _selectedUseCase;
        private ViewModel _lastOpenedDiagram;
        /// <summary>
        /// True when CommunicatingUseCases holds at least one item; it is set only inside this
        /// class, by the constructor and the collection-change handler.
        /// </summary>
        public bool UseCasesTabHasContent { get; private set; }

        public ActorDialogModel()
        {
            // Wraps the private collection so callers can observe it but not edit it; items are
            // added and removed through CreateItemInCommunicatingUseCases,
            // RemoveItemFromCommunicatingUseCases, AddChild or CopyFromViewData.
            CommunicatingUseCases = new ReadOnlyObservableCollection<CommunicatingUseCaseViewModel>(_communicatingUseCases);
            // Set here, while the collection is still empty, so it is always false at this
            // point; every later change to the collection recomputes it.
            UseCasesTabHasContent = CommunicatingUseCases.Any();
            // Recomputes the flag and announces it on every change to the use-case list; for
            // example, adding the first item flips it from false to true, and removing the last
            // item flips it back.
            _communicatingUseCases.CollectionChanged += (sender, e) =>
            {
                UseCasesTabHasContent = CommunicatingUseCases.Any();
                FirePropertyChanged(nameof(UseCasesTabHasContent));
            };
            // Runs all checks once, so a fresh dialog already carries its errors: with Name and
            // Element both null, the empty-name and missing-stereotype messages are set before any
            // data is copied in.
            Validate();
            ObserveChildren(_communicatingUseCases);
        }

        public bool Abstract
        {
            get
            {
                return _abstract;
            }
            set
            {
                // The equality guard means that assigning the current value neither re-validates
                // nor raises PropertyChanged.
                if (_abstract != value)
                {
                    _abstract = value;
                    // Validate runs before the change is announced, so listeners that read
                    // validation state on PropertyChanged see errors that already reflect the new
                    // value.
                    Validate();
                    FirePropertyChanged(nameof(Abstract));
                }
            }
        }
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
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // ValidateName flags null or empty names, so setting "" here records the
                // empty-name error on the Validate call below.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private ElementStateViewModel _element;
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
                    // A new element is parented to this dialog; setting null skips that step but
                    // still re-validates, which records the missing-stereotype error.
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }

        #region Validation/Infrastructure

        /// <summary>
        /// Re-runs every per-property check on any validated change; each check overwrites its
        /// property's entry, so fixing a condition also clears its error.
        /// </summary>
        protected override void Validate()
        {
            ValidateAbstract();
            ValidateDescription();
            ValidateName();
            ValidateElement();
            ValidateIsReadOnly();
            ValidateTabPositionSettings();
            ValidateIdentifier();
            ValidateCommunicatingUseCases();
            ValidateSelectedUseCase();
            ValidateUseCasesTabHasContent();
            ValidateLastOpenedDiagram();
            ValidateProcessResultAction();
            ValidateDialogSettings();
            ValidateElementDialogHistoryView();
        }

        private void ValidateAbstract()
        {
            string validationError = null;
            SetValidationError(nameof(Abstract), validationError);
        }

        private void ValidateElement()
        {
            string validationError = null;
            // An element that has no stereotype id counts as missing, the same as having no
            // element at all.
            if (_element == null || _element.StereoTypeId == null)
                validationError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            SetValidationError(nameof(Element), validationError);
        }

        /// <summary>
        /// Lists the child view models for the base class: first the base children, then every use
        /// case, then the element, dialog settings and history view, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_communicatingUseCases.Cast<ViewModel>());
            result.Add(_element);
            result.Add(_dialogSettings);
            result.Add(_elementDialogHistoryView);
            return result;
        }

        /// <summary>
        /// Routes a child to its slot by property name. Fields are assigned directly, so unlike the
        /// public setters this path raises no PropertyChanged and runs no Validate; a use case
        /// added here still goes through the collection handler that updates UseCasesTabHasContent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(CommunicatingUseCases))
            {
                _communicatingUseCases.Add((CommunicatingUseCaseViewModel)childViewModel);
            }
            else if (propertyName == nameof(Element))
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == nameof(DialogSettings))
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else if (propertyName == nameof(ElementDialogHistoryView))
            {
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Every child, whichever branch took it, ends up parented to this dialog.
            childViewModel.SetParentViewModel(this);
        }

        #endregion Validation/Infrastructure

        #region Copying

        /// <summary>
        /// Assigns through the public setters, so each changed value re-validates and raises its
        /// own notification. A null element, settings or history view in the source clears the
        /// current one rather than keeping it.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (ActorDialogData)viewData;

            Name = source.Name;
            Abstract = source.Abstract;
            Description = source.Description;

            TabPositionSettings = source.TabPositionSettings;
            Identifier = source.Identifier;

            // Any add or remove this helper makes raises CollectionChanged, which keeps
            // UseCasesTabHasContent in step with the copied list.
            _communicatingUseCases.CopyFromViewDataCollection(this, source.CommunicatingUseCases);
            // GetOrCreate receives this dialog as the parent together with the source data.
            Element = source.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, source.Element) : null;
            DialogSettings = source.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, source.DialogSettings) : null;
            ElementDialogHistoryView = source.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, source.ElementDialogHistoryView) : null;
        }

        /// <summary>
        /// Writes the name, abstract flag, description, use cases, element, dialog settings and tab
        /// layout back into the view data; a null element or null settings becomes null in the
        /// output.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var result = (ActorDialogData)viewData;
            result.Name = Name;
            result.Abstract = Abstract;
            result.Description = Description;
            result.CommunicatingUseCases = _communicatingUseCases.GetViewDataCollection<CommunicatingUseCaseViewData>();
            result.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            result.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            result.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Observes only this dialog's own entity, and observes nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion Copying

        /// <summary>
        /// Changing this only raises PropertyChanged and does not re-validate; an enclosing
        /// ActorNodeDialogModel reads it for its own IsReadOnly.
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
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }

        private void ValidateDescription()
        {
            string validationError = null;
            SetValidationError(nameof(Description), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            // IsNullOrEmpty rejects null and "" but accepts whitespace, so a name of " " passes.
            if (string.IsNullOrEmpty(_name))
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            SetValidationError(nameof(Name), validationError);
        }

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

        public string Identifier
        {
            get
            {
                return _identifier;
            }
            // Settable only within the assembly, and it skips Validate; in this class,
            // CopyFromViewData is the only caller that assigns it.
            internal set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        private void ValidateIdentifier()
        {
            string validationError = null;
            SetValidationError(nameof(Identifier), validationError);
        }

        private readonly ViewModelCollection<CommunicatingUseCaseViewModel> _communicatingUseCases = new ViewModelCollection<CommunicatingUseCaseViewModel>();
        public ReadOnlyObservableCollection<CommunicatingUseCaseViewModel> CommunicatingUseCases { get; private set; }

        /// <summary>
        /// Creates a new use-case entry and appends it. With localInitialization true, the item is
        /// built here and initialised with this dialog's EntityId and with this dialog as owner;
        /// otherwise ViewModelService builds it. Either way the add raises CollectionChanged, so
        /// adding the first item sets UseCasesTabHasContent to true.
        /// </summary>
        public CommunicatingUseCaseViewModel CreateItemInCommunicatingUseCases(bool localInitialization)
        {
            CommunicatingUseCaseViewModel createdViewModel;
            if (localInitialization)
            {
                createdViewModel = new CommunicatingUseCaseViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<CommunicatingUseCaseViewModel>(this);
            }

            _communicatingUseCases.Add(this, createdViewModel);
            return createdViewModel;
        }

        public void RemoveItemFromCommunicatingUseCases(CommunicatingUseCaseViewModel item)
        {
            // Removing the last item makes UseCasesTabHasContent false through the collection
            // handler.
            _communicatingUseCases.Remove(item);
        }

        private void ValidateCommunicatingUseCases()
        {
            string validationError = null;
            SetValidationError(nameof(CommunicatingUseCases), validationError);
        }

        public CommunicatingUseCaseViewModel SelectedUseCase
        {
            get { return _selectedUseCase; }
            set
            {
                // Only a different reference is stored, and this setter does not re-validate.
                if (_selectedUseCase != value)
                {
                    _selectedUseCase = value;
                    // The change is announced under the name SelectedUseCase.
                    FirePropertyChanged(nameof(SelectedUseCase), false);
                }
            }
        }

        private void ValidateSelectedUseCase()
        {
            string validationError = null;
            SetValidationError(nameof(SelectedUseCase), validationError);
        }

        /// <summary>
        /// When the parent is an ActorNodeDialogModel, the value lives on that node: reads come
        /// from the node, and writes go to the node as well as to the local field. Without such a
        /// parent the local field is used, so a dialog later attached to a node returns the node's
        /// value rather than the one it stored earlier.
        /// </summary>
        public ViewModel LastOpenedDiagram
        {
            get
            {
                if (ParentViewModel != null && ParentViewModel is ActorNodeDialogModel)
                    return ((ActorNodeDialogModel)ParentViewModel).LastOpenedDiagram;
                return _lastOpenedDiagram;
            }
            set
            {
                if (ParentViewModel != null && ParentViewModel is ActorNodeDialogModel)
                    ((ActorNodeDialogModel)ParentViewModel).LastOpenedDiagram = value;
                _lastOpenedDiagram = value;
            }
        }

        private void ValidateUseCasesTabHasContent()
        {
            string validationError = null;
            SetValidationError(nameof(UseCasesTabHasContent), validationError);
        }

        private void ValidateLastOpenedDiagram()
        {
            string validateError = null;
            SetValidationError(nameof(LastOpenedDiagram), validateError);
        }

        private void ValidateProcessResultAction()
        {
            string validateError = null;
            SetValidationError(nameof(ProcessResultAction), validateError);
        }

        private DialogSettingsViewModel _dialogSettings;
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

        /// <summary>
        /// Falls back to 0 when there are no dialog settings; ActorNodeDialogModel.GetCustomWidth
        /// forwards to this method.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Falls back to 0 when there are no dialog settings, just as GetCustomWidth does.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }

        private ElementDialogHistoryViewModel _elementDialogHistoryView;
        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get { return _elementDialogHistoryView; }
            // The setter is private, so outside code can fill this only through CopyFromViewData
            // or AddChild.
            private set
            {
                if (_elementDialogHistoryView != value)
                {
                    _elementDialogHistoryView = value;
                    if (_elementDialogHistoryView != null)
                    {
                        _elementDialogHistoryView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ElementDialogHistoryView));
                }
            }
        }

        private void ValidateElementDialogHistoryView()
        {
            string validationError = null;
            SetValidationError(nameof(ElementDialogHistoryView), validationError);
        }
    }
}
