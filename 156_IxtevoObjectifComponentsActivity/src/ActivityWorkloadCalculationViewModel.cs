/*
 * Represents one activity in a workload calculation tree. It holds started, finished and
 * ignore-children flags, start and end dates, its resource rows
 * (ActivityResourceWorkloadCalculationViewModel) and nested activities of this same type, so
 * activities can nest to any depth. CopyFromViewData fills the scalars through change-notifying
 * setters and then synchronises the three child collections. AddChild sorts incoming children by
 * property name, and the string indexer together with the "Item[]" notifications exposes the same
 * values by name.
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
	[ViewModel(typeof(ActivityWorkloadCalculationViewData))]
	public class ActivityWorkloadCalculationViewModel : ViewModel
	{

		private bool _isStarted;
		private bool _isFinished;
		private bool _ignoreChildren;
		private DateTime _startDate;
		private DateTime _endDate;
		private Dictionary<string, object> _additionalValues;
		private readonly ViewModelCollection<ActivityResourceWorkloadCalculationViewModel> _activityResources =
			new ViewModelCollection<ActivityResourceWorkloadCalculationViewModel>();
		private readonly ViewModelCollection<ActivityWorkloadCalculationViewModel> _childActivities =
			new ViewModelCollection<ActivityWorkloadCalculationViewModel>();
		private readonly ViewModelCollection<ViewModel> _additionalChildRows =
			new ViewModelCollection<ViewModel>();


		public ActivityWorkloadCalculationViewModel()
		{
			// Both wrappers are created once over the private lists, so bound views keep a stable
			// instance and see later adds.
			this.ActivityResources = new ReadOnlyObservableCollection<ActivityResourceWorkloadCalculationViewModel>(this._activityResources);
			this.ChildActivities = new ReadOnlyObservableCollection<ActivityWorkloadCalculationViewModel>(this._childActivities);
		}


		public bool IsStarted
		{
			get
			{
				return this._isStarted;
			}
			internal set
			{
				// Raises the property change and "Item[]" only when the value differs, so bindings
				// on the indexer refresh too. The other scalar setters follow the same pattern.
				if (this._isStarted != value)
				{
					this._isStarted = value;
					this.FirePropertyChanged("IsStarted");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public bool IsFinished
		{
			get
			{
				return this._isFinished;
			}
			internal set
			{
				if (this._isFinished != value)
				{
					this._isFinished = value;
					this.FirePropertyChanged("IsFinished");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public bool IgnoreChildren
		{
			get
			{
				return this._ignoreChildren;
			}
			internal set
			{
				if (this._ignoreChildren != value)
				{
					this._ignoreChildren = value;
					this.FirePropertyChanged("IgnoreChildren");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public DateTime StartDate
		{
			get
			{
				return this._startDate;
			}
			internal set
			{
				if (this._startDate != value)
				{
					this._startDate = value;
					this.FirePropertyChanged("StartDate");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		public DateTime EndDate
		{
			get
			{
				return this._endDate;
			}
			internal set
			{
				if (this._endDate != value)
				{
					this._endDate = value;
					this.FirePropertyChanged("EndDate");
					this.FirePropertyChanged("Item[]");
				}
			}
		}


		public ReadOnlyObservableCollection<ActivityResourceWorkloadCalculationViewModel> ActivityResources { get; private set; }


		public ReadOnlyObservableCollection<ActivityWorkloadCalculationViewModel> ChildActivities { get; private set; }


		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return this._additionalValues;
			}
			private set
			{
				// This is a reference comparison: a new dictionary notifies, but edits made inside
				// the current one do not.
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
				// The dictionary is checked first, so a key "IsStarted" in AdditionalValues hides
				// the flag. Bools and dates are returned boxed. Collection names such as
				// "ActivityResources" or "ChildActivities" are not handled and return null.
				if (flag)
				{
					return _additionalValues[index];
				}

				//Checking for Properties

				if (index == "IsStarted")
				{
					return this.IsStarted;
				}
				if (index == "IsFinished")
				{
					return this.IsFinished;
				}
				if (index == "IgnoreChildren")
				{
					return this.IgnoreChildren;
				}
				if (index == "StartDate")
				{
					return this.StartDate;
				}
				if (index == "EndDate")
				{
					return this.EndDate;
				}


				//No matching property

				return null;
			}
		}


		/// <summary>
		/// Builds a new wrapper on every read, always over the same backing list.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);


		/// <summary>
		/// Builds a fresh list in a fixed order: resources, then child activities, then additional
		/// rows. For example, 2 resources, 1 child activity and no extra rows give three entries,
		/// with the resources first.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			List<ViewModel> result = new List<ViewModel>();
			result.AddRange(this._activityResources.Cast<ViewModel>());
			result.AddRange(this._childActivities.Cast<ViewModel>());
			result.AddRange(this._additionalChildRows);
			return result;
		}


		/// <summary>
		/// Uses the same order as GetTreeGridChildRows, but appends the entries after whatever the
		/// base class already returns.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(this._activityResources.Cast<ViewModel>());
			result.AddRange(this._childActivities.Cast<ViewModel>());
			result.AddRange(this._additionalChildRows);
			return result;
		}


		/// <summary>
		/// Children are placed by property name. A wrong type under "ActivityResources" or
		/// "ChildActivities" makes the cast throw, and unknown names go to the base class. On every
		/// normal path, the child's parent is then set to this instance.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ActivityResources")
			{
				this._activityResources.Add((ActivityResourceWorkloadCalculationViewModel)childViewModel);
			}
			else if (propertyName == "ChildActivities")
			{
				this._childActivities.Add((ActivityWorkloadCalculationViewModel)childViewModel);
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


		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws for any view-data type other than
			// ActivityWorkloadCalculationViewData. Flags and dates are copied first, then
			// resources, child activities and extra rows, with AdditionalValues last.
			ActivityWorkloadCalculationViewData activityWorkloadCalculationViewData = (ActivityWorkloadCalculationViewData)viewData;
			this.IsStarted = activityWorkloadCalculationViewData.IsStarted;
			this.IsFinished = activityWorkloadCalculationViewData.IsFinished;
			this.IgnoreChildren = activityWorkloadCalculationViewData.IgnoreChildren;
			this.StartDate = activityWorkloadCalculationViewData.StartDate;
			this.EndDate = activityWorkloadCalculationViewData.EndDate;
			this._activityResources.CopyFromViewDataCollection(this, activityWorkloadCalculationViewData.ActivityResources);
			this._childActivities.CopyFromViewDataCollection(this, activityWorkloadCalculationViewData.ChildActivities);
			this._additionalChildRows.CopyFromViewDataCollection(this, activityWorkloadCalculationViewData.AdditionalChildRows);
			this.AdditionalValues = activityWorkloadCalculationViewData.AdditionalValues;
		}


		/// <summary>
		/// Yields only this activity's own id, and only when it is set; the ids of the resource
		/// rows and child activities are not included here.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			yield break;
		}
	}
}
