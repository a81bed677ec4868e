/*
 * Holds the planned working-time figures for one resource on an activity, together with the ids of
 * its project group, project user and resource request. CopyFromViewData fills it from
 * ActivityResourceWorkloadCalculationViewData. Each setter raises a change for its own property
 * and for "Item[]", so bindings that go through the string indexer re-read as well. Child view
 * models arrive through AddChild, which sorts them by property name into the working-time records
 * or the additional rows, and GetChildren reports both kinds. The indexer answers from
 * AdditionalValues first and then from the named properties.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ActivityResourceWorkloadCalculationViewData))]
	public class ActivityResourceWorkloadCalculationViewModel : ViewModel
	{


		private long _plannedWorkingTime;
		private long _totalPlannedWorkingTime;
		private long _plannedWorkingTimeOnFirstDay;
		private long _plannedWorkingTimeOnLastDay;
		private EntityId _projectGroupId;
		private EntityId _projectUserId;
		private EntityId _resourceRequestId;
		/// <summary>
		/// Extra named values taken from the view data. The indexer checks here before the named
		/// properties; while this is null, only the properties answer.
		/// </summary>
		private Dictionary<string, object> _additionalValues;
		private DateTime _timeStamp;
		private readonly ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel> _activityResourceWorkingTimes =
			new ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel>();
		private readonly ViewModelCollection<ViewModel> _additionalChildRows =
			new ViewModelCollection<ViewModel>();


		public ActivityResourceWorkloadCalculationViewModel()
		{
			// The read-only wrapper is created once over the private list. Bindings keep this one
			// instance and see every later add, while outside code cannot change the list.
			this.ActivityResourceWorkingTimes = new ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel>(this._activityResourceWorkingTimes);
		}


		public long PlannedWorkingTime
		{
			get
			{
				return this._plannedWorkingTime;
			}
			internal set
			{
				// A notification goes out only on a real change. The extra "Item[]" notification
				// makes bindings on the string indexer re-read, because the indexer also returns
				// this value.
				if (this._plannedWorkingTime != value)
				{
					this._plannedWorkingTime = value;
					this.FirePropertyChanged("PlannedWorkingTime");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public long TotalPlannedWorkingTime
		{
			get
			{
				return this._totalPlannedWorkingTime;
			}
			internal set
			{
				if (this._totalPlannedWorkingTime != value)
				{
					this._totalPlannedWorkingTime = value;
					this.FirePropertyChanged("TotalPlannedWorkingTime");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public long PlannedWorkingTimeOnFirstDay
		{
			get
			{
				return this._plannedWorkingTimeOnFirstDay;
			}
			internal set
			{
				if (this._plannedWorkingTimeOnFirstDay != value)
				{
					this._plannedWorkingTimeOnFirstDay = value;
					this.FirePropertyChanged("PlannedWorkingTimeOnFirstDay");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public long PlannedWorkingTimeOnLastDay
		{
			get
			{
				return this._plannedWorkingTimeOnLastDay;
			}
			internal set
			{
				if (this._plannedWorkingTimeOnLastDay != value)
				{
					this._plannedWorkingTimeOnLastDay = value;
					this.FirePropertyChanged("PlannedWorkingTimeOnLastDay");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public EntityId ProjectGroupId
		{
			get
			{
				return this._projectGroupId;
			}
			internal set
			{
				// The field is replaced on every set. "ProjectGroupId" fires only when the old id
				// was null and the new one is not, or when EqualsIgnoreVersion reports a
				// difference; a new id that it counts as equal is stored without that
				// notification. "Item[]" fires every time, even when nothing changed.
				EntityId projectGroupId = this._projectGroupId;
				this._projectGroupId = value;
				if ((projectGroupId == null && this._projectGroupId != null) || (projectGroupId != null && !projectGroupId.EqualsIgnoreVersion(this._projectGroupId)))
				{
					this.FirePropertyChanged("ProjectGroupId");
				}
				this.FirePropertyChanged("Item[]");
			}
		}

		public EntityId ProjectUserId
		{
			get
			{
				return this._projectUserId;
			}
			internal set
			{
				EntityId projectUserId = this._projectUserId;
				this._projectUserId = value;
				if ((projectUserId == null && this._projectUserId != null) || (projectUserId != null && !projectUserId.EqualsIgnoreVersion(this._projectUserId)))
				{
					this.FirePropertyChanged("ProjectUserId");
				}
				this.FirePropertyChanged("Item[]");
			}
		}

		public EntityId ResourceRequestId
		{
			get
			{
				return this._resourceRequestId;
			}
			internal set
			{
				EntityId resourceRequestId = this._resourceRequestId;
				this._resourceRequestId = value;
				if ((resourceRequestId == null && this._resourceRequestId != null) || (resourceRequestId != null && !resourceRequestId.EqualsIgnoreVersion(this._resourceRequestId)))
				{
					this.FirePropertyChanged("ResourceRequestId");
				}
				this.FirePropertyChanged("Item[]");
			}
		}


		public ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel> ActivityResourceWorkingTimes { get; private set; }


		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return this._additionalValues;
			}
			private set
			{
				// Dictionaries are compared by reference here. A different instance notifies even
				// when its contents are identical, while edits made inside the current instance
				// raise nothing.
				if (this._additionalValues != value)
				{
					this._additionalValues = value;
					this.FirePropertyChanged("AdditionalValues");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public object this[string index]
		{
			get
			{

				//Checking for Additional Values

				bool flag = _additionalValues != null && _additionalValues.ContainsKey(index);
				// AdditionalValues takes precedence over the properties, so a key
				// "PlannedWorkingTime" in the dictionary hides the real PlannedWorkingTime. Longs
				// and dates come back boxed, and an unknown name such as "Foo" falls through to
				// null.
				if (flag)
				{
					return _additionalValues[index];
				}

				//Checking for Properties

				if (index == "PlannedWorkingTime")
				{
					return this.PlannedWorkingTime;
				}
				if (index == "TotalPlannedWorkingTime")
				{
					return this.TotalPlannedWorkingTime;
				}
				if (index == "PlannedWorkingTimeOnFirstDay")
				{
					return this.PlannedWorkingTimeOnFirstDay;
				}
				if (index == "PlannedWorkingTimeOnLastDay")
				{
					return this.PlannedWorkingTimeOnLastDay;
				}
				if (index == "ProjectGroupId")
				{
					return this.ProjectGroupId;
				}
				if (index == "ProjectUserId")
				{
					return this.ProjectUserId;
				}
				if (index == "ResourceRequestId")
				{
					return this.ResourceRequestId;
				}
				if (index == "TimeStamp")
				{
					return this.TimeStamp;
				}


				//No matching property

				return null;
			}
		}


		/// <summary>
		/// Each read builds a new read-only wrapper over the same backing list, so two reads return
		/// different objects that show the same items.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);


		/// <summary>
		/// Returns a fresh list holding only the additional child rows. The working-time records
		/// are left out, so a tree built from this method shows none of them under this entry.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			List<ViewModel> result = new List<ViewModel>();
			result.AddRange(this._additionalChildRows);
			return result;
		}


		/// <summary>
		/// Appends the working-time records and then the additional rows to the list the base class
		/// returns.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(this._activityResourceWorkingTimes.Cast<ViewModel>());
			result.AddRange(this._additionalChildRows);
			return result;
		}


		/// <summary>
		/// Places a child according to the property name it belongs to. A child filed under
		/// "ActivityResourceWorkingTimes" that is not an
		/// ActivityResourceWorkingTimeRecordingViewModel makes the cast throw InvalidCastException,
		/// and any other name is passed to the base class. On every path that returns normally, the
		/// child's parent is then set to this instance.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ActivityResourceWorkingTimes")
			{
				this._activityResourceWorkingTimes.Add((ActivityResourceWorkingTimeRecordingViewModel)childViewModel);
			}
			else if (propertyName == "AdditionalChildRows")
			{
				this._additionalChildRows.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}


		public DateTime TimeStamp
		{
			get
			{
				return this._timeStamp;
			}
			internal set
			{
				if (this._timeStamp != value)
				{
					this._timeStamp = value;
					this.FirePropertyChanged("TimeStamp");
					this.FirePropertyChanged("Item[]");
				}
			}
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for any other view-data type. Scalars go
			// through the setters, so notifications fire only for values that changed. The two
			// collections are synchronised next, and AdditionalValues is assigned last.
			ActivityResourceWorkloadCalculationViewData activityResourceWorkloadCalculationViewData = (ActivityResourceWorkloadCalculationViewData)viewData;
			this.PlannedWorkingTime = activityResourceWorkloadCalculationViewData.PlannedWorkingTime;
			this.TotalPlannedWorkingTime = activityResourceWorkloadCalculationViewData.TotalPlannedWorkingTime;
			this.PlannedWorkingTimeOnFirstDay = activityResourceWorkloadCalculationViewData.PlannedWorkingTimeOnFirstDay;
			this.PlannedWorkingTimeOnLastDay = activityResourceWorkloadCalculationViewData.PlannedWorkingTimeOnLastDay;
			this.ProjectGroupId = activityResourceWorkloadCalculationViewData.ProjectGroupId;
			this.ProjectUserId = activityResourceWorkloadCalculationViewData.ProjectUserId;
			this.ResourceRequestId = activityResourceWorkloadCalculationViewData.ResourceRequestId;
			this.TimeStamp = activityResourceWorkloadCalculationViewData.TimeStamp;
			this._activityResourceWorkingTimes.CopyFromViewDataCollection(this, activityResourceWorkloadCalculationViewData.ActivityResourceWorkingTimes);
			this._additionalChildRows.CopyFromViewDataCollection(this, activityResourceWorkloadCalculationViewData.AdditionalChildRows);
			this.AdditionalValues = activityResourceWorkloadCalculationViewData.AdditionalValues;
		}


		/// <summary>
		/// Yields each non-null id in a fixed order: own id, project group, project user, resource
		/// request. For example, with only EntityId and ProjectUserId set, the sequence holds
		/// exactly those two, in that order.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.ProjectGroupId != null)
			{
				yield return this.ProjectGroupId;
			}
			if (this.ProjectUserId != null)
			{
				yield return this.ProjectUserId;
			}
			if (this.ResourceRequestId != null)
			{
				yield return this.ResourceRequestId;
			}
			yield break;
		}
	}
}
