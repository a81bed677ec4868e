/*
 * Represents one row of a time-recording report tree: an activity resource with its activity's
 * dates, planned minutes, project user, name and a list of working-time child rows. Every built-in
 * value can be read or written by key through the string indexer, and extra keys come from the
 * AdditionalValues dictionary. Each setter reruns Validate and raises both its own change and
 * "Item[]", so bindings that go through the indexer refresh. CopyFromViewData and CopyToViewData
 * move all these values, the child list and the dictionary between the view data and this model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ProjectTimeRecordingReportingActivityResourceTreeViewData))]
	public class ProjectTimeRecordingReportingActivityResourceTreeViewModel : ValidatingViewModel, IRowViewModel
	{
		/// <summary>
		/// Backing list for the working-time rows. It is exposed read-only through
		/// ActivityResourceWorkingTimes.
		/// </summary>
		private readonly ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel> _activityResourceWorkingTimes = new ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel>();

		private long _plannedWorkingTime;
		private DateTime _activityStartDate;
		private DateTime _activityEndDate;
		private EntityId _activityId;

		public ProjectTimeRecordingReportingActivityResourceTreeViewModel()
		{
            // The wrapper is created once over the backing list and tracks every later change to
            // it.
            ActivityResourceWorkingTimes = new ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel>(_activityResourceWorkingTimes);
            ObserveChildren<ActivityResourceWorkingTimeRecordingViewModel>(_activityResourceWorkingTimes);
        }

		/// <summary>
		///  Planned working time for this activity resource on this and stop time (minute-based) 
		/// </summary>
		public long PlannedWorkingTime
		{
			get
			{
				return _plannedWorkingTime;
			}

			set
			{
				if (_plannedWorkingTime != value)
				{
					var oldValue = _plannedWorkingTime;
					_plannedWorkingTime = value;
					Validate();
					FirePropertyChanged("PlannedWorkingTime");
					// "Item[]" is the change name for indexer properties, so any binding that
					// reads this value through this[...] is told to refresh as well.
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		/// <summary>
		///  The start date of the activity of this activity resource (inclusively) 
		/// </summary>
		public DateTime ActivityStartDate
		{
			get
			{
				return _activityStartDate;
			}

			set
			{
				if (_activityStartDate != value)
				{
					var oldValue = _activityStartDate;
					_activityStartDate = value;
					Validate();
					FirePropertyChanged("ActivityStartDate");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		/// <summary>
		/// Yields ActivityId unconditionally, so the sequence holds one entry even when ActivityId
		/// is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return ActivityId;
		}

		/// <summary>
		///  The end date of the activity of this activity resource (inclusively) 
		/// </summary>
		public DateTime ActivityEndDate
		{
			get
			{
				return _activityEndDate;
			}

			set
			{
				if (_activityEndDate != value)
				{
					var oldValue = _activityEndDate;
					_activityEndDate = value;
					Validate();
					FirePropertyChanged("ActivityEndDate");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		/// <summary>
		///  The ID of the activity of this activity resource 
		/// </summary>
		public EntityId ActivityId
		{
			get
			{
				return _activityId;
			}

			set
			{
				var oldValue = _activityId;
				_activityId = value;
				Validate();
				// Unlike the setters for value types, this one runs Validate and raises Item[] on
				// every assignment. Only the named ActivityId event depends on the id changing,
				// ignoring version.
				if ((oldValue == null && _activityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_activityId))) 
				{
					FirePropertyChanged("ActivityId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		
		private EntityId _projectUserId;
		/// <summary>
		///  The ID of the project user of this activity resource 
		/// </summary>
		public EntityId ProjectUserId
		{
			get
			{
				return _projectUserId;
			}

			set
			{
				var oldValue = _projectUserId;
				_projectUserId = value;
				Validate();
				// Follows the same rule as ActivityId. A version-only difference stores the new id
				// without raising ProjectUserId, while Item[] is raised regardless.
				if ((oldValue == null && _projectUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId))) 
				{
					FirePropertyChanged("ProjectUserId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		
		private string _name;
		/// <summary>
		///  The name of the activity 
		/// </summary>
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
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		private Dictionary<string, object> _additionalValues;
		/// <summary>
		///  This enables the caller to pass any additional name-value-pairs in a generic way, using a dictionary (Key=Name, Value=Value). By this, they can be referred to in resources. 
		/// </summary>
		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return _additionalValues;
			}

			private set
			{
				// Compared by reference. Passing the same dictionary instance again after changing
				// its contents raises nothing, while a new instance with equal contents raises
				// both events.
				if (!ReferenceEquals(_additionalValues, value))
				{
					var oldValue = _additionalValues;
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		public object this[string index]
		{
			get
			{
				// Dictionary entries win over built-in names on read. If AdditionalValues holds a
				// "Name" key, this["Name"] returns that entry rather than the Name property.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				
				switch (index)
				{
					case "PlannedWorkingTime":
					{
						return PlannedWorkingTime;
					}
					case "ActivityStartDate":
					{
						return ActivityStartDate;
					}
					case "ActivityEndDate":
					{
						return ActivityEndDate;
					}
					case "ActivityId":
					{
						return ActivityId;
					}
					case "Name":
					{
						return Name;
					}
					case "ProjectUserId":
					{
						return ProjectUserId;
					}
					case "PlannedWorkingTimeOnFirstDay":
					{
						return PlannedWorkingTimeOnFirstDay;
					}
					case "PlannedWorkingTimeOnLastDay":
					{
						return PlannedWorkingTimeOnLastDay;
					}
					default:
					{
						// A key that is neither in the dictionary nor a built-in name reads as
						// null instead of throwing.
						return null;
					}
				}
			}
			set
			{
				// Writes, unlike reads, go to the built-in property first. After this["Name"] =
				// "X", a dictionary entry named Name is still what this["Name"] returns.
				switch (index)
				{
					case "PlannedWorkingTime":
					{
						// Unboxing needs the exact type. A boxed int passed for a long key throws
						// InvalidCastException, and so does a wrong type for the DateTime keys.
						PlannedWorkingTime = (long)value;
						break;
					}
					case "ActivityStartDate":
					{
						ActivityStartDate = (DateTime)value;
						break;
					}
					case "ActivityEndDate":
					{
						ActivityEndDate = (DateTime)value;
						break;
					}
					case "ActivityId":
					{
						ActivityId = (EntityId)value;
						break;
					}
					case "Name":
					{
						Name = (string)value;
						break;
					}
					case "ProjectUserId":
					{
						ProjectUserId = (EntityId)value;
						break;
					}
					case "PlannedWorkingTimeOnFirstDay":
					{
						PlannedWorkingTimeOnFirstDay = (long)value;
						break;
					}
					case "PlannedWorkingTimeOnLastDay":
					{
						PlannedWorkingTimeOnLastDay = (long)value;
						break;
					}
					default:
					{
						// Unknown keys are stored in the dictionary and reported only as Item[],
						// with no named property event. This requires AdditionalValues to be
						// non-null, because indexing into a null dictionary throws
						// NullReferenceException.
						_additionalValues[index] = value;
						FirePropertyChanged("Item[]");
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs ten per-property steps in a fixed order, each passing a null message and checking
		/// no rule.
		/// </summary>
		protected override void Validate()
		{
			ValidatePlannedWorkingTime();
			ValidateActivityStartDate();
			ValidateActivityEndDate();
			ValidateActivityId();
			ValidateProjectUserId();
			ValidateName();
			ValidateAdditionalValues();
			ValidateActivityResourceWorkingTimes();
			ValidatePlannedWorkingTimeOnFirstDay();
			ValidatePlannedWorkingTimeOnLastDay();
		}
		
		private void ValidatePlannedWorkingTime()
		{
			string oldValidationMessage = null;
			SetValidationError("PlannedWorkingTime", oldValidationMessage);
		}
		
		private void ValidateActivityStartDate()
		{
			string oldValidationMessage = null;
			SetValidationError("ActivityStartDate", oldValidationMessage);
		}
		
		private void ValidateActivityEndDate()
		{
			string oldValidationMessage = null;
			SetValidationError("ActivityEndDate", oldValidationMessage);
		}
		
		private void ValidateActivityId()
		{
			string oldValidationMessage = null;
			SetValidationError("ActivityId", oldValidationMessage);
		}
		
		private void ValidateProjectUserId()
		{
			string oldValidationMessage = null;
			SetValidationError("ProjectUserId", oldValidationMessage);
		}
		
		private void ValidateName()
		{
			string oldValidationMessage = null;
			SetValidationError("Name", oldValidationMessage);
		}
		
		private void ValidateAdditionalValues()
		{
			string oldValidationMessage = null;
			SetValidationError("AdditionalValues", oldValidationMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_activityResourceWorkingTimes.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only the working-time collection is routed here. Any other property name goes to the
			// base class, and the parent link is set for both routes.
			if (propertyName == "ActivityResourceWorkingTimes")
			{
				_activityResourceWorkingTimes.Add((ActivityResourceWorkingTimeRecordingViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (ProjectTimeRecordingReportingActivityResourceTreeViewData)viewData;
			// Every assignment that changes a value runs Validate and two change events.
			// ActivityId and ProjectUserId run them even when unchanged, so loading a row with all
			// values new runs Validate nine times.
			PlannedWorkingTime = typedViewData.PlannedWorkingTime;
			ActivityStartDate = typedViewData.ActivityStartDate;
			ActivityEndDate = typedViewData.ActivityEndDate;
			ActivityId = typedViewData.ActivityId;
			Name = typedViewData.Name;
			ProjectUserId = typedViewData.ProjectUserId;
			PlannedWorkingTimeOnFirstDay = typedViewData.PlannedWorkingTimeOnFirstDay;
			PlannedWorkingTimeOnLastDay = typedViewData.PlannedWorkingTimeOnLastDay;
			// The child rows are rebuilt before the dictionary is assigned, with this model as
			// owner of each copied row.
			_activityResourceWorkingTimes.CopyFromViewDataCollection(this, typedViewData.ActivityResourceWorkingTimes);
			// Assigned last and by reference, so the model shares the view data's dictionary
			// instance and indexer reads see its entries.
			AdditionalValues = typedViewData.AdditionalValues;
		}

		/// <summary>
		/// ProjectUserId is written back here along with the other values. The view data receives
		/// the current value.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (ProjectTimeRecordingReportingActivityResourceTreeViewData)viewData;
			typedViewData.PlannedWorkingTime = PlannedWorkingTime;
			typedViewData.ActivityStartDate = ActivityStartDate;
			typedViewData.ActivityEndDate = ActivityEndDate;
			typedViewData.ActivityId = ActivityId;
			typedViewData.Name = Name;
			typedViewData.ProjectUserId = ProjectUserId;
			typedViewData.PlannedWorkingTimeOnFirstDay = PlannedWorkingTimeOnFirstDay;
			typedViewData.PlannedWorkingTimeOnLastDay = PlannedWorkingTimeOnLastDay;
			typedViewData.ActivityResourceWorkingTimes = _activityResourceWorkingTimes.GetViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>();
			// The same dictionary instance is handed back. Later writes of unknown keys through
			// the indexer therefore show up in this view data without another copy.
			typedViewData.AdditionalValues = AdditionalValues;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields up to three ids and skips each null one. With EntityId and ActivityId set but
			// ProjectUserId null, two ids come back.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ActivityId != null)
			{
				yield return ActivityId;
			}
			if (ProjectUserId != null)
			{
				yield return ProjectUserId;
			}
		}
		
		
		/// <summary>
		///  The set of activity resource working times per activity resource 
		/// </summary>
		public ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel> ActivityResourceWorkingTimes { get; private set; }
		
		/// <summary>
		///  Adds a item to activityResourceWorkingTimes property. 
		/// </summary>
		public ActivityResourceWorkingTimeRecordingViewModel CreateItemInActivityResourceWorkingTimes(bool localInitialization)
		{
			ActivityResourceWorkingTimeRecordingViewModel item;
			// With localInitialization true, the row is built here and initialized with this
			// model's EntityId and this model as parent. With false, ViewModelService creates it.
			// Either way it is added with this model as owner and returned.
			if (localInitialization)
			{
				item = new ActivityResourceWorkingTimeRecordingViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityResourceWorkingTimeRecordingViewModel>(this);
			}
			_activityResourceWorkingTimes.Add(this, item);
			return item;
		}
		
		/// <summary>
		///  Removes a item from activityResourceWorkingTimes property. 
		/// </summary>
		public void RemoveItemFromActivityResourceWorkingTimes(ActivityResourceWorkingTimeRecordingViewModel item)
		{
			_activityResourceWorkingTimes.Remove(item);
		}
		

		private void ValidateActivityResourceWorkingTimes()
		{
			string oldValidationMessage = null;
			SetValidationError("ActivityResourceWorkingTimes", oldValidationMessage);
		}

		private long _plannedWorkingTimeOnFirstDay;
		/// <summary>
		///  The planned working time in minutes on exactly the first day between start date and end date. If start date = end date, it is also this value, else it is only the value for the first date. 
		/// </summary>
		public long PlannedWorkingTimeOnFirstDay
		{
			get
			{
				return _plannedWorkingTimeOnFirstDay;
			}

			set
			{
				if (_plannedWorkingTimeOnFirstDay != value)
				{
					var oldValue = _plannedWorkingTimeOnFirstDay;
					_plannedWorkingTimeOnFirstDay = value;
					// Like the other value setters, Validate and both events run only when the
					// minutes actually change. No check ties this value to PlannedWorkingTime or
					// to the dates.
					Validate();
					FirePropertyChanged("PlannedWorkingTimeOnFirstDay");
					FirePropertyChanged("Item[]");
				}
			}
		}

		private long _plannedWorkingTimeOnLastDay;
		/// <summary>
		///  The planned working time in minutes on exactly the last day between start date and end date. Only filled if end date != start date. If end date != start date, the value can be repeated in each day inbetween, if there are no holidays/vacations etc. 
		/// </summary>
		public long PlannedWorkingTimeOnLastDay
		{
			get
			{
				return _plannedWorkingTimeOnLastDay;
			}

			set
			{
				if (_plannedWorkingTimeOnLastDay != value)
				{
					var oldValue = _plannedWorkingTimeOnLastDay;
					_plannedWorkingTimeOnLastDay = value;
					Validate();
					FirePropertyChanged("PlannedWorkingTimeOnLastDay");
					FirePropertyChanged("Item[]");
				}
			}
		}
		
		
		private void ValidatePlannedWorkingTimeOnFirstDay()
		{
			string oldValidationMessage = null;
			SetValidationError("PlannedWorkingTimeOnFirstDay", oldValidationMessage);
		}
		
		private void ValidatePlannedWorkingTimeOnLastDay()
		{
			string oldValidationMessage = null;
			SetValidationError("PlannedWorkingTimeOnLastDay", oldValidationMessage);
		}
	}
}
