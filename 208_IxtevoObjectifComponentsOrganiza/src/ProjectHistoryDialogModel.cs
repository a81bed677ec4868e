/*
 * Holds the state of a project's history dialog: its name, its stereotype, a list of history entry
 * models and status flags for a running operation. The entry list is private and exposed through a
 * read-only wrapper built in the constructor, so entries change only through
 * CreateItemInHistoryEntries, RemoveItemFromHistoryEntries, AddChild or CopyFromViewData.
 * GetChildren and AddChild let the framework walk and rebuild the entries as children. The model
 * observes only its own entity ID.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
	[ViewModel(typeof(ProjectHistoryDialogData))]
	public class ProjectHistoryDialogModel : ViewModel
	{
		#region private backing fields

		private readonly ViewModelCollection<ProjectHistoryEntryViewModel> _historyEntries = new ViewModelCollection<ProjectHistoryEntryViewModel>();

		/// <summary>
		/// Nothing in this class sets these three fields. Their setters raise a notification on
		/// every assignment, even when the value is unchanged.
		/// </summary>
		private bool _operationSucceeded;
		private bool _operationFailed;
		private string _operationStatus;

		private string _name;
		private bool _isRevisionCommandWorking;
		private ProjectStereoType _projectStereoType;
		
		#endregion

		#region public properties
		
		public bool OperationSucceeded
		{
			get { return _operationSucceeded; }
			set
			{
				_operationSucceeded = value;
				FirePropertyChanged(nameof(OperationSucceeded));
			}
		}

		public bool OperationFailed
		{
			get { return _operationFailed; }
			set
			{
				_operationFailed = value;
				FirePropertyChanged(nameof(OperationFailed));
			}
		}

        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
            }
        }

		/// <summary>
		/// Model property Name
		/// </summary>
		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		
		/// <summary>
		/// The private setter is assigned once, in the constructor. The wrapper reads the live
		/// _historyEntries, so additions and removals there show through to bindings.
		/// </summary>
		public ReadOnlyObservableCollection<ProjectHistoryEntryViewModel> HistoryEntries { get; private set; }

        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }
            set
            {
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;

                    FirePropertyChanged(nameof(IsRevisionCommandWorking));
                }
            }
        }

        /// <summary>
        /// Indicates if the stereotype is actually a project or a project draft.
        /// </summary>
        public ProjectStereoType ProjectStereoType
        {
            get { return _projectStereoType; }
            internal set
            {
                if (_projectStereoType != value)
                {
                    _projectStereoType = value;
                    FirePropertyChanged(nameof(ProjectStereoType));
                }
            }
        }

        #endregion

        #region constructor and destructor

        public ProjectHistoryDialogModel()
		{
			HistoryEntries = new ReadOnlyObservableCollection<ProjectHistoryEntryViewModel>(_historyEntries);
        }

		#endregion

		#region methods

		/// <summary>
		/// Adds a new ProjectHistoryEntryViewModel to the HistoryEntries collection
		/// </summary>
		public ProjectHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
		{
			ProjectHistoryEntryViewModel viewModel;

			// Local initialization builds the entry directly, with this dialog's EntityId and this
			// dialog as parent. Otherwise ViewModelService builds it with this dialog as parent
			// and 0 as its second argument.
			if (localInitialization)
			{
				viewModel = new ProjectHistoryEntryViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<ProjectHistoryEntryViewModel>(this, 0);
			}

			// Both paths end here, so the returned entry is already in HistoryEntries.
			_historyEntries.Add(this, viewModel);

			return viewModel;
		}

		/// <summary>
		/// Removes a ProjectHistoryEntryViewModel from the HistoryEntries collection
		/// </summary>
		public void RemoveItemFromHistoryEntries(ProjectHistoryEntryViewModel item)
		{
			_historyEntries.Remove(item);
		}



		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();

			// Entries follow the base children, so the framework's traversal reaches every history
			// entry.
			children.AddRange(_historyEntries.Cast<ViewModel>());
			
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Children tagged with the HistoryEntries property name go into the entry list, and
			// any other name falls through to the base class. The parent is set afterwards in both
			// cases.
			if (propertyName == nameof(HistoryEntries))
			{
				_historyEntries.Add((ProjectHistoryEntryViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copying ViewData values to the ViewModel
		/// </summary>
		/// <param name="viewData">ViewData supplying the values to copy</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectHistoryDialogData typedViewData = (ProjectHistoryDialogData)viewData;

			Name = typedViewData.Name;
			ProjectStereoType = typedViewData.ProjectStereoType;
			
			// Name and stereotype are set first. The entry list is then synchronized with the view
			// data's entries through the collection helper, with this dialog as owner.
			_historyEntries.CopyFromViewDataCollection(this, typedViewData.HistoryEntries);
		}

		/// <summary>
		/// List of entity IDs observed by the ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			{
				// Yields nothing when EntityId is null, otherwise exactly the dialog's own ID.
				// History entries add nothing to this list.
				if (EntityId != null)
				{
					yield return EntityId;
				}
			}
		}

		#endregion

    }
}
