/*
 * Holds the state of a pane that groups use case stories with a basic flow and start and end flow
 * steps, and maps it to and from UseCaseSlicingPaneData. Stories live in a private collection that
 * is exposed read-only. The constructor hooks that collection so that, for each story added, the
 * pane also listens to the story's UseCaseSlices collection and to each slice's PropertyChanged. A
 * slice being added or removed, or a slice's Requirement changing, is rebroadcast as a
 * UseCaseStories change on the pane. CopyFromViewData loads the values and then creates the start
 * and end steps if they are missing.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(UseCaseSlicingPaneData))]
    public class UseCaseSlicingPaneModel : ValidatingViewModel
    {
        #region SelectedUseCaseStory

        private UseCaseSliceStoryViewModel _SelectedUseCaseStory; 
        public UseCaseSliceStoryViewModel SelectedUseCaseStory
           {
   		        get { return _SelectedUseCaseStory; }
   		        set
   		        {
   			        // Reference comparison only; the selection is not validated on set and is not
   			        // part of the view data, so it exists only in this model.
   			        if (_SelectedUseCaseStory != value)
   			        {
   				        _SelectedUseCaseStory = value;
   				        FirePropertyChanged("SelectedUseCaseStory");
   			        }
   		        }
   	        }
        #endregion
        #region Properties
        #region Name
        private string _name;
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
                    var oldValue = _name;
					_name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
		}
		#endregion
        #region StereoTypeName
        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Internal setter with no validation; CopyFromViewData fills it from view data, but
            // CopyToViewData does not write it back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        #endregion

        #region StereoTypeId
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                var oldValue = _stereoTypeId; 
                _stereoTypeId = value;
                Validate();

                // Uses the same version-ignoring comparison as the other id properties, and
                // Validate has already run whether or not the event fires.
                if ((oldValue == null && _stereoTypeId != null) || 
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
			}
        }
        #endregion

        #region UseCaseStories
        /// <summary>
        /// Backing list owned by the pane; callers change it only through
        /// CreateItemInUseCaseStories, RemoveItemFromUseCaseStories and AddChild, while
        /// UseCaseStories is a read-only view over it.
        /// </summary>
        private readonly ViewModelCollection<UseCaseSliceStoryViewModel> _useCaseStories = new ViewModelCollection<UseCaseSliceStoryViewModel>();
        public ReadOnlyObservableCollection<UseCaseSliceStoryViewModel> UseCaseStories { get; private set; }

        public UseCaseSliceStoryViewModel CreateItemInUseCaseStories(bool localInitialization)
        {
            UseCaseSliceStoryViewModel item;
            // When true, the story is built here and initialised with this pane's EntityId and
            // with this pane as its parent; when false, ViewModelService builds and initialises
            // it.
            if (localInitialization)
            {
                item = new UseCaseSliceStoryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<UseCaseSliceStoryViewModel>(this);
            }

            // The new story's slices are hooked by UseCaseStories_CollectionChanged when the
            // collection reports this addition.
            _useCaseStories.Add(this, item);
            return item;
        }

		public void RemoveItemFromUseCaseStories(UseCaseSliceStoryViewModel item)
		{
            _useCaseStories.Remove(item);
        }
        #endregion

        #region BasicUseCaseFlow
        private UseCaseFlowViewModel _basicUseCaseFlow;
        public UseCaseFlowViewModel BasicUseCaseFlow
        {
            get
            {
                return _basicUseCaseFlow;
            }
            set
            {
                if (_basicUseCaseFlow != value)
                {
                    _basicUseCaseFlow = value;
                    // The parent link is set only for a non-null flow; assigning null drops the
                    // reference and leaves the old flow's parent untouched.
                    if (_basicUseCaseFlow != null)
                    {
                        _basicUseCaseFlow.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("BasicUseCaseFlow");
                }
            }
        }

        #endregion
        #endregion

        #region Constructor
        public UseCaseSlicingPaneModel()
        {
            // The wrapper is built over the live backing collection, so it reflects every later
            // add and remove.
            UseCaseStories = new ReadOnlyObservableCollection<UseCaseSliceStoryViewModel>(_useCaseStories);

            // Subscribing at construction covers stories added by any path, including AddChild,
            // not just CreateItemInUseCaseStories.
            _useCaseStories.CollectionChanged += UseCaseStories_CollectionChanged;
            ObserveChildren(_useCaseStories);
        }
        #endregion

        private void UseCaseStories_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For each new story, listen for slices being added to or removed from it, and for
            // property changes on the slices it already has.
            if (e.NewItems != null)
            {
                foreach (UseCaseSliceStoryViewModel newViewModel in e.NewItems)
                {
                    ((INotifyCollectionChanged)newViewModel.UseCaseSlices).CollectionChanged += UseCaseSlicingPaneModel_CollectionChanged;
                    AttachToSlicePropertyChanges(newViewModel.UseCaseSlices);
                }
            }

            // Removed stories are unhooked in the same two ways, so the pane stops reacting to a
            // story it no longer holds.
            if (e.OldItems != null)
            {
                foreach (UseCaseSliceStoryViewModel oldViewModel in e.OldItems)
                {
                    ((INotifyCollectionChanged)oldViewModel.UseCaseSlices).CollectionChanged -= UseCaseSlicingPaneModel_CollectionChanged;
                    DetachFromSlicePropertyChanges(oldViewModel.UseCaseSlices);
                }
            }
        }

        private void DetachFromSlicePropertyChanges(IEnumerable<ViewModel> items)
        {
            foreach (ViewModel item in items)
            {
                item.PropertyChanged -= SlicePropertyChanged;
            }
        }

        private void AttachToSlicePropertyChanges(IEnumerable<ViewModel> items)
        {
            foreach (ViewModel item in items)
            {
                // Removing the handler before adding it means that attaching the same slice twice
                // still leaves one handler, and so one notification per change.
                item.PropertyChanged -= SlicePropertyChanged;
                item.PropertyChanged += SlicePropertyChanged;
            }
        }



        /// <summary>
        /// Handles changes to one story's UseCaseSlices: new slices get the property handler and
        /// removed ones lose it. The pane then announces UseCaseStories as changed, even though the
        /// story list itself is unchanged, so views bound to it refresh.
        /// </summary>
        private void UseCaseSlicingPaneModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                AttachToSlicePropertyChanges(e.NewItems.OfType<ViewModel>());
            }
            if (e.OldItems != null)
            {
                DetachFromSlicePropertyChanges(e.OldItems.OfType<ViewModel>());
            }

            FirePropertyChanged("UseCaseStories");
        }

        private void SlicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Requirement changes on a slice are forwarded; changes to any other slice
            // property are ignored here.
            if (e.PropertyName == "Requirement")
            {
                FirePropertyChanged("UseCaseStories");
            }
        }
        #region Methods
        #region Validation
        /// <summary>
        /// Runs each property validator in turn; every one passes a null error to
        /// SetValidationError, which leaves that property without a validation message.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateUseCaseStories();
			ValidateBasicUseCaseFlow();
            ValidateEndFlowStep();
            ValidateStartFlowStep();
            ValidateSelectedUseCaseStory();
        }

        private void ValidateName()
        {
			string validationError = null;
            SetValidationError("Name", validationError);
        }
		private void ValidateStereoTypeName()
        {
			string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

		private void ValidateStereoTypeId()
        {
			string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }
        
        private void ValidateUseCaseStories()
        {
			string validationError = null;
            SetValidationError("UseCaseStories", validationError);
        }
        
		private void ValidateBasicUseCaseFlow()
		{
			string validationError = null;
            SetValidationError("BasicUseCaseFlow", validationError);
        }
        #endregion
                
        #region ModelHandling
        #region Children
        /// <summary>
        /// Children are the base class's list plus every story and the basic flow; the start and
        /// end flow steps are not listed.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_useCaseStories);            children.Add(_basicUseCaseFlow);
            return children;
        }

        /// <summary>
        /// Attaches a child by property name. BasicUseCaseFlow goes straight into its field, so,
        /// unlike with the public setter, no validation or change event runs.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "UseCaseStories":
                    _useCaseStories.Add((UseCaseSliceStoryViewModel)childViewModel);
                    break;
                case "BasicUseCaseFlow":
                    _basicUseCaseFlow = (UseCaseFlowViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every child, including one handled by the base class, gets this pane as its parent
            // after it is stored.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        /// <summary>
        /// Each scalar value is assigned through its setter, so Validate can run several times
        /// during one load; StereoTypeId validates even when its value is unchanged.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var useCaseSlicingPaneData = (UseCaseSlicingPaneData)viewData;
			Name = useCaseSlicingPaneData.Name;
			StereoTypeName = useCaseSlicingPaneData.StereoTypeName;
			StereoTypeId = useCaseSlicingPaneData.StereoTypeId;
			_useCaseStories.CopyFromViewDataCollection(this, useCaseSlicingPaneData.UseCaseStories);
			// A null flow in the view data clears the property; otherwise the factory returns a
			// flow model for that data, and the setter makes this pane its parent.
			BasicUseCaseFlow = useCaseSlicingPaneData.BasicUseCaseFlow == null ? null : ViewModelFactory.GetOrCreate<UseCaseFlowViewModel>(this, useCaseSlicingPaneData.BasicUseCaseFlow);
            // Runs last, so the start and end steps exist once a load has finished.
            InitStartEndStep();
        }

        /// <summary>
        /// Each step is created only when missing, so repeated loads keep the same step instances.
        /// Each step gets this pane as its parent before InitFlowStepName runs, and neither step
        /// appears in GetChildren or is written by CopyToViewData.
        /// </summary>
        private void InitStartEndStep()
        {
            if (StartFlowStep == null)
            {
                StartFlowStep = new UseCaseFlowStepViewModel { FlowStepKind = FlowStepKind.Start };
                StartFlowStep.SetParentViewModel(this);
                StartFlowStep.InitFlowStepName();
            }

            if (EndFlowStep == null)
            {
                EndFlowStep = new UseCaseFlowStepViewModel { FlowStepKind = FlowStepKind.End };
                EndFlowStep.SetParentViewModel(this);
                EndFlowStep.InitFlowStepName();
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var useCaseSlicingPaneData = (UseCaseSlicingPaneData)viewData;
			useCaseSlicingPaneData.Name = Name;
			useCaseSlicingPaneData.StereoTypeId = StereoTypeId;
			// Stories and the basic flow are converted to their view-data forms; a missing flow is
			// written as null.
			useCaseSlicingPaneData.UseCaseStories = _useCaseStories.GetViewDataCollection<UseCaseSliceStoryViewData>();
			useCaseSlicingPaneData.BasicUseCaseFlow = BasicUseCaseFlow == null ? null : BasicUseCaseFlow.GetViewData<UseCaseFlowViewData>();
        }

        /// <summary>
        /// Yields the pane's own id and the stereotype id, skipping either one when it is null.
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
        }
        #endregion
        #endregion

        #region EndFlowStep
        private UseCaseFlowStepViewModel _EndFlowStep;
        public UseCaseFlowStepViewModel EndFlowStep
        {
            get
            {
                return _EndFlowStep;
            }
            // Private setter, assigned only by InitStartEndStep.
            private set
            {
                if (_EndFlowStep != value)
                {
                    _EndFlowStep = value;
                    FirePropertyChanged("EndFlowStep");
                }
            }
        }


        private void ValidateEndFlowStep()
        {
			string validationError = null;
            SetValidationError("EndFlowStep", validationError);
        }
        #endregion
        #region StartFlowStep
        private UseCaseFlowStepViewModel _startFlowStep;
        public UseCaseFlowStepViewModel StartFlowStep
        {
            get
            {
                return _startFlowStep;
            }
            // Private setter, assigned only by InitStartEndStep.
            private set
            {
                if (_startFlowStep != value)
                {
                    _startFlowStep = value;
                    FirePropertyChanged("StartFlowStep");
                }
            }
        }


        private void ValidateStartFlowStep()
        {
			string validationError = null;
            SetValidationError("StartFlowStep", validationError);
        }
        #endregion

        private void ValidateSelectedUseCaseStory()
        {
            string validationError = null;
            SetValidationError("SelectedUseCaseStory", validationError);
        }




    }
}
