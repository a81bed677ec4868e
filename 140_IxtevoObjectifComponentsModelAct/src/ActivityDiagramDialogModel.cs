/*
 * Holds the editable state of the activity diagram dialog: its name, description, tab settings,
 * diagram context, two child lists of refined use cases and test cases, a dialog-settings child
 * and an element-state child. CopyFromViewData loads an ActivityDiagramDialogData through the
 * property setters, and CopyToViewData writes the state back. Each tracked setter runs the full
 * Validate pass before raising its change notification, and only Name and Element can produce
 * errors. Children enter either through AddChild, which the base class drives by property name, or
 * through the CreateItemIn… methods, and every child gets this model as its parent. GetCustomWidth
 * and GetCustomHeight expose the dialog size for the dialog interfaces.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    // View model for the activity diagram dialog settings.
    [ViewModelAttribute(typeof(ActivityDiagramDialogData))]
    public class ActivityDiagramDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {

        #region Fields

        /// <summary>
        /// Backing list of refined use-case children. Outside code sees it only through the
        /// read-only wrapper, so items are added through
        /// CreateItemInChildActDiagramRefinesUseCaseRshps or AddChild, and both of those attach
        /// this model as parent.
        /// </summary>
        private readonly ViewModelCollection<RefiningUseCaseViewModel> _childActDiagramRefinesUseCaseRshps = new ViewModelCollection<RefiningUseCaseViewModel>();

        /// <summary>
        /// Backing list of refined test-case children, guarded the same way as the use-case list
        /// through its own read-only wrapper and create/remove methods.
        /// </summary>
        private readonly ViewModelCollection<RefiningTestCaseViewModel> _childActDiagramRefinesTestCaseRshps = new ViewModelCollection<RefiningTestCaseViewModel>();

        private string _name;

        /// <summary>
        /// Held only on this model: it is not listed in GetChildren and is not read or written by
        /// CopyFromViewData or CopyToViewData.
        /// </summary>
        private RefiningTestCaseViewModel _selectedTestCase;

        private RefiningUseCaseViewModel _selectedUseCase;

        private bool _openDiagram;

        /// <summary>
        /// A free text diagram describtion
        /// </summary>
        private string _diagramDescription;

        /// <summary>
        /// Tab position settings (organizer settings)
        /// </summary>
        private string _tabPositionSettings;

        /// <summary>
        /// Open the diagram in read only mode, so the user can't make any changes within Objectif.
        /// By invoking extended functions (i.e. Auto-Layout), changes are also possible.
        /// </summary>
        private bool _isReadOnly;

        /// <summary>
        /// Dialog-settings child. Its Width and Height feed GetCustomWidth and GetCustomHeight.
        /// </summary>
        private DialogSettingsViewModel _dialogSettings;

        /// <summary>
        /// Name of the diagram context in which the diagram is opened.
        /// Only available during diagram opening and creation.
        /// </summary>
        private string _diagramContextName;

        /// <summary>
        /// ID of the diagram context in which the diagram is opened.
        /// Only available during diagram opening and creation.
        /// </summary>
        private EntityId _diagramContextId;

        /// <summary>
        /// Element-state child. ValidateElement requires it and its StereoTypeId to be non-null.
        /// </summary>
        private ElementStateViewModel _element;
        #endregion Fields

        #region Constructors

        public ActivityDiagramDialogModel()
        {
            // The wrappers are views over the backing lists, so items added later to the private
            // lists show up in these properties without being reassigned.
            ChildActDiagramRefinesUseCaseRshps = new ReadOnlyObservableCollection<RefiningUseCaseViewModel>(_childActDiagramRefinesUseCaseRshps);
            ChildActDiagramRefinesTestCaseRshps = new ReadOnlyObservableCollection<RefiningTestCaseViewModel>(_childActDiagramRefinesTestCaseRshps);            

            // Runs before any data is loaded, while _name and _element are still null, so a fresh
            // dialog starts with both the Name error and the Element error set.
            Validate();

            ObserveChildren(_childActDiagramRefinesUseCaseRshps);
            ObserveChildren(_childActDiagramRefinesTestCaseRshps);
        }

        #endregion Constructors

        #region Properties
        #region ActivityDiagramDialog Properties

        /// <summary>
        /// Callback taking a ViewModel, assigned from outside. ValidateProcessResultAction reports
        /// no error for it whether it is set or null.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                // Plain string comparison, so assigning the current text again does nothing, while
                // a change only in letter case counts as a change.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Runs the whole Validate pass, not just ValidateName, before the change
                    // notification goes out.
                    Validate();
                    // A property setter compiles to a method named "set_Name", so cutting the
                    // first four characters leaves "Name". The same pattern is used in every
                    // setter here.
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        // Element to be edited
        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                // Compares by reference, so passing the same instance again is a no-op, but a
                // different instance with equal content still re-parents, validates and notifies.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    if (_element != null)
                    {
                        // Attaches the child before Validate runs, so the new element is already
                        // linked to this dialog when ValidateElement reads its StereoTypeId.
                        _element.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        // A selected TestCase to link to a new act diagram. Selection can be made from "CreateActDiagramDialog"
        public RefiningTestCaseViewModel SelectedTestCase
        {
            get { return _selectedTestCase; }
            set
            {
                if (!ReferenceEquals(_selectedTestCase, value))
                {
                    _selectedTestCase = value;
                    // Unlike the data setters, this runs no Validate and passes false as the
                    // second argument to FirePropertyChanged.
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4), false);
                }
            }
        }

        // A selected UseCase to link to a new act diagram. Selection can be made from "CreateActDiagramDialog"
        public RefiningUseCaseViewModel SelectedUseCase
        {
            get { return _selectedUseCase; }
            set
            {
                if (!ReferenceEquals(_selectedUseCase, value))
                {
                    _selectedUseCase = value;
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4), false);
                }
            }
        }

        #endregion ActivityDiagramDialog Properties
        #endregion Properties

        #region Methods
        /// <summary>
        /// Calls every per-property validator. Only ValidateName and ValidateElement can record an
        /// error; the others pass null for their key.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateOpenDiagram();
            ValidateChildActDiagramRefinesUseCaseRshps();
            ValidateChildActDiagramRefinesTestCaseRshps();
            ValidateSelectedTestCase();
            ValidateSelectedUseCase();
            ValidateDiagramDescription();
            ValidateLastOpenedDiagram();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateProcessResultAction();
            ValidateDialogSettings();
            ValidateDiagramContextName();
            ValidateDiagramContextId();
        }

        /// <summary>
        /// True only if this model is valid and Element exists and is valid with its own children.
        /// For example, a valid name with a null Element gives false.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return base.IsValid && Element != null && Element.SelfAndChildrenAreValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Runs before base.IsValid is read, so the returned value is taken after the
                // dialog validation has been propagated.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        private void ValidateName()
        {
            string validationError = null;

            // IsNullOrEmpty rejects null and "", but a name made only of spaces passes.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", validationError);
        }

        private void ValidateElement()
        {
            string validationError = null;

            // One error covers two cases: no element at all, or an element without a stereotype
            // ID.
            if (_element == null || _element.StereoTypeId == null)
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }

            SetValidationError("Element", validationError);
        }

        #region Children Management

        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base class's children and adds this model's own children: both
            // relationship lists, then the dialog settings and the element.
            var children = base.GetChildren();

            children.AddRange(_childActDiagramRefinesUseCaseRshps.Cast<ViewModel>());
            children.AddRange(_childActDiagramRefinesTestCaseRshps.Cast<ViewModel>());

            children.Add(_dialogSettings);
            children.Add(_element);

            return children;
        }

        /// <summary>
        /// Called by the base class with the property name a child belongs to. It assigns the
        /// fields directly, bypassing the public setters, so no Validate pass or property-change
        /// event runs here.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ChildActDiagramRefinesUseCaseRshps":
                    _childActDiagramRefinesUseCaseRshps.Add((RefiningUseCaseViewModel)childViewModel);
                    break;

                case "ChildActDiagramRefinesTestCaseRshps":
                    _childActDiagramRefinesTestCaseRshps.Add((RefiningTestCaseViewModel)childViewModel);
                    break;

                case "DialogSettings":
                    _dialogSettings = (DialogSettingsViewModel)childViewModel;
                    break;

                case "Element":
                    _element = (ElementStateViewModel)childViewModel;
                    break;

                default:
                    // Names not handled here go to the base class, yet the child is still parented
                    // to this model below.
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every branch, including the default one.
            childViewModel.SetParentViewModel(this);
        }

        #endregion Children Management

        #region Data Management

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a different ViewData type is passed in.
            var lViewData = (ActivityDiagramDialogData)viewData;
            // Goes through the public setters, so each changed value triggers a full Validate pass
            // and a notification while loading.
            Name = lViewData.Name;
            DiagramDescription = lViewData.DiagramDescription;
            TabPositionSettings = lViewData.TabPositionSettings;
            DiagramContextName = lViewData.DiagramContextName;
            DiagramContextId = lViewData.DiagramContextId;
            // Fills the backing list from the view data's collection and passes this model so the
            // created items are parented to it.
            _childActDiagramRefinesUseCaseRshps.CopyFromViewDataCollection(this, lViewData.ChildActDiagramRefinesUseCaseRshps);
            _childActDiagramRefinesTestCaseRshps.CopyFromViewDataCollection(this, lViewData.ChildActDiagramRefinesTestCaseRshps);

            // GetOrCreate with this as parent either returns an existing view model for the data
            // or creates one. A null entry in the data clears the settings.
            DialogSettings = (lViewData.DialogSettings != null)
                ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, lViewData.DialogSettings)
                : null;

            // A missing element in the data sets Element to null, which leaves the
            // StereotypeIsMissing error active.
            Element = (lViewData.Element != null) ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, lViewData.Element) : null;

            // If the dialog data has not been saved yet (version 0), the diagram is opened by default.
            if (Version == 0)
            {
                // Version 0 marks dialog data that has not been stored yet, so a newly created
                // diagram is opened by default. Loaded data with a higher version leaves
                // OpenDiagram unchanged.
                OpenDiagram = true;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes the dialog's values back into the ViewData it was given, turning each child
            // view model into its own view-data type.
            var lViewData = (ActivityDiagramDialogData)viewData;
            lViewData.Name = Name;
            lViewData.DiagramDescription = DiagramDescription;
            lViewData.DiagramContextName = DiagramContextName;
            lViewData.DiagramContextId = DiagramContextId;
            lViewData.ChildActDiagramRefinesUseCaseRshps = _childActDiagramRefinesUseCaseRshps.GetViewDataCollection<RefiningUseCaseViewData>();
            lViewData.ChildActDiagramRefinesTestCaseRshps = _childActDiagramRefinesTestCaseRshps.GetViewDataCollection<RefiningTestCaseViewData>();
            // Each child turns itself into its own view data. A null child is written as null.
            lViewData.DialogSettings = (DialogSettings != null) ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            lViewData.Element = (Element != null) ? Element.GetViewData<ElementStateViewData>() : null;
            lViewData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Lazily yields this dialog's own entity ID and the context ID, skipping either one that
        /// is null, so zero, one or two IDs are returned.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (DiagramContextId != null)
            {
                yield return DiagramContextId;
            }
        }

        #endregion Data Management

        // Whether a diagram should be opened via navigation tree or not
        public bool OpenDiagram
        {
            get
            {
                return _openDiagram;
            }
            set
            {
                // There is no equality check, so every assignment, including one with the current
                // value, raises a change event.
                _openDiagram = value;
                FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
            }
        }

        private void ValidateOpenDiagram()
        {
            var validationError = (string)null;
            // The error passed is always null, so this key never holds a validation error. The
            // other validators that build a null string work the same way.
            SetValidationError("OpenDiagram", validationError);
        }

        public ReadOnlyObservableCollection<RefiningUseCaseViewModel> ChildActDiagramRefinesUseCaseRshps { get; private set; }

        /// <summary>
        /// When localInitialization is true, the item is built here and initialised with this
        /// dialog's EntityId. Otherwise ViewModelService creates it. Either way it is added with
        /// this model as parent and returned for the caller to fill in.
        /// </summary>
        public RefiningUseCaseViewModel CreateItemInChildActDiagramRefinesUseCaseRshps(bool localInitialization)
        {
            RefiningUseCaseViewModel item;
            if (localInitialization)
            {
                item = new RefiningUseCaseViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RefiningUseCaseViewModel>(this);
            }

            // Adding through the backing list updates the read-only
            // ChildActDiagramRefinesUseCaseRshps view at once.
            _childActDiagramRefinesUseCaseRshps.Add(this, item);
            return item;
        }

        public void RemoveItemFromChildActDiagramRefinesUseCaseRshps(RefiningUseCaseViewModel item)
        {
            // Removes the item from the backing list, and with it from the read-only view.
            _childActDiagramRefinesUseCaseRshps.Remove(item);
        }

        public ReadOnlyObservableCollection<RefiningTestCaseViewModel> ChildActDiagramRefinesTestCaseRshps { get; private set; }

        /// <summary>
        /// Same two-way creation as the use-case version, but the item goes into the test-case
        /// list.
        /// </summary>
        public RefiningTestCaseViewModel CreateItemInChildActDiagramRefinesTestCaseRshps(bool localInitialization)
        {
            RefiningTestCaseViewModel item;
            if (localInitialization)
            {
                item = new RefiningTestCaseViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RefiningTestCaseViewModel>(this);
            }

            _childActDiagramRefinesTestCaseRshps.Add(this, item);
            return item;
        }

        public void RemoveItemFromChildActDiagramRefinesTestCaseRshps(RefiningTestCaseViewModel item)
        {
            // Removes the item from the backing test-case list.
            _childActDiagramRefinesTestCaseRshps.Remove(item);
        }

        private void ValidateSelectedTestCase()
        {
            var validationError = (string)null;
            SetValidationError("SelectedTestCase", validationError);
        }

        private void ValidateSelectedUseCase()
        {
            var validationError = (string)null;
            SetValidationError("SelectedUseCase", validationError);
        }

        // A free text diagram describtion
        public string DiagramDescription
        {
            get
            {
                return _diagramDescription;
            }
            set
            {
                // Only a real change runs Validate and notifies, as in the Name setter.
                if (_diagramDescription != value)
                {
                    var oldValue = _diagramDescription;
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        private void ValidateDiagramDescription()
        {
            var validationError = (string)null;
            SetValidationError("DiagramDescription", validationError);
        }

        /// <summary>
        /// Auto-property: assigning it raises no change notification and runs no validation.
        /// </summary>
        public ViewModel LastOpenedDiagram
        {
            get; set;
        }

        private void ValidateLastOpenedDiagram()
        {
            var validationError = (string)null;
            SetValidationError("LastOpenedDiagram", validationError);
        }

        // Tab position settings (organizer settings)
        public string TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                // Same change-guarded pattern: store the value, validate, then notify.
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            var validationError = (string)null;
            SetValidationError("TabPositionSettings", validationError);
        }

        private void ValidateChildActDiagramRefinesUseCaseRshps()
        {
            var validationError = (string)null;
            SetValidationError("ChildActDiagramRefinesUseCaseRshps", validationError);
        }

        private void ValidateChildActDiagramRefinesTestCaseRshps()
        {
            var validationError = (string)null;
            SetValidationError("ChildActDiagramRefinesTestCaseRshps", validationError);
        }

        // Open the diagram in read only mode, so the user can't make any changes within Objectif.
        // By invoking extended functions (i.e. Auto-Layout), changes are also possible.
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Notifies only on a real change, and runs no Validate pass.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            var validationError = (string)null;
            SetValidationError("IsReadOnly", validationError);
        }

        private void ValidateProcessResultAction()
        {
            var validationError = (string)null;
            SetValidationError("ProcessResultAction", validationError);
        }

        #region IDialogModel Methods

        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                // Reference check: the same instance again is ignored. A new instance is parented,
                // validated and announced.
                if (!ReferenceEquals(_dialogSettings, value))
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        private void ValidateDialogSettings()
        {
            var validationError = (string)null;
            SetValidationError("DialogSettings", validationError);
        }

        public long GetCustomWidth()
        {
            // Returns 0 when no dialog settings are loaded. For example, settings with Width 800
            // give 800.
            return ((_dialogSettings != null) ? _dialogSettings.Width : 0);
        }

        public long GetCustomHeight()
        {
            // Height counterpart of GetCustomWidth, also 0 when there are no settings.
            return ((_dialogSettings != null) ? _dialogSettings.Height : 0);
        }
        #endregion IDialogModel Methods

        // Name of the diagram context in which the diagram is opened.
        // Only available during diagram opening and creation.
        public string DiagramContextName
        {
            get
            {
                return _diagramContextName;
            }
            set
            {
                // Change-guarded like the other string setters.
                if (_diagramContextName != value)
                {
                    var oldValue = _diagramContextName;
                    _diagramContextName = value;
                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        // ID of the diagram context in which the diagram is opened.
        // Only available during diagram opening and creation.
        public EntityId DiagramContextId
        {
            get
            {
                return _diagramContextId;
            }
            set
            {
                // Always stores the value and runs Validate, but raises the change event only when
                // the ID really changes. null to an ID fires, null to null does not, and IDs for
                // which EqualsIgnoreVersion returns true do not.
                var oldValue = _diagramContextId;
                _diagramContextId = value;
                Validate();
                if ((oldValue == null && _diagramContextId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramContextId)))
                {
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        private void ValidateDiagramContextName()
        {
            var validationError = (string)null;
            SetValidationError("DiagramContextName", validationError);
        }

        private void ValidateDiagramContextId()
        {
            var validationError = (string)null;
            SetValidationError("DiagramContextId", validationError);
        }

        #endregion Methods
    }
}
