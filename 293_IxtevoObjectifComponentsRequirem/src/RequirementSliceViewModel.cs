/*
 * Editable view model for a requirement slice. It holds scalar values (planned workload, name,
 * current state icon and id, stereotype hierarchy) plus two child associations: use case story
 * items and test cases. Most scalar setters re-run the whole validation pass before raising their
 * change notification. The associations live in private ViewModelCollection lists that are exposed
 * through read-only wrappers and combined into SubElements. CopyFromViewData fills values and
 * collections from RequirementSliceViewData, CopyToViewData writes values and the story collection
 * back, and GetChildren and AddChild keep the child lists and parent links in step with the
 * framework.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// A view model for <see cref="RequirementSlice">RequirementSliceViewModel</see> elements.
    /// </summary>
    [ViewModel(typeof(RequirementSliceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementSliceViewModel : ValidatingViewModel
    {
        #region Fields

        private long _plannedWorkload;
        private string _name;
        private byte[] _currentStateIcon;
        private EntityId _currentStateId;
        /// <summary>
        /// Built once in the constructor and never replaced; it chains the story list and the test
        /// case list so a binding can reach both through one object.
        /// </summary>
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Backing lists for the two child associations. Only the read-only wrappers are exposed,
        /// so changes come through the Create and Remove methods, AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SliceUseCaseStoryViewModel> _useCaseSliceStoryRshps = new ViewModelCollection<SliceUseCaseStoryViewModel>();
        private ViewModelCollection<ViewModel> _testCases = new ViewModelCollection<ViewModel>();

        #endregion

        #region Properties

        public long PlannedWorkload
        {
            get
            {
                return _plannedWorkload;
            }

            set
            {
                if (_plannedWorkload != value)
                {
                    _plannedWorkload = value;
                    // Validate runs before the notification, so listeners reacting to the change
                    // already see the refreshed validation state. Validate re-runs every Validate
                    // method, not just the check for this property.
                    Validate();
                    FirePropertyChanged(nameof(PlannedWorkload));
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
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }

            set
            {
                // Arrays compare by reference, so a new array with identical bytes still validates
                // and notifies.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentStateIcon));
                }
            }
        }

        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }

            // The field is replaced and Validate runs on every assignment, even when the id is
            // equal; only the notification depends on the comparison below.
            set
            {
                EntityId currentStateIdOld = _currentStateId;

                _currentStateId = value;

                Validate();

                // Notifies on null to set, or on a different entity; a new version of the same
                // entity's id is stored and validated without a notification.
                if (currentStateIdOld == null && _currentStateId != null ||
                    currentStateIdOld != null && !currentStateIdOld.EqualsIgnoreVersion(_currentStateId))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
            }
        }


        /// <summary>
        /// Read-only view over _useCaseSliceStoryRshps, assigned once in the constructor; it
        /// reflects adds and removes made to the inner list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<SliceUseCaseStoryViewModel> UseCaseSliceStoryRshps { get; private set; }

        /// <summary>
        /// Create a new instance of SliceUseCaseStoryViewModel and add it to the RequirementSliceViewModels's collection UseCaseSliceStoryRshps.
        /// </summary>
        /// <returns>The new instance.</returns>
        public SliceUseCaseStoryViewModel CreateItemInUseCaseSliceStoryRshps(bool localInitialization)
        {
            SliceUseCaseStoryViewModel newItem;

            // Local initialization builds the item here and passes this slice's EntityId and the
            // slice itself to InitNew; otherwise ViewModelService creates and initializes the item
            // with this slice as parent.
            if (localInitialization)
            {
                newItem = new SliceUseCaseStoryViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<SliceUseCaseStoryViewModel>(this);
            }

            // The item is added only after initialization, so the collection never receives a
            // half-built entry.
            _useCaseSliceStoryRshps.Add(this, newItem);

            return newItem;
        }

        /// <summary>
        /// Remove an item from the RequirementSliceViewModels's collection UseCaseSliceStoryRshps.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void RemoveItemFromUseCaseSliceStoryRshps(SliceUseCaseStoryViewModel item)
        {
            _useCaseSliceStoryRshps.Remove(item);
        }




        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel> TestCases { get; private set; }

                #endregion

               #region Constructors & Initialization

        public RequirementSliceViewModel()
        {
            // The wrappers must exist before InitSubElements, which adds them to the composite
            // list; calling it first would add null lists.
            UseCaseSliceStoryRshps = new System.Collections.ObjectModel.ReadOnlyObservableCollection<SliceUseCaseStoryViewModel>(_useCaseSliceStoryRshps);
            TestCases = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel>(_testCases);
            InitSubElements();
            ObserveChildren(_useCaseSliceStoryRshps);
            ObserveChildren(_testCases);
        }

        /// <summary>
        /// Initialize the view model's subElements.
        /// Combines the use case stories and the test cases into one list.
        /// </summary>
        private void InitSubElements()
        {
            var compositeList = new ObservableCompositeList();
            compositeList.AddList(UseCaseSliceStoryRshps);
            compositeList.AddList(TestCases);

            _subElements = compositeList;
        }

        #endregion

                #region Validation

        /// <summary>
        /// Runs every property check each time a validating setter changes a value. Each check
        /// computes no message text and calls SetValidationError with messageText left null for its
        /// property name.
        /// </summary>
        protected override void Validate()
        {
            ValidatePlannedWorkload();
            ValidateName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateId();
            ValidateUseCaseSliceStoryRshps();
            ValidateTestCases();
            ValidateSubElementsSortCriteria();
            ValidateStereoTypeHierarchy();
        }

        private void ValidatePlannedWorkload()
        {
            string messageText = null;

            SetValidationError(nameof(PlannedWorkload), messageText);
        }

        private void ValidateName()
        {
            string messageText = null;

            SetValidationError(nameof(Name), messageText);
        }

        private void ValidateCurrentStateIcon()
        {
            string messageText = null;

            SetValidationError(nameof(CurrentStateIcon), messageText);
        }

        private void ValidateCurrentStateId()
        {
            string messageText = null;

            SetValidationError(nameof(CurrentStateId), messageText);
        }

        private void ValidateUseCaseSliceStoryRshps()
        {
            string messageText = null;

            SetValidationError(nameof(UseCaseSliceStoryRshps), messageText);
        }


        /// <summary>
        /// Returns all child viewModels stored in associations.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Starts from the base list and appends story items, then test cases, so base children
            // come first.
            children.AddRange(_useCaseSliceStoryRshps.Cast<ViewModel>());
            children.AddRange(_testCases);

            return children;
        }

        /// <summary>
        /// Routes a child into the association named by propertyName, and unknown names fall
        /// through to the base class. The cast throws if something other than a
        /// SliceUseCaseStoryViewModel arrives under UseCaseSliceStoryRshps.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(UseCaseSliceStoryRshps))
            {
                _useCaseSliceStoryRshps.Add((SliceUseCaseStoryViewModel)childViewModel);
            }
            else if (propertyName == nameof(TestCases))
            {
                _testCases.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base one, so each added child has this slice as
            // its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy from the view data into the view model.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Scalar values go through their setters, each of which may validate and notify,
            // before the two collections are refreshed from the view data.
            RequirementSliceViewData ownViewData = (RequirementSliceViewData)viewData;
            PlannedWorkload = ownViewData.PlannedWorkload;
            Name = ownViewData.Name;
            CurrentStateIcon = ownViewData.CurrentStateIcon;
            CurrentStateId = ownViewData.CurrentStateId;
            StereoTypeHierarchy = ownViewData.StereoTypeHierarchy;

            _useCaseSliceStoryRshps.CopyFromViewDataCollection(this, ownViewData.UseCaseSliceStoryRshps);
            _testCases.CopyFromViewDataCollection(this, ownViewData.TestCases);
        }

        /// <summary>
        /// Writes back the four scalar values and rebuilds the story collection from its items'
        /// view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            RequirementSliceViewData ownViewData = (RequirementSliceViewData)viewData;
            ownViewData.PlannedWorkload = PlannedWorkload;
            ownViewData.Name = Name;
            ownViewData.CurrentStateIcon = CurrentStateIcon;
            ownViewData.CurrentStateId = CurrentStateId;

            ownViewData.UseCaseSliceStoryRshps = _useCaseSliceStoryRshps.GetViewDataCollection<SliceUseCaseStoryViewData>();
        }

        /// <summary>
        /// Yields only non-null ids, at most two: this slice's own id and the current state id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }
        #endregion

        #region SubElements

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }

            // Changing the sort criteria notifies listeners but does not run Validate, unlike the
            // other value setters.
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string messageText = null;

            SetValidationError(nameof(SubElementsSortCriteria), messageText);
        }
        #endregion

        #region StereoTypeHierarchy
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string messageText = null;

            SetValidationError(nameof(StereoTypeHierarchy), messageText);
        }

        private void ValidateTestCases()
        {
            string messageText = null;

            SetValidationError(nameof(TestCases), messageText);
        }
        #endregion
    }
}
