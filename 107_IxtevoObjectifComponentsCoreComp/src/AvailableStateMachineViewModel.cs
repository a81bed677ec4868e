/*
 * View model for one available state machine, holding a name, a flag and two child collections of
 * states and stereotype behaviours. Each collection is exposed through a read-only wrapper over a
 * private ViewModelCollection. CopyFromViewData fills all four from AvailableStateMachineViewData,
 * while CopyToViewData writes back only Name and States. Items enter the collections through
 * CopyFromViewData, through AddChild by property name, or through CreateItemInStates. GetChildren
 * reports both collections, with states first.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

	[ViewModelAttribute(typeof(AvailableStateMachineViewData))]
	public class AvailableStateMachineViewModel : ValidatingViewModel
	{
		private string _name;

		/// <summary>
		/// Overridden to return true for every instance of this class.
		/// </summary>
		protected override bool DisableFirePropertyChanged
		{
			get
			{
				return true;
			}
		}

		private readonly ViewModelCollection<StateViewModel> _states = 
			new ViewModelCollection<StateViewModel>();
		
		private readonly ViewModelCollection<StereoTypeBehaviourViewModel> _stereoTypeBehaviours = 
			new ViewModelCollection<StereoTypeBehaviourViewModel>();

		private bool _allowTriggeringMultipleStateTransitionsAtOnce;

		public AvailableStateMachineViewModel()
			: base()
		{
			States = new ReadOnlyObservableCollection<StateViewModel>(
				_states);
			StereoTypeBehaviours = new ReadOnlyObservableCollection<StereoTypeBehaviourViewModel>(
				_stereoTypeBehaviours);
			// Only the stereotype behaviour collection is passed to ObserveChildren; the states
			// collection is not.
			ObserveChildren(_stereoTypeBehaviours);
		}

		public ReadOnlyObservableCollection<StateViewModel> States { get; private set; }

		/// <summary>
		/// When false, the state is initialised through ViewModelService with this as parent. When
		/// true, it is constructed locally and InitNew gets this model's EntityId and this. The new
		/// state is appended to _states, so it shows up in States.
		/// </summary>
		public StateViewModel CreateItemInStates(bool localInitialization)
		{
			StateViewModel newViewModel;
			if (!localInitialization)
			{
				newViewModel = ViewModelService.InitViewModel<StateViewModel>(
					this, 
					0,
					default(RiaFramework.RiaViewData.RiaConversation.ConversationData));
			}
			else
			{
				newViewModel = new StateViewModel();
				newViewModel.InitNew(this.EntityId, this);
			}

			this._states.Add(this, newViewModel);
			return newViewModel;
		}

		public void RemoveItemFromStates(StateViewModel item)
		{
			this._states.Remove(item);
		}

		/// <summary>
		/// Runs all four per-property validators, and each records a null error under its property
		/// name.
		/// </summary>
		protected override void Validate()
		{
			ValidateStates();
			ValidateName();
			ValidateStereoTypeBehaviours();
			ValidateAllowTriggeringMultipleStateTransitionsAtOnce();
		}

		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_states.Cast<ViewModel>());
			result.AddRange(_stereoTypeBehaviours.Cast<ViewModel>());
			return result;
		}

		private void ValidateStates()
		{
			string error = null; 
			this.SetValidationError("States", error);
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Fields are written directly, without Validate. The SetParentViewModel call below
			// runs for every branch, including names the base class handles.
			if (propertyName == "States")
			{
				_states.Add((StateViewModel)childViewModel);
			}
			else if (propertyName == "StereoTypeBehaviours")
			{
				_stereoTypeBehaviours.Add((StereoTypeBehaviourViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Name goes through its setter and triggers Validate, while the flag's internal setter
			// does not validate. Both collections are updated on their existing instances, which
			// keeps the read-only wrappers bound.
			var typedViewData = (AvailableStateMachineViewData)viewData;
			Name = typedViewData.Name;
			AllowTriggeringMultipleStateTransitionsAtOnce = typedViewData.AllowTriggeringMultipleStateTransitionsAtOnce;
			this._states.CopyFromViewDataCollection(
				this, 
				typedViewData.States);
			this._stereoTypeBehaviours.CopyFromViewDataCollection(
				this, 
				typedViewData.StereoTypeBehaviours);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (AvailableStateMachineViewData)viewData;
			typedViewData.Name = Name;
			typedViewData.States = this._states.GetViewDataCollection<StateViewData>();
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (this._name != value)
				{
					var old = this._name;
					this._name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Provides all RiaEntities that are used in the ViewModel and that should be observed.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		private void ValidateName()
		{
			string error = null;
			this.SetValidationError("Name", error);
		}

		public ReadOnlyObservableCollection<StereoTypeBehaviourViewModel> StereoTypeBehaviours { get; private set; }
		
		private void ValidateStereoTypeBehaviours()
		{
			string error = null;
			this.SetValidationError("StereoTypeBehaviours", error);
		}

		/// <summary>
		/// Settable only inside the assembly. Unlike Name, it raises the notification without
		/// calling Validate.
		/// </summary>
		public bool AllowTriggeringMultipleStateTransitionsAtOnce
		{
			get
			{
				return _allowTriggeringMultipleStateTransitionsAtOnce;
			}
			internal set
			{
				if (this._allowTriggeringMultipleStateTransitionsAtOnce != value)
				{
					this._allowTriggeringMultipleStateTransitionsAtOnce = value;
					FirePropertyChanged("AllowTriggeringMultipleStateTransitionsAtOnce");
				}
			}
		}

		private void ValidateAllowTriggeringMultipleStateTransitionsAtOnce()
		{
			string error = null;
			this.SetValidationError("AllowTriggeringMultipleStateTransitionsAtOnce", error);
		}
	}
}
