/*
 * Holds the editable state of one test case item: text fields, a selection flag, pre- and
 * postconditions, stereotype data and an owned collection of step view models. Data enters through
 * CopyFromViewData and leaves through CopyToViewData, which also turns the steps into view data.
 * Each public setter stores the value, reruns Validate over every property and then raises
 * PropertyChanged, so a bulk copy runs one validation pass per changed value. The public step
 * collection is read-only, so steps are added and removed through the methods here.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
	[ViewModel(typeof(AiAssistantItemTestCaseViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
	public class AiAssistantItemTestCaseViewModel : ValidatingViewModel
	{
		public override bool IsAutoRefreshDisabled
		{
			get
			{
				return false;
			}
		}
		string _description;
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				// An equal value returns before validation and notification, so assigning the same
				// text again raises no PropertyChanged; the other setters follow the same pattern.
				if (_description == value) return;
				var oldValue = _description;
				_description = value;
				Validate();
				FirePropertyChanged("Description");
			}
		}

		string _identifier;
		public string Identifier
		{
			get
			{
				return _identifier;
			}
			set
			{
				if (_identifier == value) return;
				var oldValue = _identifier;
				_identifier = value;
				Validate();
				FirePropertyChanged("Identifier");
			}
		}

		string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name == value) return;
				var oldValue = _name;
				_name = value;
				Validate();
				FirePropertyChanged("Name");
			}
		}

		string _generatedAiAssistantId;
		public string GeneratedAiAssistantId
		{
			get
			{
				return _generatedAiAssistantId;
			}
			set
			{
				if (_generatedAiAssistantId == value) return;
				var oldValue = _generatedAiAssistantId;
				_generatedAiAssistantId = value;
				Validate();
				FirePropertyChanged("GeneratedAiAssistantId");
			}
		}

		bool _isSelected;
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected == value) return;
				var oldValue = _isSelected;
				_isSelected = value;
				Validate();
				FirePropertyChanged("IsSelected");
			}
		}

		/// <summary>
		/// The field initializer runs before the constructor, so the read-only wrapper built there
		/// always wraps a non-null collection.
		/// </summary>
		private readonly ViewModelCollection<AiAssistantItemTestCaseStepViewModel> _testCaseSteps = new ViewModelCollection<AiAssistantItemTestCaseStepViewModel>();

		public AiAssistantItemTestCaseViewModel()
		{
			// Consumers see later additions and removals through this wrapper, while changes go
			// through CreateItemInTestCaseSteps, AddChild and RemoveItemFromTestCaseSteps.
			TestCaseSteps = new ReadOnlyObservableCollection<AiAssistantItemTestCaseStepViewModel>(_testCaseSteps);
			ObserveChildren(_testCaseSteps);
		}

		/// <summary>
		/// Runs each property validator in turn, so a change to one property rechecks all eleven;
		/// each validator passes a null error text to SetValidationError under its property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateDescription();
			ValidateIdentifier();
			ValidateName();
			ValidateGeneratedAiAssistantId();
			ValidateIsSelected();
			ValidateTestCaseSteps();
			ValidatePreConditions();
			ValidatePostConditions();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateSuperStereoTypeName();
		}


		private void ValidateDescription()
		{
			string errorText = null;
			SetValidationError("Description", errorText);
		}

		private void ValidateIdentifier()
		{
			string errorText = null;
			SetValidationError("Identifier", errorText);
		}

		private void ValidateName()
		{
			string errorText = null;
			SetValidationError("Name", errorText);
		}

		private void ValidateGeneratedAiAssistantId()
		{
			string errorText = null;
			SetValidationError("GeneratedAiAssistantId", errorText);
		}

		private void ValidateIsSelected()
		{
			string errorText = null;
			SetValidationError("IsSelected", errorText);
		}

		/// <summary>
		/// The cast throws InvalidCastException for any other view data type. Values go through the
		/// setters, so each changed one revalidates and notifies; StereoTypeName and StereoTypeId
		/// use internal setters that notify without validating.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (AiAssistantItemTestCaseViewData)viewData;
			Description = data.Description;
			Identifier = data.Identifier;
			Name = data.Name;
			IsSelected = data.IsSelected;
			GeneratedAiAssistantId = data.GeneratedAiAssistantId;
			PreConditions = data.PreConditions;
			PostConditions = data.PostConditions;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			SuperStereoTypeName = data.SuperStereoTypeName;
			_testCaseSteps.CopyFromViewDataCollection(this, data.TestCaseSteps);
			// An item already backed by an entity always ends up unselected, whatever the view
			// data carried, though the earlier assignment has already notified. Example: data with
			// IsSelected true and a non-null EntityId leaves IsSelected false.
			if (EntityId != null)
			{
                IsSelected = false;
            }
		}

		/// <summary>
		/// SuperStereoTypeName is read through its getter, so the view data receives the constant
		/// returned there.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (AiAssistantItemTestCaseViewData)viewData;
			data.Description = Description;
			data.Identifier = Identifier;
			data.Name = Name;
			data.GeneratedAiAssistantId = GeneratedAiAssistantId;
			data.PreConditions = PreConditions;
			data.PostConditions = PostConditions;
			data.TestCaseSteps = _testCaseSteps.GetViewDataCollection<AiAssistantItemTestCaseStepViewData>();
			data.IsSelected = IsSelected;
			data.StereoTypeName = StereoTypeName;
			data.SuperStereoTypeName = SuperStereoTypeName;
		}

		/// <summary>
		/// Yields zero, one or two ids: this item's entity and its stereotype, each only when
		/// non-null.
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

		public ReadOnlyObservableCollection<AiAssistantItemTestCaseStepViewModel> TestCaseSteps
		{
			get;
			private set;
		}

		/// <summary>
		/// With localInitialization the step is built here and initialized with this item's
		/// EntityId and this as parent; otherwise ViewModelService builds it for this parent.
		/// Either way it joins _testCaseSteps before it is returned.
		/// </summary>
		public AiAssistantItemTestCaseStepViewModel CreateItemInTestCaseSteps(bool localInitialization)
		{
			AiAssistantItemTestCaseStepViewModel item;
			if (localInitialization)
			{
				item = new AiAssistantItemTestCaseStepViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AiAssistantItemTestCaseStepViewModel>(this, 0);
			}
			_testCaseSteps.Add(this, item);
			return item;
		}

		public void RemoveItemFromTestCaseSteps(AiAssistantItemTestCaseStepViewModel item)
		{
			_testCaseSteps.Remove(item);
		}

		private void ValidateTestCaseSteps()
		{
			string errorText = null;
			SetValidationError("TestCaseSteps", errorText);
		}

		/// <summary>
		/// Appends every step, in collection order, to the children the base class reports.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_testCaseSteps.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Children for TestCaseSteps must be AiAssistantItemTestCaseStepViewModel or the cast
		/// throws; other property names go to the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "TestCaseSteps":
					_testCaseSteps.Add((AiAssistantItemTestCaseStepViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// The parent link is set for every child, whichever branch stored it.
			childViewModel.SetParentViewModel(this);
		}

		string _preConditions;
		public string PreConditions
		{
			get
			{
				return _preConditions;
			}
			set
			{
				if (_preConditions == value) return;
				var oldValue = _preConditions;
				_preConditions = value;
				Validate();
				FirePropertyChanged("PreConditions");
			}
		}

		string _postConditions;
		public string PostConditions
		{
			get
			{
				return _postConditions;
			}
			set
			{
				if (_postConditions == value) return;
				var oldValue = _postConditions;
				_postConditions = value;
				Validate();
				FirePropertyChanged("PostConditions");
			}
		}

		private void ValidatePreConditions()
		{
			string errorText = null;
			SetValidationError("PreConditions", errorText);
		}

		private void ValidatePostConditions()
		{
			string errorText = null;
			SetValidationError("PostConditions", errorText);
		}

		string _stereoTypeName;
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			// This internal setter notifies without calling Validate, unlike the public setters.
			internal set
			{
				if (_stereoTypeName == value) return;
				var oldValue = _stereoTypeName;
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}

		EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Notifies only when an id appears where there was none or differs from the old
				// one ignoring version; a version-only change, or null replaced by null, stays
				// silent.
				if (
					(oldValue == null && _stereoTypeId != null)
					||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                )
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			string errorText = null;
			SetValidationError("StereoTypeName", errorText);
		}

		private void ValidateStereoTypeId()
		{
			string errorText = null;
			SetValidationError("StereoTypeId", errorText);
		}

        string _superStereoTypeName;
        public string SuperStereoTypeName
        {
			get
			{
				// The getter ignores _superStereoTypeName and returns TestCase; the setter still
				// compares and stores the field, so it can notify while the visible value stays
				// the same.
				return "TestCase";
			}
			set
			{
				if (_superStereoTypeName == value) return;
				var oldValue = _superStereoTypeName;
				_superStereoTypeName = value;
				Validate();
				FirePropertyChanged("SuperStereoTypeName");
			}
		}
		private void ValidateSuperStereoTypeName()
		{
			string errorText = null;
			SetValidationError("SuperStereoTypeName", errorText);
		}
	}

}
