/*
 * Represents one project group by its name and by the availability entries of its members, held as
 * child view models. Members are added through CreateItemInProjectGroupMembers, AddChild or
 * CopyFromViewData, and removed with RemoveItemFromProjectGroupMembers. Readers see them through
 * the read-only ProjectGroupMembers wrapper. The constructor passes the wrapper's backing list to
 * ObserveChildren. Name can be set only from within the assembly and is not revalidated when it
 * changes.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ProjectGroupContextViewData))]
	public class ProjectGroupContextViewModel : ValidatingViewModel
	{
		#region Properties

		private string _name;

		public string Name
		{
			get { return _name; }
			// This setter is internal; it notifies only when the value changes and does not call
			// Validate.
			internal set
			{
				if (_name != value)
				{
					// Set new view model value
					_name = value;
					// Fire change listeners
					FirePropertyChanged("Name");
				}
			}
		}
		#region CollectionX

		private readonly ViewModelCollection<ProjectGroupMemberAvailabilityViewModel> _projectGroupMembers =
			new ViewModelCollection<ProjectGroupMemberAvailabilityViewModel>();

		public ReadOnlyObservableCollection<ProjectGroupMemberAvailabilityViewModel> ProjectGroupMembers
		{
			get;
			private set;
		}

		/// <summary>
		/// With localInitialization true, the member is built here and initialised with this
		/// group's EntityId and this group as parent. With false, ViewModelService.InitViewModel
		/// creates it from this group and 0. The member is then appended with this group as owner
		/// and returned.
		/// </summary>
		public ProjectGroupMemberAvailabilityViewModel CreateItemInProjectGroupMembers(bool localInitialization)
		{
			ProjectGroupMemberAvailabilityViewModel relativeAvailabilityCreated;
			if (localInitialization)
			{
				relativeAvailabilityCreated = new ProjectGroupMemberAvailabilityViewModel();
				relativeAvailabilityCreated.InitNew(this.EntityId, this);
			}
			else
			{
				relativeAvailabilityCreated = ViewModelService.InitViewModel<ProjectGroupMemberAvailabilityViewModel>(this, 0);
			}

			_projectGroupMembers.Add(this, relativeAvailabilityCreated);

			return relativeAvailabilityCreated;
		}

		public void RemoveItemFromProjectGroupMembers(ProjectGroupMemberAvailabilityViewModel item)
		{
			_projectGroupMembers.Remove(item);
		}

		#endregion CollectionX

		#endregion Properties

		#region Additional Functionality

		/// <summary>
		/// The wrapper and ObserveChildren both receive the same backing list instance, which lasts
		/// for the lifetime of the group.
		/// </summary>
		public ProjectGroupContextViewModel()
		{
			ProjectGroupMembers = new ReadOnlyObservableCollection<ProjectGroupMemberAvailabilityViewModel>(_projectGroupMembers);
			ObserveChildren(_projectGroupMembers);
		}

		#endregion Additional Functionality

		#region Validations

		protected override void Validate()
		{
			ValidateName();
			ValidateProjectGroupMembers();
		}

		private void ValidateName()
		{
			string validationError = null;

			SetValidationError("Name", validationError);
		}
		private void ValidateProjectGroupMembers()
		{
			string validationError = null;

			SetValidationError("ProjectGroupMembers", validationError);
		}
		#endregion Validations

		#region Child ViewModel handling

		/// <summary>
		/// Returns the base children followed by every member entry, in list order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_projectGroupMembers.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// The name ProjectGroupMembers routes the child into the member list; any other name goes
		/// to the base. In both cases the parent is then set to this group.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ProjectGroupMembers")
			{
				_projectGroupMembers.Add((ProjectGroupMemberAvailabilityViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		#endregion Child ViewModel handling

		#region Redo/Undo Infrastructure
		/// <summary>
		/// Name is assigned before the member list is rebuilt from the view data with this group as
		/// owner.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectGroupContextViewData projectGroupContextViewData = (ProjectGroupContextViewData)viewData;
			Name = projectGroupContextViewData.Name;
			this._projectGroupMembers.CopyFromViewDataCollection(this, projectGroupContextViewData.ProjectGroupMembers);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ProjectGroupContextViewData projectGroupContextViewData = (ProjectGroupContextViewData)viewData;
			projectGroupContextViewData.ProjectGroupMembers = this._projectGroupMembers.GetViewDataCollection<ProjectGroupMemberAvailabilityViewData>();
		}

		#endregion Redo/Undo Infrastructure

		#region Observer Infrastructure
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion Observer Infrastructure
	}
}
