/*
 * View model for a use-case flow that owns its steps and nested alternative flows as child view
 * models, exposed read-only and merged into SubElements. CopyFromViewData loads scalars and
 * rebuilds both child collections, replaces an empty IntermediaryId with a new Guid, then flags
 * the last step. CopyToViewData writes everything back, including child view data. Steps and
 * alternative flows share one Position numbering: UpdateFlowAndStepPositions compacts it to
 * 0..n-1, UpdateSteps derives 1-based step numbers, and GetNextAvailablePosition finds the lowest
 * free slot. The parent UseCaseDialogModel, found through the navigation service, decides
 * IsBasicFlow and BasicFlow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.ObjectModel;

// ReSharper disable VirtualMemberCallInContructor
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(UseCaseFlowViewData))]
	public class UseCaseFlowViewModel : ValidatingViewModel
	{
		#region IsBasicFlow

		/// <summary>
		/// True only when a parent UseCaseDialogModel exists and its BasicFlow compares == to this
		/// flow; without a parent it is false.
		/// </summary>
		public bool IsBasicFlow
		{
			get
			{
				UseCaseDialogModel useCaseDialogModel = GetUseCaseDialog();
				return (useCaseDialogModel != null && useCaseDialogModel.BasicFlow == this);
			}
		}
		#endregion IsBasicFlow
		#region UiIsSelected
		private bool _UiIsSelected;

		public bool UiIsSelected
		{
			get { return _UiIsSelected; }
			// Fires on every assignment, even when the value is unchanged, and passes false as the
			// second argument; it does not call Validate.
			set
			{
				_UiIsSelected = value;
				FirePropertyChanged("UiIsSelected", false);
			}
		}
		#endregion UiIsSelected

		private ObservableCompositeList _subElements;

		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}

		/// <summary>
		/// Called from the constructor after the read-only wrappers exist. SubElements lists steps
		/// first, then alternative flows.
		/// </summary>
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			_subElements.AddList(UseCaseFlowSteps);
			_subElements.AddList(AlternativeUseCaseFlows);
		}

		public UseCaseDialogModel GetUseCaseDialog()
		{
			return ViewModelNavigationService.FindParentViewModel<UseCaseDialogModel>(this);
		}
		/// <summary>
		/// Null when no parent dialog is found.
		/// </summary>
		public UseCaseFlowViewModel BasicFlow
		{
			get
			{
				var useCaseDialog = GetUseCaseDialog();

				return useCaseDialog?.BasicFlow;
			}
		}

		#region IsExpanded

		private bool _isExpanded;

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}
		#endregion IsExpanded


		public IEnumerable<UseCaseFlowViewModel> GetAlternateFlowsRecursive()
		{
			return GetAlternateFlowsRecursive(this);
		}

		/// <summary>
		/// Collects descendants breadth-first per level: direct children first, then each child's
		/// descendants. Example: A has B and C, B has D; result is [B, C, D]. The starting flow is
		/// not included.
		/// </summary>
		private IEnumerable<UseCaseFlowViewModel> GetAlternateFlowsRecursive(UseCaseFlowViewModel useCaseFlow)
		{
			var result = new List<UseCaseFlowViewModel>(useCaseFlow.AlternativeUseCaseFlows);

			foreach (var alternateFlow in useCaseFlow.AlternativeUseCaseFlows)
			{
				result.AddRange(GetAlternateFlowsRecursive(alternateFlow));
			}

			return result;
		}

		#region SubElementsSortCriteria
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.TypeAndPositionAndStereotype;
		#endregion SubElementsSortCriteria

		protected override void Validate()
		{
			ValidatePosition();
			ValidateName();
			ValidateSubElementsSortCriteria();
			ValidateIntermediaryId();
			ValidateIsExpanded();
			ValidateUseCaseFlowSteps();
			ValidateResumeStepId();
			ValidateStartStepId();
			ValidateStartCondition();
			ValidateAlternativeUseCaseFlows();
			ValidateStartStepIntermediaryId();
			ValidateResumeStepIntermediaryId();
			ValidateUiIsSelected();
		}

		/// <summary>
		/// Children are the base children, then steps, then alternative flows.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_useCaseFlowSteps);
			result.AddRange(_alternativeUseCaseFlows);

			return result;
		}

		/// <summary>
		/// The property name picks the target collection; unknown names go to the base. The parent
		/// is set to this in every case. A child of the wrong type makes the cast throw.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "UseCaseFlowSteps")
			{
				_useCaseFlowSteps.Add((UseCaseFlowStepViewModel)childViewModel);
			}
			else if (propertyName == "AlternativeUseCaseFlows")
			{
				_alternativeUseCaseFlows.Add((UseCaseFlowViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			UseCaseFlowViewData typedViewData = (UseCaseFlowViewData)viewData;
			Name = typedViewData.Name;
			IntermediaryId = typedViewData.IntermediaryId;
			ResumeStepId = typedViewData.ResumeStepId;
			StartStepId = typedViewData.StartStepId;
			StartCondition = typedViewData.StartCondition;
			StartStepIntermediaryId = typedViewData.StartStepIntermediaryId;
			ResumeStepIntermediaryId = typedViewData.ResumeStepIntermediaryId;
			Position = typedViewData.Position;
			// Child collections are rebuilt from the view data with this flow as parent.
			_useCaseFlowSteps.CopyFromViewDataCollection(this, typedViewData.UseCaseFlowSteps);
			_alternativeUseCaseFlows.CopyFromViewDataCollection(this, typedViewData.AlternativeUseCaseFlows);

			// The constructor's Guid was overwritten by the view data at the IntermediaryId
			// assignment above. This restores a non-empty id when the view data carried
			// Guid.Empty.
			if (IntermediaryId == Guid.Empty)
			{
				IntermediaryId = Guid.NewGuid();
			}
			// Runs after the steps are loaded so IsLastStep reflects the loaded positions.
			UpdateLastStep();
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			UseCaseFlowViewData typedViewData = (UseCaseFlowViewData)viewData;
			typedViewData.Name = this.Name;
			typedViewData.ResumeStepId = this.ResumeStepId;
			typedViewData.StartStepId = this.StartStepId;
			typedViewData.StartCondition = this.StartCondition;
			typedViewData.Position = this.Position;
			typedViewData.UseCaseFlowSteps = _useCaseFlowSteps.GetViewDataCollection<UseCaseFlowStepViewData>();
			typedViewData.AlternativeUseCaseFlows = _alternativeUseCaseFlows.GetViewDataCollection<UseCaseFlowViewData>();
            typedViewData.IntermediaryId = this.IntermediaryId;
            typedViewData.StartStepIntermediaryId = this.StartStepIntermediaryId;
            typedViewData.ResumeStepIntermediaryId = this.ResumeStepIntermediaryId;
        }

		/// <summary>
		/// Only entity ids are observed; the intermediary Guids are not.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ResumeStepId != null)
			{
				yield return ResumeStepId;
			}
			if (StartStepId != null)
			{
				yield return StartStepId;
			}
		}

		public long Position
		{
			get => _position;
			set
			{
				if (_position != value)
				{
					_position = value;
					Validate();
					FirePropertyChanged(nameof(Position));
				}
			}
        }
		private long _position;

		/// <summary>
		/// Null or empty is stored as "Alt". Steps whose Name equalled the old flow name are
		/// renamed to match. Example: renaming "A1" to "" stores "Alt", and steps named "A1" become
		/// "Alt".
		/// </summary>
		public string Name { get => _name; set
			{
                if (_name != value)
                {
                    var oldName = _name;
                    _name = value;
                    if (string.IsNullOrEmpty(this._name))
                    {
                        _name = "Alt";
                    }
                    UpdateStepNames(oldName, _name);
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            } 
        }
		private string _name;

        /// <summary>
        /// Matches by exact string equality. On the first assignment oldName is null, so steps with
        /// a null Name are renamed.
        /// </summary>
        private void UpdateStepNames(string oldName, string newName)
        {
            foreach (var step in UseCaseFlowSteps.Where(cur => cur.Name == oldName))
            {
                step.Name = newName;
            }
        }

        private void ValidatePosition()
        {
            string validationError = null;
            SetValidationError(nameof(Position), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }

        #region IntermediaryId

        public Guid IntermediaryId
        {
            get => _intermediaryId;
            set
            {
                if (_intermediaryId != value)
                {
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(IntermediaryId));
                }
            }
        }
        private Guid _intermediaryId;

        private void ValidateIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(IntermediaryId), validationError);
        }

        #endregion IntermediaryId

        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError(nameof(IsExpanded), validationError);
        }

        private void ValidateUseCaseFlowSteps()
        {
            string validationError = null;
            SetValidationError(nameof(UseCaseFlowSteps), validationError);
        }

        /// <summary>
        /// Read-only view over the backing collection; additions and removals go through
        /// CreateItemInUseCaseFlowSteps and RemoveItemFromUseCaseFlowSteps.
        /// </summary>
        public ReadOnlyObservableCollection<UseCaseFlowStepViewModel> UseCaseFlowSteps { get; private set; }

        /// <summary>
        /// With localInitialization, the step is constructed here and InitNew receives this flow's
        /// EntityId and this flow as parent. Otherwise ViewModelService creates it. Both paths add
        /// it with this as owner.
        /// </summary>
        public UseCaseFlowStepViewModel CreateItemInUseCaseFlowSteps(bool localInitialization)
        {
            UseCaseFlowStepViewModel newItemViewModel;
            if (localInitialization)
            {
                newItemViewModel = new UseCaseFlowStepViewModel();
                newItemViewModel.InitNew(EntityId, this);
            }
            else
            {
                newItemViewModel = ViewModelService.InitViewModel<UseCaseFlowStepViewModel>(this, default(int));
            }
            _useCaseFlowSteps.Add(this, newItemViewModel);
            return newItemViewModel;
        }
		
		/// <summary>
		/// Field initializers run before the constructor body, so these exist when the read-only
		/// wrappers are built.
		/// </summary>
		private readonly ViewModelCollection<UseCaseFlowStepViewModel> _useCaseFlowSteps = new ViewModelCollection<UseCaseFlowStepViewModel>();
		private readonly ViewModelCollection<UseCaseFlowViewModel> _alternativeUseCaseFlows = new ViewModelCollection<UseCaseFlowViewModel>();

        /// <summary>
        /// Order matters: wrappers before InitSubElements, or AddList would receive null. Setting
        /// IntermediaryId here already triggers Validate and a change notification.
        /// </summary>
        public UseCaseFlowViewModel()
		{
			UseCaseFlowSteps = new ReadOnlyObservableCollection<UseCaseFlowStepViewModel>(_useCaseFlowSteps);
			AlternativeUseCaseFlows = new ReadOnlyObservableCollection<UseCaseFlowViewModel>(_alternativeUseCaseFlows);
			InitSubElements();
			IntermediaryId = Guid.NewGuid(); 
			ObserveChildren(_useCaseFlowSteps);
			ObserveChildren(_alternativeUseCaseFlows);
		}

		/// <summary>
		/// Every step whose Position equals the maximum is flagged, so ties flag several steps. An
		/// empty list returns without changes.
		/// </summary>
		private void UpdateLastStep()
		{
			if (UseCaseFlowSteps.Count <= 0)
			{
				return;
			}

			var maxPosition = UseCaseFlowSteps.Select(cur => cur.Position).Max();

			foreach (var step in UseCaseFlowSteps)
			{
				step.IsLastStep = step.Position == maxPosition;
			}
		}

		/// <summary>
		/// Numbers steps 1..n in Position order, skipping positions used by alternative flows.
		/// Example: steps at 0, 2, 3 with a flow at 1 get numbers 1, 2, 3.
		/// </summary>
		internal void UpdateSteps()
		{
            if (UseCaseFlowSteps.Count <= 0)
            {
                return;
            }

            var stepNumber = 1;
            foreach (var step in UseCaseFlowSteps.OrderBy(cur => cur.Position))
            {
                step.StepNumber = stepNumber;
                stepNumber++;
            }
            UpdateLastStep();
        }

		#region ResumeStepId
		public EntityId ResumeStepId
		{
			get => _resumeStepId;
			set
			{
				var oldValue = _resumeStepId;
				_resumeStepId = value;
				Validate();
				// Notifies on null to non-null, or when a non-null old id is not
				// EqualsIgnoreVersion to the new one.
				if (oldValue == null && _resumeStepId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_resumeStepId))
				{
					FirePropertyChanged(nameof(ResumeStepId));
				}
			}
		}
		private EntityId _resumeStepId;

		#endregion ResumeStepId

		private void ValidateResumeStepId()
		{
			string validationError = null;
			SetValidationError(nameof(ResumeStepId), validationError);
		}

		#region StartStepId

		private void ValidateStartStepId()
		{
			string validationError = null;
			SetValidationError(nameof(StartStepId), validationError);
		}

		public EntityId StartStepId
		{
			get => _startStepId;
			set
			{
				var oldValue = _startStepId;
				_startStepId = value;
				Validate();
				// Same change test as ResumeStepId; Validate has already run regardless of the
				// outcome.
				if (oldValue == null && _startStepId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_startStepId))
				{
					FirePropertyChanged(nameof(StartStepId));
				}
			}
		}
		private EntityId _startStepId;

		#endregion StartStepId

		#region StartCondition
		private void ValidateStartCondition()
		{
			string validationError = null;
			SetValidationError(nameof(StartCondition), validationError);
		}

		public string StartCondition
		{
			get => _startCondition;
			set
			{
				if (_startCondition != value)
				{
					_startCondition = value;
					Validate();
					FirePropertyChanged(nameof(StartCondition));
				}
			}
		}
		private string _startCondition;

		#endregion StartCondition
		#region AlternativeUseCaseFlows

		private void ValidateAlternativeUseCaseFlows()
		{
			string validationError = null;
			SetValidationError(nameof(AlternativeUseCaseFlows), validationError);
		}

		/// <summary>
		/// Only removes from the collection; the item's parent is not changed here.
		/// </summary>
		public void RemoveItemFromUseCaseFlowSteps(UseCaseFlowStepViewModel item)
		{
			_useCaseFlowSteps.Remove(item);
		}

		public ReadOnlyObservableCollection<UseCaseFlowViewModel> AlternativeUseCaseFlows { get; private set; }

		/// <summary>
		/// Same creation pattern as CreateItemInUseCaseFlowSteps, applied to nested alternative
		/// flows.
		/// </summary>
		public UseCaseFlowViewModel CreateItemInAlternativeUseCaseFlows(bool localInitialization)
		{
			UseCaseFlowViewModel newItemViewModel;
			if (localInitialization)
			{
				newItemViewModel = new UseCaseFlowViewModel();
				newItemViewModel.InitNew(EntityId, this);
			}
			else
			{
				newItemViewModel = ViewModelService.InitViewModel<UseCaseFlowViewModel>(this, default(int));
			}
			_alternativeUseCaseFlows.Add(this, newItemViewModel);
			return newItemViewModel;
		}

		public void RemoveItemFromAlternativeUseCaseFlows(UseCaseFlowViewModel item)
		{
			_alternativeUseCaseFlows.Remove(item);
		}

		#endregion AlternativeUseCaseFlows

		#region StartStepIntermediaryId

		public Guid StartStepIntermediaryId
		{
			get
			{
				return _startStepIntermediaryId;
			}
			set
			{
				if (_startStepIntermediaryId != value)
				{
					_startStepIntermediaryId = value;
					Validate();
					FirePropertyChanged(nameof(StartStepIntermediaryId));
				}
			}
		}
		private Guid _startStepIntermediaryId;

		private void ValidateStartStepIntermediaryId()
		{
			string validationError = null;
			SetValidationError(nameof(StartStepIntermediaryId), validationError);
		}

		#endregion StartStepIntermediaryId

		#region ResumeStepIntermediaryId

		public Guid ResumeStepIntermediaryId
		{
			get
			{
				return _resumeStepIntermediaryId;
			}
			set
			{
				if (_resumeStepIntermediaryId != value)
				{
					_resumeStepIntermediaryId = value;
					Validate();
					FirePropertyChanged(nameof(ResumeStepIntermediaryId));
				}
			}
		}
		private Guid _resumeStepIntermediaryId;

		private void ValidateResumeStepIntermediaryId()
		{
			string validationError = null;
			SetValidationError(nameof(ResumeStepIntermediaryId), validationError);
		}

		#endregion ResumeStepIntermediaryId

		/// <summary>
		/// Flows are added before steps, and OrderBy is stable, so on equal positions a flow sorts
		/// ahead of a step. The merged list is then renumbered 0..n-1. Example: flow at 5 and steps
		/// at 2 and 5 become step 0, flow 1, step 2.
		/// </summary>
		internal void UpdateFlowAndStepPositions()
		{
			var stepsAndFlows = new List<ViewModel>();
			stepsAndFlows.AddRange(AlternativeUseCaseFlows);
			stepsAndFlows.AddRange(UseCaseFlowSteps);

			var orderedList = stepsAndFlows.OrderBy(cur => cur is UseCaseFlowViewModel flow ? flow.Position : ((UseCaseFlowStepViewModel)cur).Position).ToList();

			for (int i = 0; i < orderedList.Count; i++)
			{
				if (orderedList[i] is UseCaseFlowViewModel useCaseFlow)
				{
					useCaseFlow.Position = i;
				}
				else
				{
					((UseCaseFlowStepViewModel)orderedList[i]).Position = i;
				}
			}
			// Step numbers and last-step flags are refreshed from the compacted positions.
			UpdateSteps();
		}
		private void ValidateUiIsSelected()
		{
			string validationError = null;
			SetValidationError(nameof(UiIsSelected), validationError);
		}
		/// <summary>
		/// Returns the smallest non-negative integer not used by any step or flow. Example:
		/// positions {0, 1, 3} give 2. The loop always ends because the list is finite.
		/// </summary>
		internal long GetNextAvailablePosition()
		{
			var positions = new List<long>();
			positions.AddRange(UseCaseFlowSteps.Select(cur => cur.Position));
            positions.AddRange(AlternativeUseCaseFlows.Select(cur => cur.Position));

			for (int i = 0; ; i++)
			{
				if (!positions.Contains(i))
				{
					return i;
				}
			}
		}
	}
}
