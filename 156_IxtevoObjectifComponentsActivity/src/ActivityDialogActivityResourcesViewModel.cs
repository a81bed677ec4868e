/*
 * Holds the resource section of an activity dialog. Project-level settings and the activity's kind
 * come in from the view data, and two child collections hold the resources assigned to the
 * activity and the resources it could still take. CopyFromViewData fills the properties and
 * rebuilds both collections. CopyToViewData sends back only the activity kind and the two
 * collections, so project settings flow one way. Items enter either through AddChild while loading
 * or through the CreateItem methods, and every path gives them this model as parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ActivityDialogActivityResourcesViewData))]
	public class ActivityDialogActivityResourcesViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Backing list for the assigned resources. Only this class changes it; the public
		/// ActivityResources wrapper gives bindings a read-only view of the same items.
		/// </summary>
		private readonly ViewModelCollection<ActivityDialogActivityResourceViewModel> _activityResources = new ViewModelCollection<ActivityDialogActivityResourceViewModel>();

		/// <summary>
		/// Backing list for the resources still available. It is exposed read-only through
		/// AvailableActivityResources in the same way.
		/// </summary>
		private readonly ViewModelCollection<AvailableActivityResourceViewModel> _availableActivityResources = new ViewModelCollection<AvailableActivityResourceViewModel>();

		public ActivityDialogActivityResourcesViewModel()
		{
			// Both wrappers are built once over the backing lists, so they reflect every later Add
			// and Remove without being reassigned.
			ActivityResources = new ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel>(_activityResources);
			AvailableActivityResources = new ReadOnlyObservableCollection<AvailableActivityResourceViewModel>(_availableActivityResources);
            // Only the assigned resources are registered as observed children here; the available
            // list is not registered.
            ObserveChildren<ActivityDialogActivityResourceViewModel>(_activityResources);
        }

		/// <summary>
		///  Contains the activity calculation mode, which is defined in the project properties. 
		/// </summary>
		ActivityCalculationMode _projectDefaultActivityCalculationMode;
		/// <summary>
		/// The setter is internal, and within this class only CopyFromViewData sets it. The change
		/// event fires only when the value actually differs.
		/// </summary>
		public ActivityCalculationMode ProjectDefaultActivityCalculationMode
		{
			get
			{
				return _projectDefaultActivityCalculationMode;
			}

			internal set
			{
				if(_projectDefaultActivityCalculationMode != value)
				{
					_projectDefaultActivityCalculationMode = value;
					FirePropertyChanged("ProjectDefaultActivityCalculationMode");
				}
			}
		}
		/// <summary>
		///  Contains the project default minutes per working day if defined in the the project properties. 
		/// </summary>
		long _projectDefaultWorkingTimePerDay;
		/// <summary>
		/// Stored exactly as given, with no range check, so zero or negative values pass through
		/// unchanged.
		/// </summary>
		public long ProjectDefaultWorkingTimePerDay
		{
			get
			{
				return _projectDefaultWorkingTimePerDay;
			}

			internal set
			{
				if(_projectDefaultWorkingTimePerDay != value)
				{
					_projectDefaultWorkingTimePerDay = value;
					FirePropertyChanged("ProjectDefaultWorkingTimePerDay");
				}
			}
		}
		/// <summary>
		///  Contains the activity scheduling kind that is defined in the project properties. 
		/// </summary>
		ActivitySchedulingKind _projectDefaultActivitySchedulingKind;
		public ActivitySchedulingKind ProjectDefaultActivitySchedulingKind
		{
			get
			{
				return _projectDefaultActivitySchedulingKind;
			}

			internal set
			{
				if(_projectDefaultActivitySchedulingKind != value)
				{
					_projectDefaultActivitySchedulingKind = value;
					FirePropertyChanged("ProjectDefaultActivitySchedulingKind");
				}
			}
		}
		/// <summary>
		///  Contains the project property 'parent activity progress value calculation', which determines how progress values are calculated for parent activities, either 'Uses progress values of all child activities' or 'Uses schedule' 
		/// </summary>
		ParentActivityProgressCalculationKind _projectParentActivityProgressCalculation;
		public ParentActivityProgressCalculationKind ProjectParentActivityProgressCalculation
		{
			get
			{
				return _projectParentActivityProgressCalculation;
			}

			internal set
			{
				if(_projectParentActivityProgressCalculation != value)
				{
					_projectParentActivityProgressCalculation = value;
					FirePropertyChanged("ProjectParentActivityProgressCalculation");
				}
			}
		}
		EntityId _projectId;
		/// <summary>
		///  Contains the project id. The activity resources always belong to a project. 
		/// </summary>
		public EntityId ProjectId
		{
			get
			{
				return _projectId;
			}

			internal set
			{
				var oldValue = _projectId;
				_projectId = value;
				// Raises a change when a null id becomes non-null, or when a non-null id differs
				// from the new one ignoring version. The new id is stored in every case, so an id
				// that differs only in version replaces the old one without any notification.
				if ((oldValue == null && _projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId))) 
				{
					FirePropertyChanged("ProjectId");
				}
			}
		}
		

		/// <summary>
		/// Runs one step per property in a fixed order. Each step passes a null message under its
		/// property name and checks no rule.
		/// </summary>
		protected override void Validate()
		{
			ValidateProjectDefaultActivityCalculationMode();
			ValidateProjectDefaultWorkingTimePerDay();
			ValidateProjectDefaultActivitySchedulingKind();
			ValidateProjectParentActivityProgressCalculation();
			ValidateProjectId();
			ValidateActivityResources();
			ValidateAvailableActivityResources();
			ValidateCommandIsUpdatingResources();
			ValidateIsReadOnly();
			ValidateSelectedActivityResource();
			ValidateActivityKind();
			ValidateIsCompositeActivity();
			ValidateIsAsControlInForm();
		}
		
		private void ValidateProjectDefaultActivityCalculationMode()
		{
			string oldValidationMessage = null;
			SetValidationError("ProjectDefaultActivityCalculationMode", oldValidationMessage);
		}
		
		private void ValidateProjectDefaultWorkingTimePerDay()
		{
			string oldValidationMessage = null;
			SetValidationError("ProjectDefaultWorkingTimePerDay", oldValidationMessage);
		}
		
		private void ValidateProjectDefaultActivitySchedulingKind()
		{
			string oldValidationMessage = null;
			SetValidationError("ProjectDefaultActivitySchedulingKind", oldValidationMessage);
		}
		
		private void ValidateProjectParentActivityProgressCalculation()
		{
			string oldValidationMessage = null;
			SetValidationError("ProjectParentActivityProgressCalculation", oldValidationMessage);
		}
		
		private void ValidateProjectId()
		{
			string oldValidationMessage = null;
			SetValidationError("ProjectId", oldValidationMessage);
		}
		
		private void ValidateActivityResources()
		{
			string oldValidationMessage = null;
			SetValidationError("ActivityResources", oldValidationMessage);
		}
		
		private void ValidateAvailableActivityResources()
		{
			string oldValidationMessage = null;
			SetValidationError("AvailableActivityResources", oldValidationMessage);
		}

		/// <summary>
		/// Adds both collections to the base children, assigned resources first and then available
		/// ones, so items in both lists count as children of this model.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_activityResources.Cast<ViewModel>());
			children.AddRange(_availableActivityResources.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Routes a child loaded for a collection property into the matching backing list, and any
		/// other property name falls back to the base class. The parent link is set afterwards on
		/// every route, including the base one.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ActivityResources")
			{
				// The cast throws InvalidCastException if a child of another type arrives under
				// this property name.
				_activityResources.Add((ActivityDialogActivityResourceViewModel)childViewModel);
			}
			else if (propertyName == "AvailableActivityResources")
			{
				_availableActivityResources.Add((AvailableActivityResourceViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (ActivityDialogActivityResourcesViewData)viewData;
			ProjectDefaultActivityCalculationMode = typedViewData.ProjectDefaultActivityCalculationMode;
			ProjectDefaultWorkingTimePerDay = typedViewData.ProjectDefaultWorkingTimePerDay;
			ProjectDefaultActivitySchedulingKind = typedViewData.ProjectDefaultActivitySchedulingKind;
			ProjectParentActivityProgressCalculation = typedViewData.ProjectParentActivityProgressCalculation;
			ProjectId = typedViewData.ProjectId;
			ActivityKind = typedViewData.ActivityKind;
			IsCompositeActivity = typedViewData.IsCompositeActivity;
			// The collections are rebuilt after the scalar values, and this model is passed as the
			// owner of each copied item.
			_activityResources.CopyFromViewDataCollection(this, typedViewData.ActivityResources);
			_availableActivityResources.CopyFromViewDataCollection(this, typedViewData.AvailableActivityResources);
			// This value is derived, not copied. It is true only when the parent is a
			// FormDataExtensionActivityResourcesViewModel, and false for any other parent or a
			// null one, because the is test yields false on null.
			IsAsControlInForm = ParentViewModel is FormDataExtensionActivityResourcesViewModel;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back only the activity kind and the two collections. The project settings,
			// ProjectId, IsCompositeActivity and the UI flags are never written to the view data.
			var typedViewData = (ActivityDialogActivityResourcesViewData)viewData;
			typedViewData.ActivityKind = ActivityKind;
			typedViewData.ActivityResources = _activityResources.GetViewDataCollection<ActivityDialogActivityResourceViewData>();
			typedViewData.AvailableActivityResources = _availableActivityResources.GetViewDataCollection<AvailableActivityResourceViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields up to two ids. With both EntityId and ProjectId set the sequence has two
			// entries, with only EntityId it has one, and with neither it is empty.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ProjectId != null)
			{
				yield return ProjectId;
			}
		}
		
		
		/// <summary>
		///  The set of activity resources 
		/// </summary>
		public ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel> ActivityResources { get; private set; }
		
		/// <summary>
		///  Adds a item to activityResources property. 
		/// </summary>
		public ActivityDialogActivityResourceViewModel CreateItemInActivityResources(bool isNew)
		{
			ActivityDialogActivityResourceViewModel item;
			// With isNew true, the item is built here and initialized with this model's EntityId
			// and this model as parent. With false, ViewModelService creates it. Either way it is
			// added with this model as owner and returned.
			if (isNew)
			{
				item = new ActivityDialogActivityResourceViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityDialogActivityResourceViewModel>(this);
			}
			_activityResources.Add(this, item);
			return item;
		}
		
		/// <summary>
		///  Removes a item from activityResources property. 
		/// </summary>
		public void RemoveItemFromActivityResources(ActivityDialogActivityResourceViewModel item)
		{
			_activityResources.Remove(item);
		}
		
		
		/// <summary>
		///  All other activity resources of type resource or activity role that are available for the given activity 
		/// </summary>
		public ReadOnlyObservableCollection<AvailableActivityResourceViewModel> AvailableActivityResources { get; private set; }
		
		/// <summary>
		///  Adds a item to availableActivityResources property. 
		/// </summary>
		public AvailableActivityResourceViewModel CreateItemInAvailableActivityResources(bool localInitialization)
		{
			AvailableActivityResourceViewModel item;
			// Uses the same two creation paths as CreateItemInActivityResources, chosen here by
			// localInitialization.
			if (localInitialization)
			{
				item = new AvailableActivityResourceViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AvailableActivityResourceViewModel>(this);
			}
			_availableActivityResources.Add(this, item);
			return item;
		}
		
		/// <summary>
		///  Removes a item from availableActivityResources property. 
		/// </summary>
		public void RemoveItemFromAvailableActivityResources(AvailableActivityResourceViewModel item)
		{
			_availableActivityResources.Remove(item);
		}
		
				/// <summary>
				/// A plain auto-property with no change notification; Validate only registers a
				/// step under its name.
				/// </summary>
				internal bool CommandIsUpdatingResources { get; set; }		
		/// <summary>
		/// Forwards only to the assigned-resources collection, so the available resources are never
		/// part of this observation.
		/// </summary>
		internal void Observe(ViewModel viewModelToNotify, Action action, params string[] propertyNamesToObserve)
		{
			_activityResources.Observe(viewModelToNotify, action, propertyNamesToObserve);
		}
		
		private bool _isReadOnly;
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly == value)
				{
					return;
				}
				
				_isReadOnly = value;
				FirePropertyChanged("IsReadOnly");
			}
		}

		private ActivityDialogActivityResourceViewModel _selectedActivityResource;
		public ActivityDialogActivityResourceViewModel SelectedActivityResource
		{
			get
			{
				return _selectedActivityResource;
			}
			set
			{
				if (_selectedActivityResource == value)
				{
					_selectedActivityResource = value;
				}
				_selectedActivityResource = value;
				// Raises the change on every assignment, even when the same item is set again. It
				// also passes false as a second argument, which no other setter here does.
				FirePropertyChanged("SelectedActivityResource", false);
			}
		}

		private void ValidateCommandIsUpdatingResources()
		{
			string oldValidationMessage = null;
			SetValidationError("CommandIsUpdatingResources", oldValidationMessage);
		}
		
		private void ValidateIsReadOnly()
		{
			string oldValidationMessage = null;
			SetValidationError("IsReadOnly", oldValidationMessage);
		}
		
		private void ValidateSelectedActivityResource()
		{
			string oldValidationMessage = null;
			SetValidationError("SelectedActivityResource", oldValidationMessage);
		}

		private ActivityKind _activityKind;
		public ActivityKind ActivityKind
		{
			get
			{
				return _activityKind;
			}

			set
			{
				if (_activityKind != value)
				{
					var oldValue = _activityKind;
					_activityKind = value;
					// Validate runs before the change event, so listeners of ActivityKind see
					// validation state already refreshed for the new value.
					Validate();
					FirePropertyChanged("ActivityKind");
				}
			}
		}
		
		private void ValidateActivityKind()
		{
			string oldValidationMessage = null;
			SetValidationError("ActivityKind", oldValidationMessage);
		}
		
		internal string GetActivityName()
		{
			// Looks for the name in two places: first the direct parent when it is an
			// ActivityDialogModel, then the top-most model when it is a FormDialogModel.
			ActivityDialogModel activityDialogModel = ParentViewModel as ActivityDialogModel;
			if (activityDialogModel != null)
			{
				return activityDialogModel.Name;
			}
			FormDialogModel formDialogModel = this.TopMostViewModel as FormDialogModel;
			if (formDialogModel != null)
			{
				// Returns null rather than an empty string if the form's Name value exists but is
				// not a string.
				return formDialogModel.GetPropertyValue("Name") as string;
			}
			// Returns an empty string when neither dialog type is found.
			return string.Empty;
		}

		private bool _isCompositeActivity;
		public bool IsCompositeActivity
		{
			get
			{
				return _isCompositeActivity;
			}

			set
			{
				if (_isCompositeActivity != value)
				{
					var oldValue = _isCompositeActivity;
					_isCompositeActivity = value;
					// Same ordering as ActivityKind: validation runs before listeners hear of the
					// change.
					Validate();
					FirePropertyChanged("IsCompositeActivity");
				}
			}
		}
		
		private void ValidateIsCompositeActivity()
		{
			string oldValidationMessage = null;
			SetValidationError("IsCompositeActivity", oldValidationMessage);
		}
		
		public bool IsCompositeActivityWithAutomaticScheduling()
		{
			ActivityDialogModel activityDialogModel = ParentViewModel as ActivityDialogModel;
			// The parent activity dialog's own flag decides first. The form check below is reached
			// only if that parent is absent or reports false.
			if (activityDialogModel != null && activityDialogModel.IsCompositeActivityWithAutomaticScheduling)
			{
				return true;
			}
			// Without IsCompositeActivity the form is never consulted, so a form set to automatic
			// scheduling still gives false for a non-composite activity.
			if (this.IsCompositeActivity)
			{
				FormDialogModel formDialogModel = this.TopMostViewModel as FormDialogModel;

				if (formDialogModel != null)
				{
					string activityKind = formDialogModel.GetPropertyValue("SchedulingKind") as string;
					// This is an exact, case-sensitive string match. A value that is not a string
					// becomes null through the as cast and gives false.
					if (activityKind != null && activityKind == "AutomaticScheduling")
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool _isAsControlInForm;
		public bool IsAsControlInForm
		{
			get
			{
				return _isAsControlInForm;
			}

			set
			{
				if (_isAsControlInForm == value) return;
				_isAsControlInForm = value;
				FirePropertyChanged("IsAsControlInForm");
			}
		}
		private void ValidateIsAsControlInForm()
		{
			var validationMessage = (string)null;
			SetValidationError("IsAsControlInForm", validationMessage);
		}
	}
}
