/*
 * Holds the editable state of a test case dialog and moves it between itself and a
 * TestCaseDialogData through CopyFromViewData and CopyToViewData. That state is text fields,
 * flags, single child view models and several lists of related items. Each list is a private
 * ViewModelCollection shown to callers as a read-only wrapper, filled through CreateItemIn…,
 * AddChild or CopyFromViewData and emptied through RemoveItemFrom…. Most setters store the value,
 * rerun Validate across every property and then raise a change notification, so validation state
 * is current before listeners react. GetChildren and AddChild give the framework one list of all
 * children and route incoming ones by property name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    /// <summary>
    /// Test case view model.
    /// </summary>
    [ViewModel(typeof(TestCaseDialogData))]
    public class TestCaseDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        #region Local fields
        /// <summary>
        /// Current choice among ChildTestCaseAttachRships; it lives only in the view model and is
        /// neither read from nor written to the dialog data.
        /// </summary>
        private TestCaseAttachRshipViewModel _selectedFileProduct;
        /// <summary>
        /// Current choice among SuccessorTestCases; not part of the dialog data.
        /// </summary>
        private TestCaseDialogSuccessorTestCasesViewModel _selectedSuccessorTestCase;
        /// <summary>
        /// Current choice among PredecessorTestCases; not part of the dialog data.
        /// </summary>
        private TestCaseDialogPredecessorTestCasesViewModel _selectedPredecessorTestCase;

        // Members bound to UI
        private string _description;
        /// <summary>
        /// These text fields are filled by CopyFromViewData through their setters and written back
        /// as they are by CopyToViewData.
        /// </summary>
        private string _preConditions;
        private string _testInputs;
        private string _postConditions;
        private string _expectedOutputs;
        private string _identifier;
        private string _name;
        /// <summary>
        /// Assigned once by InitSubElements in the constructor and never replaced, which is why
        /// SubElements has only a getter and raises no change notification.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Assigned once by InitSubTestCaseSteps in the constructor; like _subElements it is never
        /// replaced afterwards.
        /// </summary>
        private ObservableCompositeList _subTestCaseSteps;
        /// <summary>
        /// Backing list for TestCaseScenarios; only this class adds or removes items, while callers
        /// see the read-only wrapper created in the constructor.
        /// </summary>
        private readonly ViewModelCollection<TestCaseScenarioViewModel> _testCaseScenarios = new ViewModelCollection<TestCaseScenarioViewModel>();
        /// <summary>
        /// Single child slot filled from the data or by AddChild; it is appended to GetChildren
        /// even when unset.
        /// </summary>
        private ElementStateViewModel _element;
        /// <summary>
        /// Both sort criteria start at ViewModelTypeAndName and change only through their setters,
        /// which notify but do not validate.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
        private TreeViewSortCriteria _subTestCaseStepsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
        /// <summary>
        /// Catch-all children, filled from the data's AdditionalChildren list and from AddChild
        /// under "AdditionalChildren"; GetChildren lists them last.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Starts true, so the dialog stays read-only until some caller sets IsReadOnly to false;
        /// neither copy method touches it.
        /// </summary>
        private bool _isReadOnly = true;
        private readonly ViewModelCollection<TestCaseVerifyReqRshpViewModel> _testCaseVerifyReqRshps = new ViewModelCollection<TestCaseVerifyReqRshpViewModel>();
        private TestCaseVerifyReqRshpViewModel _selectedRequirement;
        private TestCaseVerifyUseCaseRshpViewModel _selectedUseCase;
        /// <summary>
        /// Read only while the dialog has no parent; with a parent, LastOpenedDiagram reads and
        /// writes the parent's value instead.
        /// </summary>
        private ViewModel _lastOpenedDiagram;
        /// <summary>
        /// Opaque string copied both ways between view model and data; nothing in this class parses
        /// it.
        /// </summary>
        private string _tabPositionSettings;
        /// <summary>
        /// Second id reported by GetObservedEntityIds next to EntityId; its setter compares ids
        /// with EqualsIgnoreVersion.
        /// </summary>
        private EntityId _sliceId;
        private readonly ViewModelCollection<TestCaseAttachRshipViewModel> _childTestCaseAttachRships = new ViewModelCollection<TestCaseAttachRshipViewModel>();
        private readonly ViewModelCollection<TestCaseVerifyUseCaseRshpViewModel> _testCaseVerifyUseCaseRshps = new ViewModelCollection<TestCaseVerifyUseCaseRshpViewModel>();
        private ElementVariationViewModel _elementVariation;
        private readonly ViewModelCollection<TestCaseAssociatedProjectUserViewModel> _associatedProjectUsers = new ViewModelCollection<TestCaseAssociatedProjectUserViewModel>();
        private TestCaseAssociatedProjectUserViewModel _selectedAssociatedProjectUser;
        private readonly ViewModelCollection<TestCaseDialogTestCaseStepViewModel> _testCaseSteps = new ViewModelCollection<TestCaseDialogTestCaseStepViewModel>();
        /// <summary>
        /// Flag copied from the dialog data; nothing in this class branches on it.
        /// </summary>
        private bool _isCreateVerifyTestCaseRequirementDialog;
        /// <summary>
        /// Source of the custom size; while it is null, GetCustomWidth and GetCustomHeight both
        /// return 0.
        /// </summary>
        private DialogSettingsViewModel _dialogSettings;
        private readonly ViewModelCollection<TestCaseDialogPredecessorTestCasesViewModel> _predecessorTestCases = new ViewModelCollection<TestCaseDialogPredecessorTestCasesViewModel>();
        private readonly ViewModelCollection<TestCaseDialogSuccessorTestCasesViewModel> _successorTestCases = new ViewModelCollection<TestCaseDialogSuccessorTestCasesViewModel>();
        /// <summary>
        /// Long value copied both ways; its validation never sets a message, so any number is
        /// accepted.
        /// </summary>
        private long _position;
        /// <summary>
        /// These four flags are read from and written to the data; this class only stores them,
        /// validates and notifies.
        /// </summary>
        private bool _hasAddSuccessorTestCase;
        private bool _hasAddPredecessorTestCase;
        private bool _hasRemoveSuccessorTestCase;
        private bool _hasRemovePredecessorTestCase;
        /// <summary>
        /// Backing list for TestCasesFromDeletedControlFlows, filled from the data or through
        /// CreateItemInTestCasesFromDeletedControlFlows.
        /// </summary>
        private readonly ViewModelCollection<TestCasesFromDeletedControlFlowsModel> _testCasesFromDeletedControlFlows = new ViewModelCollection<TestCasesFromDeletedControlFlowsModel>();
        /// <summary>
        /// History child; its property setter is private, so only CopyFromViewData and AddChild
        /// assign it.
        /// </summary>
        private ElementDialogHistoryViewModel _elementDialogHistoryView;
        #endregion
        #region Interface

        /// <summary>
        /// Action to be invoked when dialog processing is needed. This needs to be assigned for dialog to work.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
        #endregion
        /// <summary>
        /// Selection among ChildTestCaseAttachRships; it notifies only on an actual change and runs
        /// no validation.
        /// </summary>
        public TestCaseAttachRshipViewModel SelectedFileProduct
        {
            get { return _selectedFileProduct; }
            set
            {
                if (_selectedFileProduct != value)
                {
                    _selectedFileProduct = value;
                    FirePropertyChanged("SelectedFileProduct", false);
                }
            }
        }

        /// <summary>
        /// Selection among SuccessorTestCases, held only in the view model.
        /// </summary>
        public TestCaseDialogSuccessorTestCasesViewModel SelectedSuccessorTestCase
        {
            get
            {
                return _selectedSuccessorTestCase;
            }

            set
            {
                if (_selectedSuccessorTestCase != value)
                _selectedSuccessorTestCase = value;
                FirePropertyChanged("SelectedSuccessorTestCase", false);
            }
        }

        /// <summary>
        /// Selection among PredecessorTestCases, held only in the view model.
        /// </summary>
        public TestCaseDialogPredecessorTestCasesViewModel SelectedPredecessorTestCase
        {
            get
            {
                return _selectedPredecessorTestCase;
            }

            set
            {
                if(_selectedPredecessorTestCase != value)
                {
                    _selectedPredecessorTestCase = value;
                }
            }
        }
        #region Constructor
        /// <summary>
        /// Builds the public wrappers, runs a first validation, creates the two composite lists and
        /// registers the backing lists for child observation, in that order.
        /// </summary>
        public TestCaseDialogModel()
        {
            // Each wrapper is a live view over its private list, so items added later through the
            // backing field appear in the public property at once.
            TestCaseScenarios = new ReadOnlyObservableCollection<TestCaseScenarioViewModel>(_testCaseScenarios);
            TestCaseVerifyReqRshps = new ReadOnlyObservableCollection<TestCaseVerifyReqRshpViewModel>(_testCaseVerifyReqRshps);
            ChildTestCaseAttachRships = new ReadOnlyObservableCollection<TestCaseAttachRshipViewModel>(_childTestCaseAttachRships);
            TestCaseVerifyUseCaseRshps = new ReadOnlyObservableCollection<TestCaseVerifyUseCaseRshpViewModel>(_testCaseVerifyUseCaseRshps);
            AssociatedProjectUsers = new ReadOnlyObservableCollection<TestCaseAssociatedProjectUserViewModel>(_associatedProjectUsers);
            TestCaseSteps = new ReadOnlyObservableCollection<TestCaseDialogTestCaseStepViewModel>(_testCaseSteps);
            PredecessorTestCases = new ReadOnlyObservableCollection<TestCaseDialogPredecessorTestCasesViewModel>(_predecessorTestCases);
            SuccessorTestCases = new ReadOnlyObservableCollection<TestCaseDialogSuccessorTestCasesViewModel>(_successorTestCases);
            TestCasesFromDeletedControlFlows = new ReadOnlyObservableCollection<TestCasesFromDeletedControlFlowsModel>(_testCasesFromDeletedControlFlows);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            // Validate runs before any data arrives, so with _name still null the Name error is
            // set immediately; the first CopyFromViewData carrying a non-empty name clears it.
            Validate();
            // Must follow the wrapper assignments above: InitSubElements and InitSubTestCaseSteps
            // pass TestCaseScenarios and TestCaseSteps to AddList, and before those assignments
            // the properties are still null.
            InitSubElements();
            InitSubTestCaseSteps();
            // The backing lists themselves, not their read-only wrappers, are handed to
            // ObserveChildren.
            ObserveChildren(_testCaseScenarios);
            ObserveChildren(_testCaseVerifyReqRshps);
            ObserveChildren(_childTestCaseAttachRships);
            ObserveChildren(_testCaseVerifyUseCaseRshps);
            ObserveChildren(_associatedProjectUsers);
            ObserveChildren(_testCaseSteps);
            ObserveChildren(_predecessorTestCases);
            ObserveChildren(_successorTestCases);
            ObserveChildren(_additionalChildren);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Description of a test case [0, 10000]
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set 
            {
                // String inequality compares text, so assigning equal text is a no-op: no
                // validation and no notification.
                if (_description != value)
                {
					var __oldValue = _description;
                    _description = value;

                    // Validate reruns all 41 checks, not just this property's, before the change
                    // notification goes out, so bindings reading errors see the new state.
                    Validate();

                    FirePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Pre-conditions of a test case [0, 10000]
        /// </summary>
        public string PreConditions
        {
            get
            {
                return _preConditions;
            }
            set 
            {
                // Same compare, store, validate, notify sequence as Description; setting the same
                // text again does nothing.
                if (_preConditions != value)
                {
					var __oldValue = _preConditions;
                    _preConditions = value;

                    Validate();

                    FirePropertyChanged("PreConditions");
                }
            }
        }

        /// <summary>
        /// Test Inputs of a test case [0, 10000]
        /// </summary>
        public string TestInputs
        {
            get
            {
                return _testInputs;
            }
            set 
            {
                // Only a change of text triggers the full Validate pass and the TestInputs
                // notification.
                if (_testInputs != value)
                {
					var __oldValue = _testInputs;
                    _testInputs = value;

                    Validate();

                    FirePropertyChanged("TestInputs");
                }
            }
        }

        /// <summary>
        /// Post-conditions of a test case [0, 10000]
        /// </summary>
        public string PostConditions
        {
            get
            {
                return _postConditions;
            }
            set 
            {
                // An unchanged value returns early, so repeated bindings writing the same text
                // cost no validation.
                if (_postConditions != value)
                {
					var __oldValue = _postConditions;
                    _postConditions = value;

                    Validate();

                    FirePropertyChanged("PostConditions");
                }
            }
        }

        /// <summary>
        /// Expected outputs of a test case [0, 10000]
        /// </summary>
        public string ExpectedOutputs
        {
            get
            {
                return _expectedOutputs;
            }
            set 
            {
                // As with the other text fields, validation runs before FirePropertyChanged so
                // listeners observe updated errors.
                if (_expectedOutputs != value)
                {
					var __oldValue = _expectedOutputs;
                    _expectedOutputs = value;

                    Validate();

                    FirePropertyChanged("ExpectedOutputs");
                }
            }
        }

        /// <summary>
        /// Identifier of an element.
        /// </summary>
        public string Identifier
        {
            get
            {
                return _identifier;
            }
            set 
            {
                // No rule checks the identifier, but a change still reruns every check.
                if (_identifier != value)
                {
					var __oldValue = _identifier;
                    _identifier = value;

                    Validate();

                    FirePropertyChanged("Identifier");
                }
            }
        }

        /// <summary>
        /// Name of an element [0, 256]
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set 
            {
                // This is where the single active rule matters: setting "Login" clears the
                // empty-name error on the Validate call below, while setting null or an empty
                // string sets it.
                if (_name != value)
                {
					var __oldValue = _name;
                    _name = value;

                    Validate();

                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Test cases scenarios
        /// </summary>
        public ReadOnlyObservableCollection<TestCaseScenarioViewModel> TestCaseScenarios { get; private set; }

        /// <summary>
        /// Sub elements ordered according to the currently selected sort criteria.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Puts TestCaseScenarios, not the backing field, into a new composite list as its only
        /// source, so later scenario changes flow through the wrapper into SubElements.
        /// </summary>
        private void InitSubElements()
        {
            var container = new ObservableCompositeList();

            container.AddList(TestCaseScenarios);

            _subElements = container;
        }

        /// <summary>
        /// Sorting criteria for <c>SubElements</c>.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // Changing the criteria only raises a notification; the composite list itself is
                // not reordered here.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        /// <summary>
        /// Sub elements ordered according to the currently selected sort criteria.
        /// </summary>
        public ObservableCompositeList SubTestCaseSteps
        {
            get { return _subTestCaseSteps; }
        }

        /// <summary>
        /// Same construction as InitSubElements, with TestCaseSteps as the only source of the
        /// composite list.
        /// </summary>
        private void InitSubTestCaseSteps()
        {
            var container = new ObservableCompositeList();

            container.AddList(TestCaseSteps);

            _subTestCaseSteps = container;
        }

        /// <summary>
        /// Sorting criteria for <c>SubTestCaseSteps</c>.
        /// </summary>
        public TreeViewSortCriteria SubTestCaseStepsSortCriteria
        {
            get { return _subTestCaseStepsSortCriteria; }
            set
            {
                // Notifies without running Validate; the matching check always clears its error
                // anyway.
                if (_subTestCaseStepsSortCriteria != value)
                {
                    _subTestCaseStepsSortCriteria = value;
                    FirePropertyChanged("SubTestCaseStepsSortCriteria");
                }
            }
        }

        /// <summary>
        /// Creates a scenario and appends it. With localInitialization true the item is built here
        /// and InitNew receives this dialog's EntityId and this as parent; with false
        /// ViewModelService.InitViewModel supplies it. Both paths end in the two-argument Add that
        /// passes this dialog.
        /// </summary>
        public TestCaseScenarioViewModel CreateItemInTestCaseScenarios(bool localInitialization)
        {
            TestCaseScenarioViewModel result;
            if (localInitialization)
            {
                result = new TestCaseScenarioViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCaseScenarioViewModel>(this);
            }
            // Adding through the backing list updates TestCaseScenarios and, through it,
            // SubElements.
            _testCaseScenarios.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removal goes through the backing list, so the read-only wrapper and SubElements reflect
        /// it.
        /// </summary>
        public void RemoveItemFromTestCaseScenarios(TestCaseScenarioViewModel item)
        {
            _testCaseScenarios.Remove(item);
        }

        /// <summary>
        /// Runs one check per property in a fixed order; each hands SetValidationError its property
        /// name and a message, and the message is null in every check except ValidateName when the
        /// name is null or empty.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidatePreConditions();
            ValidateTestInputs();
            ValidatePostConditions();
            ValidateExpectedOutputs();
            ValidateIdentifier();
            ValidateName();
            ValidateTestCaseScenarios();
            ValidateElement();
            ValidateSubElementsSortCriteria();
            ValidateAdditionalChildren();
            ValidateIsReadOnly();
            ValidateTestCaseVerifyReqRshps();
            ValidateSelectedRequirement();
            ValidateLastOpenedDiagram();
            ValidateTabPositionSettings();
            ValidateSliceId();
            ValidateChildTestCaseAttachRships();
            ValidateSelectedFileProduct();
            ValidateTestCaseVerifyUseCaseRshps();
            ValidateSelectedUseCase();
            ValidateElementVariation();
            ValidateAssociatedProjectUsers();
            ValidateSelectedAssociatedProjectUser();
            ValidateIsCreateVerifyTestCaseRequirementDialog();
            ValidateTestCaseSteps();
            ValidateSubTestCaseStepsSortCriteria();
            ValidateDialogResult();
            ValidateProcessResultAction();
            ValidateDialogSettings();
            ValidatePredecessorTestCases();
            ValidateSuccessorTestCases();
            ValidateSelectedSuccessorTestCase();
            ValidateSelectedPredecessorTestCase();
            ValidatePosition();
            ValidateHasAddSuccessorTestCase();
            ValidateHasAddPredecessorTestCase();
            ValidateHasRemoveSuccessorTestCase();
            ValidateHasRemovePredecessorTestCase();
            ValidateTestCasesFromDeletedControlFlows();
            ValidateElementDialogHistoryView();
        }

        /// <summary>
        /// No rule for Description: the message is always null.
        /// </summary>
        private void ValidateDescription()
        {
            string message = null;
            SetValidationError("Description", message);
        }

        /// <summary>
        /// Always passes a null message for PreConditions.
        /// </summary>
        private void ValidatePreConditions()
        {
            string message = null;
            SetValidationError("PreConditions", message);
        }

        /// <summary>
        /// Always passes a null message for TestInputs.
        /// </summary>
        private void ValidateTestInputs()
        {
            string message = null;
            SetValidationError("TestInputs", message);
        }

        /// <summary>
        /// Always passes a null message for PostConditions.
        /// </summary>
        private void ValidatePostConditions()
        {
            string message = null;
            SetValidationError("PostConditions", message);
        }

        /// <summary>
        /// Always passes a null message for ExpectedOutputs.
        /// </summary>
        private void ValidateExpectedOutputs()
        {
            string message = null;
            SetValidationError("ExpectedOutputs", message);
        }

        /// <summary>
        /// Always passes a null message for Identifier, whatever its text.
        /// </summary>
        private void ValidateIdentifier()
        {
            string message = null;
            SetValidationError("Identifier", message);
        }

        /// <summary>
        /// The only check that can report an error. Example: _name null or "" gives the localized
        /// GenericDialog_Validation_NameIsEmpty message; _name "Login" leaves message null and
        /// clears the entry.
        /// </summary>
        private void ValidateName()
        {
            string message = null;
            if (string.IsNullOrEmpty(_name))
            {
                // The wording is looked up by key through LocalizationService rather than written
                // in this class.
                message = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError("Name", message);
        }

        /// <summary>
        /// Starts from the base list and appends, in order: scenarios, Element, requirement links,
        /// attachments, use-case links, ElementVariation, project users, steps, DialogSettings,
        /// predecessors, successors, deleted-flow items, the history view and the additional
        /// children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_testCaseScenarios.Cast<ViewModel>());
            children.Add(_element);
            children.AddRange(_testCaseVerifyReqRshps.Cast<ViewModel>());
            children.AddRange(_childTestCaseAttachRships.Cast<ViewModel>());
            children.AddRange(_testCaseVerifyUseCaseRshps.Cast<ViewModel>());
            children.Add(_elementVariation);
            children.AddRange(_associatedProjectUsers.Cast<ViewModel>());
            children.AddRange(_testCaseSteps.Cast<ViewModel>());
            children.Add(_dialogSettings);
            children.AddRange(_predecessorTestCases.Cast<ViewModel>());
            children.AddRange(_successorTestCases.Cast<ViewModel>());
            children.AddRange(_testCasesFromDeletedControlFlows.Cast<ViewModel>());
            children.Add(_elementDialogHistoryView);
            children.AddRange(_additionalChildren.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Always passes a null message for Element.
        /// </summary>
        private void ValidateElement()
        {
            string message = null;
            SetValidationError("Element", message);
        }

        /// <summary>
        /// Routes one incoming child by its property name. List properties append to their backing
        /// list; single properties assign the field directly, bypassing the setter, so no Validate
        /// or notification happens. Unknown names go to the base class, and a child of the wrong
        /// type makes the cast throw InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "TestCaseScenarios":
                    _testCaseScenarios.Add((TestCaseScenarioViewModel)childViewModel);
                    break;
                case "Element":
                    // Replaces any previous Element outright; only one element state is kept.
                    _element = (ElementStateViewModel)childViewModel;
                    break;
                case "TestCaseVerifyReqRshps":
                    _testCaseVerifyReqRshps.Add((TestCaseVerifyReqRshpViewModel)childViewModel);
                    break;
                case "ChildTestCaseAttachRships":
                    _childTestCaseAttachRships.Add((TestCaseAttachRshipViewModel)childViewModel);
                    break;
                case "TestCaseVerifyUseCaseRshps":
                    _testCaseVerifyUseCaseRshps.Add((TestCaseVerifyUseCaseRshpViewModel)childViewModel);
                    break;
                case "ElementVariation":
                    _elementVariation = (ElementVariationViewModel)childViewModel;
                    break;
                case "AssociatedProjectUsers":
                    _associatedProjectUsers.Add((TestCaseAssociatedProjectUserViewModel)childViewModel);
                    break;
                case "TestCaseSteps":
                    _testCaseSteps.Add((TestCaseDialogTestCaseStepViewModel)childViewModel);
                    break;
                case "DialogSettings":
                    _dialogSettings = (DialogSettingsViewModel)childViewModel;
                    break;
                case "PredecessorTestCases":
                    _predecessorTestCases.Add((TestCaseDialogPredecessorTestCasesViewModel)childViewModel);
                    break;
                case "SuccessorTestCases":
                    _successorTestCases.Add((TestCaseDialogSuccessorTestCasesViewModel)childViewModel);
                    break;
                case "TestCasesFromDeletedControlFlows":
                    _testCasesFromDeletedControlFlows.Add((TestCasesFromDeletedControlFlowsModel)childViewModel);
                    break;
                case "ElementDialogHistoryView":
                    _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
                    break;
                case "AdditionalChildren":
                    // Stored without a cast, since AdditionalChildren accepts any ViewModel.
                    _additionalChildren.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after every case, including the base fallback, so each child routed here ends
            // up with this dialog as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars go through the public setters, so each changed value validates and notifies.
        /// Lists are rebuilt by CopyFromViewDataCollection, and each single child comes from
        /// ViewModelFactory.GetOrCreate, or becomes null when the data holds none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if viewData is not a TestCaseDialogData.
            var dialogData = (TestCaseDialogData)viewData;
            Description = dialogData.Description;
            PreConditions = dialogData.PreConditions;
            TestInputs = dialogData.TestInputs;
            PostConditions = dialogData.PostConditions;
            ExpectedOutputs = dialogData.ExpectedOutputs;
            Identifier = dialogData.Identifier;
            Name = dialogData.Name;
            TabPositionSettings = dialogData.TabPositionSettings;
            // Goes through the SliceId setter, which validates on every assignment, even when the
            // id does not change.
            SliceId = dialogData.SliceId;
            IsCreateVerifyTestCaseRequirementDialog = dialogData.IsCreateVerifyTestCaseRequirementDialog;
            Position = dialogData.Position;
            HasAddSuccessorTestCase = dialogData.HasAddSuccessorTestCase;
            HasAddPredecessorTestCase = dialogData.HasAddPredecessorTestCase;
            HasRemoveSuccessorTestCase = dialogData.HasRemoveSuccessorTestCase;
            HasRemovePredecessorTestCase = dialogData.HasRemovePredecessorTestCase;
            _testCaseScenarios.CopyFromViewDataCollection<TestCaseScenarioViewData>(this, dialogData.TestCaseScenarios);
            // A null Element in the data clears the current one through the setter; otherwise
            // GetOrCreate supplies the view model and the setter sets this dialog as its parent.
            Element = dialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, dialogData.Element) : null;
            _testCaseVerifyReqRshps.CopyFromViewDataCollection<TestCaseVerifyReqRshpViewData>(this, dialogData.TestCaseVerifyReqRshps);
            _childTestCaseAttachRships.CopyFromViewDataCollection<TestCaseAttachRshipViewData>(this, dialogData.ChildTestCaseAttachRships);
            _testCaseVerifyUseCaseRshps.CopyFromViewDataCollection<TestCaseVerifyUseCaseRshpViewData>(this, dialogData.TestCaseVerifyUseCaseRshps);
            ElementVariation = dialogData.ElementVariation != null ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, dialogData.ElementVariation) : null;
            _associatedProjectUsers.CopyFromViewDataCollection<TestCaseAssociatedProjectUserViewData>(this, dialogData.AssociatedProjectUsers);
            _testCaseSteps.CopyFromViewDataCollection<TestCaseDialogTestCaseStepViewData>(this, dialogData.TestCaseSteps);
            DialogSettings = dialogData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, dialogData.DialogSettings) : null;
            _predecessorTestCases.CopyFromViewDataCollection<TestCaseDialogPredecessorTestCasesViewData>(this, dialogData.PredecessorTestCases);
            _successorTestCases.CopyFromViewDataCollection<TestCaseDialogSuccessorTestCasesViewData>(this, dialogData.SuccessorTestCases);
            _testCasesFromDeletedControlFlows.CopyFromViewDataCollection<TestCasesFromDeletedControlFlowsData>(this, dialogData.TestCasesFromDeletedControlFlows);
            // Uses the private setter, so the history child also gets this dialog as parent and
            // triggers validation.
            ElementDialogHistoryView = dialogData.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, dialogData.ElementDialogHistoryView) : null;
            // Without a type argument, unlike the typed list copies above, since this list holds
            // arbitrary view models.
            _additionalChildren.CopyFromViewDataCollection(this, dialogData.AdditionalChildren);
        }

        /// <summary>
        /// Writes the persisted values back into the dialog data; the selection properties,
        /// IsReadOnly and LastOpenedDiagram have no counterpart in the data and are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Throws if viewData is not a TestCaseDialogData.
            var dialogData = (TestCaseDialogData)viewData;
            dialogData.Description = Description;
            dialogData.PreConditions = PreConditions;
            dialogData.TestInputs = TestInputs;
            dialogData.PostConditions = PostConditions;
            dialogData.ExpectedOutputs = ExpectedOutputs;
            dialogData.Identifier = Identifier;
            dialogData.Name = Name;
            dialogData.Position = Position;
            // Each list is converted into a fresh view data list by GetViewDataCollection.
            dialogData.TestCaseScenarios = _testCaseScenarios.GetViewDataCollection<TestCaseScenarioViewData>();
            // The null-conditional call writes null when no Element is present, and likewise for
            // ElementVariation and DialogSettings below.
            dialogData.Element = Element?.GetViewData<ElementStateViewData>();
            dialogData.TestCaseVerifyReqRshps = _testCaseVerifyReqRshps.GetViewDataCollection<TestCaseVerifyReqRshpViewData>();
            dialogData.ChildTestCaseAttachRships = _childTestCaseAttachRships.GetViewDataCollection<TestCaseAttachRshipViewData>();
            dialogData.TestCaseVerifyUseCaseRshps = _testCaseVerifyUseCaseRshps.GetViewDataCollection<TestCaseVerifyUseCaseRshpViewData>();
            dialogData.ElementVariation = ElementVariation?.GetViewData<ElementVariationViewData>();
            dialogData.AssociatedProjectUsers = _associatedProjectUsers.GetViewDataCollection<TestCaseAssociatedProjectUserViewData>();
            dialogData.TestCaseSteps = _testCaseSteps.GetViewDataCollection<TestCaseDialogTestCaseStepViewData>();
            dialogData.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
            dialogData.PredecessorTestCases = _predecessorTestCases.GetViewDataCollection<TestCaseDialogPredecessorTestCasesViewData>();
            dialogData.SuccessorTestCases = _successorTestCases.GetViewDataCollection<TestCaseDialogSuccessorTestCasesViewData>();
            dialogData.TestCasesFromDeletedControlFlows = _testCasesFromDeletedControlFlows.GetViewDataCollection<TestCasesFromDeletedControlFlowsData>();
            dialogData.SliceId = SliceId;
            dialogData.TabPositionSettings = TabPositionSettings;
            dialogData.HasAddSuccessorTestCase = HasAddSuccessorTestCase;
            dialogData.HasAddPredecessorTestCase = HasAddPredecessorTestCase;
            dialogData.HasRemovePredecessorTestCase = HasRemovePredecessorTestCase;
            dialogData.HasRemoveSuccessorTestCase = HasRemoveSuccessorTestCase;
        }

        /// <summary>
        /// Yields zero, one or two ids: EntityId first, then SliceId, skipping any that is null.
        /// Being an iterator, it reads both values when enumerated, not when called.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (SliceId != null)
            {
                yield return SliceId;
            }
        }

        /// <summary>
        /// Contains the state of an element
        /// </summary>
        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set 
            {
                // Reference inequality decides; assigning the same instance again does nothing.
                if (_element != value)
                {
                    _element = value;

                    // Only a non-null new element is given this dialog as parent; a null
                    // assignment simply clears the slot.
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();

                    FirePropertyChanged("Element");
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;
            SetValidationError("SubElementsSortCriteria", message);
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        /// <summary>
        /// Is the dialog in read-only mode, meaning all editing is disabled?
        /// </summary>
        public bool IsReadOnly
        {
            // Unlike most setters here, this one notifies without calling Validate.
            get { return _isReadOnly; }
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
            string message = null;
            SetValidationError("IsReadOnly", message);
        }

        public ReadOnlyObservableCollection<TestCaseVerifyReqRshpViewModel> TestCaseVerifyReqRshps { get; private set; }

        public TestCaseVerifyReqRshpViewModel CreateItemInTestCaseVerifyReqRshps(bool localInitialization)
        {
            TestCaseVerifyReqRshpViewModel result;
            if (localInitialization)
            {
                result = new TestCaseVerifyReqRshpViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCaseVerifyReqRshpViewModel>(this);
            }
            _testCaseVerifyReqRshps.Add(this, result);
            return result;
        }

        public void RemoveItemFromTestCaseVerifyReqRshps(TestCaseVerifyReqRshpViewModel item)
        {
            _testCaseVerifyReqRshps.Remove(item);
        }

        /// <summary>
        /// Select which requirement you want to create the Verify Test Case Requirement to.
        /// </summary>
        public TestCaseVerifyReqRshpViewModel SelectedRequirement
        {
            // Selection used when creating a verify link; notifies on change and runs no
            // validation.
            get { return _selectedRequirement; }
            set
            {
                if (_selectedRequirement != value)
                {
                    _selectedRequirement = value;
                    FirePropertyChanged("SelectedRequirement", false);
                }
            }
        }

        /// <summary>
        /// Always passes a null message for SelectedRequirement.
        /// </summary>
        private void ValidateSelectedRequirement()
        {
            string message = null;
            SetValidationError("SelectedRequirement", message);
        }

        /// <summary>
        /// Select which Use Case you want to create the Verify Test Case Use Case to.
        /// </summary>
        public TestCaseVerifyUseCaseRshpViewModel SelectedUseCase
        {
            // Selection among the use-case links; held only in the view model.
            get { return _selectedUseCase; }
            set
            {
                if (_selectedUseCase != value)
                {
                    _selectedUseCase = value;
                    FirePropertyChanged("SelectedUseCase", false);
                }
            }
        }

        /// <summary>
        /// With a parent, the value is shared through the parent instead of stored here, so several
        /// dialogs under one parent see the same diagram.
        /// </summary>
        public ViewModel LastOpenedDiagram
        {
            get
            {
                // The parent is cast to TestCaseNodeDialogModel; any other parent type makes the
                // cast throw.
                if (ParentViewModel != null)
                {
                    return ((TestCaseNodeDialogModel)ParentViewModel).LastOpenedDiagram;
                }
                else
                {
                    return _lastOpenedDiagram;
                }
            }
            set
            {
                if (ParentViewModel != null)
                {
                    ((TestCaseNodeDialogModel)ParentViewModel).LastOpenedDiagram = value;
                }

                // The local field is assigned in both branches, so it holds the latest value; the
                // getter reads it only while there is no parent.
                _lastOpenedDiagram = value;
            }
        }

        /// <summary>
        /// Always passes a null message for LastOpenedDiagram.
        /// </summary>
        private void ValidateLastOpenedDiagram()
        {
            string message = null;
            SetValidationError("LastOpenedDiagram", message);
        }

        public string TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set 
            {
                // Equal strings skip validation and notification, as with the text fields.
                if (_tabPositionSettings != value)
                {
					var __oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;

                    Validate();

                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        /// <summary>
        /// Always passes a null message for TabPositionSettings.
        /// </summary>
        private void ValidateTabPositionSettings()
        {
            string message = null;
            SetValidationError("TabPositionSettings", message);
        }

        private void ValidateTestCaseScenarios()
        {
            string message = null;
            SetValidationError("TestCaseScenarios", message);
        }

        private void ValidateTestCaseVerifyReqRshps()
        {
            string message = null;
            SetValidationError("TestCaseVerifyReqRshps", message);
        }

        /// <summary>
        /// Unlike the other setters, this one stores and validates on every assignment and lets
        /// EqualsIgnoreVersion decide only whether to notify.
        /// </summary>
        public EntityId SliceId
        {
            get
            {
                return _sliceId;
            }
            set
            {
                // The old value is needed for the notification decision below.
                var __oldValue = _sliceId;
                _sliceId = value;

                Validate();

                // Notifies when the id goes from null to non-null, or when a non-null old id is
                // not EqualsIgnoreVersion to the new one. Example: null then id A notifies; A then
                // A again does not, though the field still takes the new instance; null then null
                // does not.
                if ((__oldValue == null && _sliceId != null) || (__oldValue != null && !__oldValue.EqualsIgnoreVersion(_sliceId)))
                {
                    FirePropertyChanged("SliceId");
                }
            }
        }

        private void ValidateSliceId()
        {
            string message = null;
            SetValidationError("SliceId", message);
        }

        /// <summary>
        /// Always passes a null message for AdditionalChildren.
        /// </summary>
        private void ValidateAdditionalChildren()
        {
            string message = null;
            SetValidationError("AdditionalChildren", message);
        }

        public ReadOnlyObservableCollection<TestCaseAttachRshipViewModel> ChildTestCaseAttachRships { get; private set; }

        /// <summary>
        /// Same pattern as CreateItemInTestCaseScenarios: local creation with InitNew on true,
        /// ViewModelService.InitViewModel on false, then append.
        /// </summary>
        public TestCaseAttachRshipViewModel CreateItemInChildTestCaseAttachRships(bool localInitialization)
        {
            TestCaseAttachRshipViewModel result;
            if (localInitialization)
            {
                result = new TestCaseAttachRshipViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCaseAttachRshipViewModel>(this);
            }
            _childTestCaseAttachRships.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removal updates the read-only ChildTestCaseAttachRships view.
        /// </summary>
        public void RemoveItemFromChildTestCaseAttachRships(TestCaseAttachRshipViewModel item)
        {
            _childTestCaseAttachRships.Remove(item);
        }

        private void ValidateChildTestCaseAttachRships()
        {
            string message = null;
            SetValidationError("ChildTestCaseAttachRships", message);
        }

        private void ValidateSelectedFileProduct()
        {
            string message = null;
            SetValidationError("SelectedFileProduct", message);
        }

        public ReadOnlyObservableCollection<TestCaseVerifyUseCaseRshpViewModel> TestCaseVerifyUseCaseRshps { get; private set; }

        /// <summary>
        /// The only factory here whose localInitialization has a default, true, so a call without
        /// arguments builds the item locally with InitNew.
        /// </summary>
        public TestCaseVerifyUseCaseRshpViewModel CreateItemInTestCaseVerifyUseCaseRshps(bool localInitialization = true)
        {
            TestCaseVerifyUseCaseRshpViewModel result;
            if (localInitialization)
            {
                result = new TestCaseVerifyUseCaseRshpViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCaseVerifyUseCaseRshpViewModel>(this);
            }
            _testCaseVerifyUseCaseRshps.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removal updates the read-only TestCaseVerifyUseCaseRshps view.
        /// </summary>
        public void RemoveItemFromTestCaseVerifyUseCaseRshps(TestCaseVerifyUseCaseRshpViewModel item)
        {
            _testCaseVerifyUseCaseRshps.Remove(item);
        }

        private void ValidateTestCaseVerifyUseCaseRshps()
        {
            string message = null;
            SetValidationError("TestCaseVerifyUseCaseRshps", message);
        }

        private void ValidateSelectedUseCase()
        {
            string message = null;
            SetValidationError("SelectedUseCase", message);
        }

        /// <summary>
        /// Set by CopyFromViewData from the data's ElementVariation, or null when the data has
        /// none.
        /// </summary>
        public ElementVariationViewModel ElementVariation
        {
            get
            {
                return _elementVariation;
            }
            set 
            {
                if (_elementVariation != value)
                {
                    _elementVariation = value;

                    // Only a non-null value gets this dialog as parent.
                    if (_elementVariation != null)
                    {
                        _elementVariation.SetParentViewModel(this);
                    }
                    Validate();

                    FirePropertyChanged("ElementVariation");
                }
            }
        }

        private void ValidateElementVariation()
        {
            string message = null;
            SetValidationError("ElementVariation", message);
        }

        public bool IsCreateVerifyTestCaseRequirementDialog
        {
            get
            {
                return _isCreateVerifyTestCaseRequirementDialog;
            }
            set 
            {
                // Bool comparison, so only a real change triggers the full validation and
                // notification.
                if (_isCreateVerifyTestCaseRequirementDialog != value)
                {
					var __oldValue = _isCreateVerifyTestCaseRequirementDialog;
                    _isCreateVerifyTestCaseRequirementDialog = value;

                    Validate();

                    FirePropertyChanged("IsCreateVerifyTestCaseRequirementDialog");
                }
            }
        }

        public ReadOnlyObservableCollection<TestCaseAssociatedProjectUserViewModel> AssociatedProjectUsers { get; private set; }

        /// <summary>
        /// Local creation uses InitNew with this dialog's EntityId; otherwise ViewModelService
        /// builds the user entry.
        /// </summary>
        public TestCaseAssociatedProjectUserViewModel CreateItemInAssociatedProjectUsers(bool localInitialization)
        {
            TestCaseAssociatedProjectUserViewModel result;
            if (localInitialization)
            {
                result = new TestCaseAssociatedProjectUserViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCaseAssociatedProjectUserViewModel>(this);
            }
            _associatedProjectUsers.Add(this, result);
            return result;
        }

        public void RemoveItemFromAssociatedProjectUsers(TestCaseAssociatedProjectUserViewModel item)
        {
            _associatedProjectUsers.Remove(item);
        }

        private void ValidateAssociatedProjectUsers()
        {
            string message = null;
            SetValidationError("AssociatedProjectUsers", message);
        }

        /// <summary>
        /// Selection among AssociatedProjectUsers; notifies only when the reference changes.
        /// </summary>
        public TestCaseAssociatedProjectUserViewModel SelectedAssociatedProjectUser
        {
            get { return _selectedAssociatedProjectUser; }
            set
            {
                if (_selectedAssociatedProjectUser != value)
                {
                    _selectedAssociatedProjectUser = value;
                    FirePropertyChanged("SelectedAssociatedProjectUser", false);
                }
            }
        }

        private void ValidateSelectedAssociatedProjectUser()
        {
            string message = null;
            SetValidationError("SelectedAssociatedProjectUser", message);
        }

        private void ValidateIsCreateVerifyTestCaseRequirementDialog()
        {
            string message = null;
            SetValidationError("IsCreateVerifyTestCaseRequirementDialog", message);
        }

        public ReadOnlyObservableCollection<TestCaseDialogTestCaseStepViewModel> TestCaseSteps { get; private set; }

        /// <summary>
        /// Creates a step and appends it to the backing list, which also feeds SubTestCaseSteps.
        /// </summary>
        public TestCaseDialogTestCaseStepViewModel CreateItemInTestCaseSteps(bool localInitialization)
        {
            TestCaseDialogTestCaseStepViewModel result;
            if (localInitialization)
            {
                result = new TestCaseDialogTestCaseStepViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCaseDialogTestCaseStepViewModel>(this);
            }
            _testCaseSteps.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removal shows up in TestCaseSteps and, through it, in SubTestCaseSteps.
        /// </summary>
        public void RemoveItemFromTestCaseSteps(TestCaseDialogTestCaseStepViewModel item)
        {
            _testCaseSteps.Remove(item);
        }

        private void ValidateTestCaseSteps()
        {
            string message = null;
            SetValidationError("TestCaseSteps", message);
        }

        private void ValidateSubTestCaseStepsSortCriteria()
        {
            string message = null;
            SetValidationError("SubTestCaseStepsSortCriteria", message);
        }
        /// <summary>
        /// Set by RIA framework after the dialog is closed, true for OK, false for cancel (or close window).
        /// </summary>
        public bool? DialogResult { get; set; }
        /// <summary>
        /// DialogResult is an auto-property that never calls Validate; this check runs only when
        /// another setter or the constructor does.
        /// </summary>
        private void ValidateDialogResult()
        {
            string message = null;
            SetValidationError("DialogResult", message);
        }

        /// <summary>
        /// ProcessResultAction is an auto-property too; its check always passes a null message.
        /// </summary>
        private void ValidateProcessResultAction()
        {
            string message = null;
            SetValidationError("ProcessResultAction", message);
        }

        /// <summary>
        /// Assigned from the data's DialogSettings; GetCustomWidth and GetCustomHeight read through
        /// the backing field.
        /// </summary>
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

                    // Only a non-null value gets this dialog as parent.
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }
                    Validate();

                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string message = null;
            SetValidationError("DialogSettings", message);
        }

        /// <summary>
        /// Returns the stored width, or 0 when no settings exist; for example before
        /// CopyFromViewData has supplied settings, the result is 0.
        /// </summary>
        public long GetCustomWidth()
        {
            if(_dialogSettings != null)
                return _dialogSettings.Width;
            else
                return 0;
        }

        /// <summary>
        /// Returns the stored height, or 0 when DialogSettings is null.
        /// </summary>
        public long GetCustomHeight()
        {
            if (_dialogSettings != null)
                return _dialogSettings.Height;
            else
                return 0;
        }

        public ReadOnlyObservableCollection<TestCaseDialogPredecessorTestCasesViewModel> PredecessorTestCases { get; private set; }

        /// <summary>
        /// Local creation uses InitNew with this dialog's EntityId; otherwise
        /// ViewModelService.InitViewModel builds the item.
        /// </summary>
        public TestCaseDialogPredecessorTestCasesViewModel CreateItemInPredecessorTestCases(bool localInitialization)
        {
            TestCaseDialogPredecessorTestCasesViewModel result;
            if (localInitialization)
            {
                result = new TestCaseDialogPredecessorTestCasesViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCaseDialogPredecessorTestCasesViewModel>(this);
            }
            _predecessorTestCases.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removal updates the read-only PredecessorTestCases view.
        /// </summary>
        public void RemoveItemFromPredecessorTestCases(TestCaseDialogPredecessorTestCasesViewModel item)
        {
            _predecessorTestCases.Remove(item);
        }

        public ReadOnlyObservableCollection<TestCaseDialogSuccessorTestCasesViewModel> SuccessorTestCases { get; private set; }

        /// <summary>
        /// Mirrors CreateItemInPredecessorTestCases for the successor list.
        /// </summary>
        public TestCaseDialogSuccessorTestCasesViewModel CreateItemInSuccessorTestCases(bool localInitialization)
        {
            TestCaseDialogSuccessorTestCasesViewModel result;
            if (localInitialization)
            {
                result = new TestCaseDialogSuccessorTestCasesViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCaseDialogSuccessorTestCasesViewModel>(this);
            }
            _successorTestCases.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removal updates the read-only SuccessorTestCases view.
        /// </summary>
        public void RemoveItemFromSuccessorTestCases(TestCaseDialogSuccessorTestCasesViewModel item)
        {
            _successorTestCases.Remove(item);
        }

        private void ValidatePredecessorTestCases()
        {
            string message = null;
            SetValidationError("PredecessorTestCases", message);
        }

        private void ValidateSuccessorTestCases()
        {
            string message = null;
            SetValidationError("SuccessorTestCases", message);
        }

        private void ValidateSelectedSuccessorTestCase()
        {
            string message = null;
            SetValidationError("SelectedSuccessorTestCase", message);
        }

        private void ValidateSelectedPredecessorTestCase()
        {
            string message = null;
            SetValidationError("SelectedPredecessorTestCase", message);
        }

        public long Position
        {
            get
            {
                return _position;
            }
            set 
            {
                // Only a different number triggers Validate and the Position notification.
                if (_position != value)
                {
					var __oldValue = _position;
                    _position = value;

                    Validate();

                    FirePropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Flag taken from the dialog data and written back unchanged unless a caller sets it.
        /// </summary>
        public bool HasAddSuccessorTestCase
        {
            get
            {
                return _hasAddSuccessorTestCase;
            }
            set 
            {
                if (_hasAddSuccessorTestCase != value)
                {
					var __oldValue = _hasAddSuccessorTestCase;
                    _hasAddSuccessorTestCase = value;

                    Validate();

                    FirePropertyChanged("HasAddSuccessorTestCase");
                }
            }
        }

        /// <summary>
        /// Same store, validate, notify pattern as HasAddSuccessorTestCase.
        /// </summary>
        public bool HasAddPredecessorTestCase
        {
            get
            {
                return _hasAddPredecessorTestCase;
            }
            set 
            {
                if (_hasAddPredecessorTestCase != value)
                {
					var __oldValue = _hasAddPredecessorTestCase;
                    _hasAddPredecessorTestCase = value;

                    Validate();

                    FirePropertyChanged("HasAddPredecessorTestCase");
                }
            }
        }

        /// <summary>
        /// Only a change of value causes validation and notification.
        /// </summary>
        public bool HasRemoveSuccessorTestCase
        {
            get
            {
                return _hasRemoveSuccessorTestCase;
            }
            set 
            {
                if (_hasRemoveSuccessorTestCase != value)
                {
					var __oldValue = _hasRemoveSuccessorTestCase;
                    _hasRemoveSuccessorTestCase = value;

                    Validate();

                    FirePropertyChanged("HasRemoveSuccessorTestCase");
                }
            }
        }

        /// <summary>
        /// Read from and written back to the data like the other three flags.
        /// </summary>
        public bool HasRemovePredecessorTestCase
        {
            get
            {
                return _hasRemovePredecessorTestCase;
            }
            set 
            {
                if (_hasRemovePredecessorTestCase != value)
                {
					var __oldValue = _hasRemovePredecessorTestCase;
                    _hasRemovePredecessorTestCase = value;

                    Validate();

                    FirePropertyChanged("HasRemovePredecessorTestCase");
                }
            }
        }

        public ReadOnlyObservableCollection<TestCasesFromDeletedControlFlowsModel> TestCasesFromDeletedControlFlows { get; private set; }

        /// <summary>
        /// Items are built locally with InitNew when localInitialization is true, otherwise by
        /// ViewModelService.
        /// </summary>
        public TestCasesFromDeletedControlFlowsModel CreateItemInTestCasesFromDeletedControlFlows(bool localInitialization)
        {
            TestCasesFromDeletedControlFlowsModel result;
            if (localInitialization)
            {
                result = new TestCasesFromDeletedControlFlowsModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TestCasesFromDeletedControlFlowsModel>(this);
            }
            _testCasesFromDeletedControlFlows.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes through the backing list, so the read-only view follows.
        /// </summary>
        public void RemoveItemFromTestCasesFromDeletedControlFlows(TestCasesFromDeletedControlFlowsModel item)
        {
            _testCasesFromDeletedControlFlows.Remove(item);
        }

        /// <summary>
        /// Always passes a null message for Position, so any number is accepted.
        /// </summary>
        private void ValidatePosition()
        {
            string message = null;
            SetValidationError("Position", message);
        }

        private void ValidateHasAddSuccessorTestCase()
        {
            string message = null;
            SetValidationError("HasAddSuccessorTestCase", message);
        }

        private void ValidateHasAddPredecessorTestCase()
        {
            string message = null;
            SetValidationError("HasAddPredecessorTestCase", message);
        }

        private void ValidateHasRemoveSuccessorTestCase()
        {
            string message = null;
            SetValidationError("HasRemoveSuccessorTestCase", message);
        }

        private void ValidateHasRemovePredecessorTestCase()
        {
            string message = null;
            SetValidationError("HasRemovePredecessorTestCase", message);
        }

        /// <summary>
        /// Always passes a null message for TestCasesFromDeletedControlFlows.
        /// </summary>
        private void ValidateTestCasesFromDeletedControlFlows()
        {
            string message = null;
            SetValidationError("TestCasesFromDeletedControlFlows", message);
        }

        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get
            {
                return _elementDialogHistoryView;
            }
            // Private, so outside code cannot replace the history view; CopyFromViewData sets it
            // here and AddChild writes the field directly.
            private set
            {
                if (_elementDialogHistoryView != value)
                {
                    _elementDialogHistoryView = value;

                    // Only a non-null history view gets this dialog as parent before validation
                    // and notification.
                    if (_elementDialogHistoryView != null)
                    {
                        _elementDialogHistoryView.SetParentViewModel(this);
                    }
                    Validate();

                    FirePropertyChanged("ElementDialogHistoryView");
                }
            }
        }

        /// <summary>
        /// Always passes a null message for ElementDialogHistoryView.
        /// </summary>
        private void ValidateElementDialogHistoryView()
        {
            string message = null;
            SetValidationError("ElementDialogHistoryView", message);
        }
        #endregion
    }
}
