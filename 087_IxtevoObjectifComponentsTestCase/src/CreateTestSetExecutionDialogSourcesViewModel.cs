/*
 * Backs the dialog's sources page, which holds a list of source item models, a selected source, a
 * list of source state names and three flags. The list lives in a private ViewModelCollection that
 * outside code sees only through a read-only observable wrapper. It changes through the create,
 * add and remove methods, through AddChild, or all at once through CopyFromViewData. The scalar
 * setters rerun Validate before raising their change, while SelectedSource raises its change
 * without validating. None of the validators here reports an error.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModelAttribute(typeof(CreateTestSetExecutionDialogSourcesViewData))]
    public class CreateTestSetExecutionDialogSourcesViewModel : ValidatingViewModel
    {
        /// <summary>
        /// A read-only view over _testSetExecutionSources, created in the constructor; because
        /// ReadOnlyObservableCollection wraps its source rather than copying it, every change to
        /// the inner collection shows up here and is announced.
        /// </summary>
        public ReadOnlyObservableCollection<TestSetExecutionSourceViewModel> TestSetExecutionSources { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and initialized with this model's
        /// EntityId and this model as parent; with false, ViewModelService creates and initializes
        /// it. Either way the item is appended and returned, so the caller gets the instance that
        /// is now in the list.
        /// </summary>
        public TestSetExecutionSourceViewModel CreateItemInTestSetExecutionSources(bool localInitialization)
        {
            TestSetExecutionSourceViewModel item;
            if (localInitialization)
            {
                item = new TestSetExecutionSourceViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<TestSetExecutionSourceViewModel>(this);
            }
            _testSetExecutionSources.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the given item from the inner list, and therefore from TestSetExecutionSources.
        /// </summary>
        public void RemoveItemFromTestSetExecutionSources(TestSetExecutionSourceViewModel item)
        {
            _testSetExecutionSources.Remove(item);
        }

        /// <summary>
        /// An internal entry point for appending an item that is already built, passing this model
        /// as the first argument as CreateItemInTestSetExecutionSources does.
        /// </summary>
        internal void AddItemToTestSetExecutionSources(TestSetExecutionSourceViewModel item)
        {
            _testSetExecutionSources.Add(this, item);
        }

        /// <summary>
        /// Declared readonly, so the field can never be swapped and the wrapper built in the
        /// constructor stays bound to this live list.
        /// </summary>
        private readonly ViewModelCollection<TestSetExecutionSourceViewModel> _testSetExecutionSources = new ViewModelCollection<TestSetExecutionSourceViewModel>();
        #region SelectedSource
        /// <summary>
        /// Gets or sets SelectedSource
        /// </summary>
        public TestSetExecutionSourceViewModel SelectedSource
        {
            get { return _selectedSource; }
            // Unlike the other setters, this one raises its change without calling Validate; it is
            // also not copied to or from view data.
            set
            {
                if (_selectedSource != value)
                {
                    _selectedSource = value;
                    FirePropertyChanged("SelectedSource");
                }
            }
        }
        private TestSetExecutionSourceViewModel _selectedSource;
        #endregion

        public CreateTestSetExecutionDialogSourcesViewModel()
        {
            // ReadOnlyObservableCollection accepts only an ObservableCollection, so
            // ViewModelCollection derives from one; the field initializer has already created it
            // by the time this line runs.
            TestSetExecutionSources = new ReadOnlyObservableCollection<TestSetExecutionSourceViewModel>(_testSetExecutionSources);
        }

        /// <summary>
        /// All six checks pass a null message, so this page never reports a validation error.
        /// </summary>
        protected override void Validate()
        {
            ValidateTestSetExecutionSources();
            ValidateSelectedSource();
            ValidateUpdateTestSteps();
            ValidateSourceStateNames();
            ValidateObservePredecessorTestCases();
            ValidateObserveSuccessorTestCases();
        }

        private void ValidateTestSetExecutionSources()
        {
            string errorMessage = null;
            SetValidationError("TestSetExecutionSources", errorMessage);
        }

        /// <summary>
        /// Adds each source item as a child after the base children; an empty list adds nothing.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_testSetExecutionSources.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// A TestSetExecutionSources child is appended through the one-argument Add, unlike in the
        /// create and add methods, and is then parented to this model like any other child.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "TestSetExecutionSources")
            {
                _testSetExecutionSources.Add((TestSetExecutionSourceViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The flags and names go through their setters, and each change reruns Validate and raises
        /// events. The collection helper then rebuilds the source list from the data's collection.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CreateTestSetExecutionDialogSourcesViewData data = (CreateTestSetExecutionDialogSourcesViewData)viewData;
            UpdateTestSteps = data.UpdateTestSteps;
            SourceStateNames = data.SourceStateNames;
            ObservePredecessorTestCases = data.ObservePredecessorTestCases;
            ObserveSuccessorTestCases = data.ObserveSuccessorTestCases;

            _testSetExecutionSources.CopyFromViewDataCollection(this, data.TestSetExecutionSources);
        }

        /// <summary>
        /// Writes the four scalar values and the view data of the collection; SelectedSource is not
        /// written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CreateTestSetExecutionDialogSourcesViewData data = (CreateTestSetExecutionDialogSourcesViewData)viewData;
            data.UpdateTestSteps = UpdateTestSteps;
            data.SourceStateNames = SourceStateNames;
            data.ObservePredecessorTestCases = ObservePredecessorTestCases;
            data.ObserveSuccessorTestCases = ObserveSuccessorTestCases;
            data.TestSetExecutionSources = _testSetExecutionSources.GetViewDataCollection<TestSetExecutionSourceViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateSelectedSource()
        {
            string errorMessage = null;
            SetValidationError("SelectedSource", errorMessage);
        }


        #region UpdateTestSteps
        /// <summary>
        /// Gets or sets UpdateTestSteps
        /// </summary>
        public bool UpdateTestSteps
        {
            get { return _updateTestSteps; }
            set
            {
                if (_updateTestSteps != value)
                {
                    var oldValue = _updateTestSteps;
                    _updateTestSteps = value;
                    Validate();
                    FirePropertyChanged("UpdateTestSteps");
                }
            }
        }
        private bool _updateTestSteps;

        private void ValidateUpdateTestSteps()
        {
            string errorMessage = null;
            SetValidationError("UpdateTestSteps", errorMessage);
        }
        #endregion

        #region SourceStateNames
        /// <summary>
        /// Gets or sets SourceStateNames
        /// </summary>
        public List<string> SourceStateNames
        {
            get { return _sourceStateNames; }
            // Compares list references, so adding to or clearing the same list instance raises
            // nothing. A new list raises SourceStateNamesJoint first, since that property has no
            // setter of its own.
            set
            {
                if (_sourceStateNames != value)
                {
                    var oldValue = _sourceStateNames;
                    _sourceStateNames = value;
                    FirePropertyChanged("SourceStateNamesJoint");
                    Validate();
                    FirePropertyChanged("SourceStateNames");
                }
            }
        }
        private List<string> _sourceStateNames;
        #endregion

        #region SourceStateNamesJoint
        /// <summary>
        /// Gets SourceStateNamesJoint
        /// </summary>
        public string SourceStateNamesJoint
        {
            // Joins the names with commas and no spaces: ["A", "B"] gives "A,B", while null and an
            // empty list both give an empty string.
            get
            {
                if (_sourceStateNames == null)
                    return string.Empty;
                return string.Join(",", _sourceStateNames);
            }
        }
        #endregion
        private void ValidateSourceStateNames()
        {
            string errorMessage = null;
            SetValidationError("SourceStateNames", errorMessage);
        }

        #region ObservePredecessorTestCases
        /// <summary>
        /// Gets or sets ObservePredecessorTestCases
        /// </summary>
        public bool ObservePredecessorTestCases
        {
            get { return _observePredecessorTestCases; }
            set
            {
                if (_observePredecessorTestCases != value)
                {
                    var oldValue = _observePredecessorTestCases;
                    _observePredecessorTestCases = value;
                    Validate();
                    FirePropertyChanged("ObservePredecessorTestCases");
                }
            }
        }
        private bool _observePredecessorTestCases;

        private void ValidateObservePredecessorTestCases()
        {
            string errorMessage = null;
            SetValidationError("ObservePredecessorTestCases", errorMessage);
        }
        #endregion

        #region ObserveSuccessorTestCases
        /// <summary>
        /// Gets or sets ObserveSuccessorTestCases
        /// </summary>
        public bool ObserveSuccessorTestCases
        {
            get { return _observeSuccessorTestCases; }
            set
            {
                // Like ObservePredecessorTestCases, a real change reruns Validate and then raises
                // the event; assigning the current value is ignored.
                if (_observeSuccessorTestCases != value)
                {
                    var oldValue = _observeSuccessorTestCases;
                    _observeSuccessorTestCases = value;
                    Validate();
                    FirePropertyChanged("ObserveSuccessorTestCases");
                }
            }
        }
        private bool _observeSuccessorTestCases;

        private void ValidateObserveSuccessorTestCases()
        {
            string errorMessage = null;
            SetValidationError("ObserveSuccessorTestCases", errorMessage);
        }
        #endregion
    }
}
