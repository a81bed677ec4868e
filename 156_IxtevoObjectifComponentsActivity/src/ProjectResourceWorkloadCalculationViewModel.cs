/*
 * Forms the top of the workload calculation tree for a project. It holds root activities, each of
 * which can nest further, along with resource requests, project groups, project users, free-form
 * additional rows and additional values. It has no scalar properties of its own, so
 * CopyFromViewData only synchronises the five collections and replaces AdditionalValues. AddChild
 * sorts incoming children by property name, and GetChildren and GetTreeGridChildRows list them in
 * one fixed order.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ProjectResourceWorkloadCalculationViewData))]
	public class ProjectResourceWorkloadCalculationViewModel : ViewModel
	{

		/// <summary>
		/// This is the only source for the indexer; while it is null, every lookup returns null.
		/// </summary>
		private Dictionary<string, object> _additionalValues;
		private readonly ViewModelCollection<ActivityWorkloadCalculationViewModel> _rootActivities =
			new ViewModelCollection<ActivityWorkloadCalculationViewModel>();
		private readonly ViewModelCollection<ViewModel> _additionalChildRows =
			new ViewModelCollection<ViewModel>();
		private readonly ViewModelCollection<ProjectGroupCalculationViewModel> _projectGroups =
			new ViewModelCollection<ProjectGroupCalculationViewModel>();
		private readonly ViewModelCollection<ResourceRequestCalculationViewModel> _resourceRequests =
			new ViewModelCollection<ResourceRequestCalculationViewModel>();
		private readonly ViewModelCollection<ProjectUserCalculationViewModel> _projectUsers =
			new ViewModelCollection<ProjectUserCalculationViewModel>();


		public ProjectResourceWorkloadCalculationViewModel()
		{
			// Each wrapper is created once over its private list. ProjectGroups and ProjectUsers,
			// which are declared at the end of the class, are also set here.
			this.RootActivities = new ReadOnlyObservableCollection<ActivityWorkloadCalculationViewModel>(this._rootActivities);
			this.ResourceRequests = new ReadOnlyObservableCollection<ResourceRequestCalculationViewModel>(this._resourceRequests);
			this.ProjectGroups = new ReadOnlyObservableCollection<ProjectGroupCalculationViewModel>(this._projectGroups);
			this.ProjectUsers = new ReadOnlyObservableCollection<ProjectUserCalculationViewModel>(this._projectUsers);
		}


		public ReadOnlyObservableCollection<ActivityWorkloadCalculationViewModel> RootActivities { get; private set; }


		public ReadOnlyObservableCollection<ResourceRequestCalculationViewModel> ResourceRequests { get; private set; }


		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return this._additionalValues;
			}
			private set
			{
				// Dictionaries are compared by reference, so edits made inside the current
				// dictionary raise no notification.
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
				// This class has no named properties, so the indexer answers only from
				// AdditionalValues. A missing key or a null dictionary returns null rather than
				// throwing.
				bool flag = _additionalValues != null && _additionalValues.ContainsKey(index);
				if (flag)
				{
					return _additionalValues[index];
				}

				return null;
			}
		}


		/// <summary>
		/// Each read returns a new wrapper over the same backing list.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);


		/// <summary>
		/// The order is root activities, resource requests, project groups, project users, then
		/// additional rows. For example, 1 root activity and 2 project users give three rows, with
		/// the activity first.
		/// </summary>
		public List<ViewModel> GetTreeGridChildRows()
		{
			List<ViewModel> result = new List<ViewModel>();
			result.AddRange(this._rootActivities.Cast<ViewModel>());
			result.AddRange(this._resourceRequests.Cast<ViewModel>());
			result.AddRange(this._projectGroups.Cast<ViewModel>());
			result.AddRange(this._projectUsers.Cast<ViewModel>());
			result.AddRange(this._additionalChildRows);
			return result;
		}


		/// <summary>
		/// Uses the same five collections in the same order, appended after the base class's
		/// children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(this._rootActivities.Cast<ViewModel>());
			result.AddRange(this._resourceRequests.Cast<ViewModel>());
			result.AddRange(this._projectGroups.Cast<ViewModel>());
			result.AddRange(this._projectUsers.Cast<ViewModel>());
			result.AddRange(this._additionalChildRows);
			return result;
		}


		/// <summary>
		/// A child is filed by property name, and a type that does not match the named collection
		/// makes the cast throw InvalidCastException. Names not handled here go to the base class.
		/// On every normal path, the child's parent is then set to this instance.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "RootActivities")
			{
				this._rootActivities.Add((ActivityWorkloadCalculationViewModel)childViewModel);
			}
			else if (propertyName == "ResourceRequests")
			{
				this._resourceRequests.Add((ResourceRequestCalculationViewModel)childViewModel);
			}
			else if (propertyName == "ProjectGroups")
			{
				this._projectGroups.Add((ProjectGroupCalculationViewModel)childViewModel);
			}
			else if (propertyName == "ProjectUsers")
			{
				this._projectUsers.Add((ProjectUserCalculationViewModel)childViewModel);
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
			// The cast throws for any other view-data type. The five collections are synchronised
			// in order, and AdditionalValues is replaced last.
			ProjectResourceWorkloadCalculationViewData projectResourceWorkloadCalculationViewData = (ProjectResourceWorkloadCalculationViewData)viewData;
			this._rootActivities.CopyFromViewDataCollection(this, projectResourceWorkloadCalculationViewData.RootActivities);
			this._resourceRequests.CopyFromViewDataCollection(this, projectResourceWorkloadCalculationViewData.ResourceRequests);
			this._projectGroups.CopyFromViewDataCollection(this, projectResourceWorkloadCalculationViewData.ProjectGroups);
			this._projectUsers.CopyFromViewDataCollection(this, projectResourceWorkloadCalculationViewData.ProjectUsers);
			this._additionalChildRows.CopyFromViewDataCollection(this, projectResourceWorkloadCalculationViewData.AdditionalChildRows);
			this.AdditionalValues = projectResourceWorkloadCalculationViewData.AdditionalValues;
		}


		/// <summary>
		/// Yields only this object's own id, and only when it is set; the ids of the child rows are
		/// not included.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			yield break;
		}


		public ReadOnlyObservableCollection<ProjectGroupCalculationViewModel> ProjectGroups { get; private set; }


		public ReadOnlyObservableCollection<ProjectUserCalculationViewModel> ProjectUsers { get; private set; }
	}
}
