/*
 * Backs a dialog that edits a view group: its name, whether it is private, and which project
 * groups it applies to. CopyFromViewData loads a ViewGroupDialogData into the properties and into
 * the child ViewGroupProjectGroupViewModel items, and CopyToViewData writes the name, privacy flag
 * and children back. The dialog listens to each child's IsChecked changes to keep
 * ShowForAllProjectGroups in step with the children and to recompute IsProjectGroupSelectionValid.
 * In the other direction, setting ShowForAllProjectGroups pushes its value into every child. The
 * _isUpdatingProjectGroups flag stops those pushed changes from being read back as manual edits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel( typeof( ViewGroupDialogData ) )]
    public class ViewGroupDialogModel : ValidatingViewModel
	{
	    private string _name;
	    private bool _isAdmin;
	    private bool _canEditGroupKind;
	    private bool _isProjectGroupAssignmentEnabled;
	    /// <summary>
	    /// Raw result of the last selection check; the IsProjectGroupSelectionValid getter can
	    /// report true even when this is false.
	    /// </summary>
	    private bool _isProjectGroupSelectionValid;
	    private bool _showForAllProjectGroups;
        private bool _isPrivate;
        /// <summary>
        /// True only while UpdateProjectGroupStates is writing IsChecked on the children, so
        /// ProjectGroup_PropertyChanged can tell pushed changes from user clicks.
        /// </summary>
        private bool _isUpdatingProjectGroups;
        private bool _canCreatePrivateViewGroup;
        private bool _isReadOnly;
        private bool _parentViewGroupIsPrivate;


        public bool CanEditGroupKind
	    {
	        get
	        {
	            return _canEditGroupKind;
	        }
	        set
	        {
	            if (_canEditGroupKind != value)

	            {
	                _canEditGroupKind = value;
	                FirePropertyChanged(nameof(CanEditGroupKind));
	            }
	        }
	    }

	    public bool IsProjectGroupAssignmentEnabled
        {
	        get
	        {
	            return _isProjectGroupAssignmentEnabled;
	        }
	        set
	        {
	            if (_isProjectGroupAssignmentEnabled != value)
	            {
	                _isProjectGroupAssignmentEnabled = value;
	                FirePropertyChanged(nameof(IsProjectGroupAssignmentEnabled));
	            }
	        }
	    }

	    /// <summary>
	    /// Backing list for ProjectGroups; items arrive through CopyFromViewDataCollection,
	    /// CreateItemInProjectGroups or AddChild, and leave through RemoveItemFromProjectGroups.
	    /// </summary>
	    private readonly ViewModelCollection<ViewGroupProjectGroupViewModel> _projectGroups = new ViewModelCollection<ViewGroupProjectGroupViewModel>();

		public ViewGroupDialogModel()
		{
			// The read-only wrapper is a live view over _projectGroups, so later adds and removes
			// show through it without reassigning ProjectGroups.
			ProjectGroups = new ReadOnlyObservableCollection<ViewGroupProjectGroupViewModel>(_projectGroups);
		}

		public bool IsAdmin
		{
			get
			{
				return _isAdmin;
			}
			set
			{
				if ( _isAdmin != value )
				{
				    var _ = _isAdmin;
				    _isAdmin = value;				    
				    Validate (  );
				    FirePropertyChanged ( "IsAdmin" );
				}
			}
		}

		public bool IsProjectGroupSelectionValid
		{
			get
			{
			    // With assignment disabled the selection counts as valid whatever was stored; for
			    // example, a stored false with IsProjectGroupAssignmentEnabled false reads as
			    // true. The setter compares the raw field, so notifications follow the stored
			    // value, not this result.
			    return !IsProjectGroupAssignmentEnabled || _isProjectGroupSelectionValid;
			}
			set
			{
			    
				if ( _isProjectGroupSelectionValid != value )
				{
				    var _ = _isProjectGroupSelectionValid;
				    _isProjectGroupSelectionValid = value;				    
				    FirePropertyChanged ( nameof(IsProjectGroupSelectionValid ));
				}
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if ( _name != value )
				{
				    var _ = _name;
				    _name = value;				    
				    Validate (  );
				    FirePropertyChanged ( "Name" );
				}
			}
		}

		/// <summary>
		/// Runs every per-property check; in this class only ValidateName can produce an error, and
		/// the other checks clear their entries with null.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
		    ValidateIsPrivate();
			ValidateProjectGroups();
		    ValidateCanEditGroupKind();
		    ValidateIsProjectGroupAssignmentEnabled();
		    ValidateIsAdmin();
            ValidateIsProjectGroupSelectionValid();
		    ValidateShowForAllProjectGroups();
            ValidateCanCreatePrivateViewGroup();
            ValidateIsReadOnly();
            ValidateParentViewGroupIsPrivate();
        }

		private void ValidateName()
		{
            string errorMessage = null;
            // Both null and the empty string fail; a name made only of spaces passes.
            if (string.IsNullOrEmpty(Name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
		    SetValidationError("Name", errorMessage);
		}

        /// <summary>
        /// Name and IsPrivate go through their setters and so run validation before the children
        /// are loaded; the ValidateProjectGroupSelection call at the end recomputes the selection
        /// once the groups are in place.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataCast = (ViewGroupDialogData) viewData;
			Name = viewDataCast.Name;
			IsPrivate = viewDataCast.IsPrivate;

			CanCreatePrivateViewGroup = viewDataCast.CanCreatePrivateViewGroup;

			_projectGroups.CopyFromViewDataCollection(this, viewDataCast.ProjectGroups);
			

		    // Subscribes to every loaded child so later IsChecked changes update
		    // ShowForAllProjectGroups and the selection check.
		    foreach (var projectGroup in ProjectGroups)
		    {
		        projectGroup.PropertyChanged += ProjectGroup_PropertyChanged;
		    }

		    // On an empty list All returns true, so an empty list counts as none selected and also
		    // switches on the show-for-all mode.
		    bool noProjectGroupIsSelected = ProjectGroups.All(cur => !cur.IsChecked);
		    // Both extremes count as "all project groups": with 0 of 3 groups checked, or with 3
		    // of 3 checked, the flag becomes true; with 2 of 3 checked, the flag keeps its
		    // previous value.
		    if (noProjectGroupIsSelected || ProjectGroups.All(cur => cur.IsChecked)) //this will force special mode with all project groups or automatic administration groups
		    {
                // Written to the field rather than through the setter, so the setter's Validate
                // call and its unconditional push to the children are skipped; the children are
                // pushed below only when that is needed.
                _showForAllProjectGroups = true;
		        FirePropertyChanged(nameof(ShowForAllProjectGroups));
                if (noProjectGroupIsSelected)
		        {
		            // The field is true at this point, so this checks every child. The handler
		            // sees _isUpdatingProjectGroups and does not recompute the flag, but it still
		            // revalidates the selection.
		            UpdateProjectGroupStates();
		        }
		    }
		    ValidateProjectGroupSelection();
		}

	    private void ProjectGroup_PropertyChanged( object sender, PropertyChangedEventArgs e )
	    {
	        // Only IsChecked affects the dialog; other child property changes are ignored.
	        if (e.PropertyName == nameof(ViewGroupProjectGroupViewModel.IsChecked))
	        {
	            // Without this guard a bulk update would overwrite the flag with intermediate
	            // results, for example false after the first of three children is checked, and
	            // would raise a notification for each child.
	            if (!_isUpdatingProjectGroups)
	            {
	                // A manual click re-derives the flag: unchecking any child clears it, and
	                // checking the last unchecked child sets it.
	                _showForAllProjectGroups = ProjectGroups.All(cur => cur.IsChecked);
	                FirePropertyChanged(nameof(ShowForAllProjectGroups));
	            }
	            ValidateProjectGroupSelection();
	        }
	    }

	    private void ValidateProjectGroupSelection()
        {
            // A private group needs no project group; otherwise at least one child must be
            // checked. Going through the setter means a notification is raised only when the
            // result changes.
            IsProjectGroupSelectionValid = IsPrivate || ProjectGroups.Any(cur => cur.IsChecked);
	    }

        /// <summary>
        /// Only Name, ProjectGroups and IsPrivate are written back; the other flags are not copied
        /// to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataCast = (ViewGroupDialogData) viewData;
			viewDataCast.Name = Name;
			viewDataCast.ProjectGroups = _projectGroups.GetViewDataCollection<ViewGroupProjectGroupViewData>();
			viewDataCast.IsPrivate = IsPrivate;

		}

        /// <summary>
        /// Observes only the group's own entity; when EntityId is null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
		}

	    public bool ShowForAllProjectGroups
	    {
	        get
	        {
	            return _showForAllProjectGroups;
	        }
	        set
	        {
	            // The order matters: the children are updated first, so Validate and the listeners
	            // of the notification see the new IsChecked values.
	            if (_showForAllProjectGroups != value)
	            {
	                _showForAllProjectGroups = value;
	                UpdateProjectGroupStates();
	                Validate();
	                FirePropertyChanged(nameof(ShowForAllProjectGroups));
	            }
	        }
	    }

	    private void UpdateProjectGroupStates()
	    {
	        _isUpdatingProjectGroups = true;
	        foreach (var viewGroupProjectGroupViewModel in ProjectGroups)
	        {
	            // Each child's IsChecked setter raises PropertyChanged, which reaches
	            // ProjectGroup_PropertyChanged while the guard flag is set.
	            viewGroupProjectGroupViewModel.IsChecked = _showForAllProjectGroups;
	        }
	        _isUpdatingProjectGroups = false;
	    }

	    public bool IsPrivate
	    {
	        get
	        {
	            return _isPrivate;
	        }
	        set
	        {
	            if (_isPrivate != value)
	            {
	                var _ = _isPrivate;
	                _isPrivate = value;
	                // Runs before the general Validate call; for example, making a group private
	                // with no child checked turns the selection valid.
	                ValidateProjectGroupSelection();
	                Validate();
	                FirePropertyChanged(nameof(IsPrivate));
	            }
	        }
	    }

	    public ReadOnlyObservableCollection<ViewGroupProjectGroupViewModel> ProjectGroups { get; private set; }

		/// <summary>
		/// With localInitialization true, the item is created here and initialised with this
		/// dialog's EntityId; otherwise ViewModelService builds it. In both cases it is added with
		/// this dialog as its owner and then returned.
		/// </summary>
		public ViewGroupProjectGroupViewModel CreateItemInProjectGroups(bool localInitialization)
		{
			ViewGroupProjectGroupViewModel viewModel;
			if (localInitialization)
			{
				viewModel = new ViewGroupProjectGroupViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<ViewGroupProjectGroupViewModel>(this);
			}
			_projectGroups.Add(this, viewModel);
			return viewModel;
		}

		private void ValidateCreateForNewProjectUsers()
		{
			string errorMessage = null;
			SetValidationError("CreateForNewProjectUsers", errorMessage);
		}

		private void ValidateIsPrivate()
		{
			string errorMessage = null;
			SetValidationError("IsPrivate", errorMessage);
		}

		/// <summary>
		/// Reports the project group items as children on top of whatever the base class returns.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_projectGroups.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Children named "ProjectGroups" go into the local list and others go to the base class;
		/// in both cases the parent is set to this dialog.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ProjectGroups")
			{
				_projectGroups.Add((ViewGroupProjectGroupViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		private void ValidateCanEditGroupKind()
		{
			string errorMessage = null;
			SetValidationError("CanEditGroupKind", errorMessage);
		}

		private void ValidateIsProjectGroupAssignmentEnabled()
		{
			string errorMessage = null;
			SetValidationError("IsProjectGroupAssignmentEnabled", errorMessage);
		}

		private void ValidateIsAdmin()
		{
			string errorMessage = null;
			SetValidationError("IsAdmin", errorMessage);
		}

	    public void RemoveItemFromProjectGroups( ViewGroupProjectGroupViewModel item )
	    {
            _projectGroups.Remove(item);
	    }

		private void ValidateIsProjectGroupSelectionValid()
		{
			string errorMessage = null;
			SetValidationError("IsProjectGroupSelectionValid", errorMessage);
		}

	    private void ValidateShowForAllProjectGroups()
	    {
            string errorMessage = null;
	        SetValidationError("ShowForAllProjectGroups", errorMessage);
		}

	    /// <summary>
	    /// Loaded by CopyFromViewData, but CopyToViewData does not write it back.
	    /// </summary>
	    public bool CanCreatePrivateViewGroup
	    {
	        get { return _canCreatePrivateViewGroup; }
	        set
	        {
	            if (_canCreatePrivateViewGroup != value)
	            {
	                var _ = _canCreatePrivateViewGroup;
	                _canCreatePrivateViewGroup = value;
	                Validate();
	                FirePropertyChanged(nameof(CanCreatePrivateViewGroup));
	            }
	        }
	    }

		private void ValidateCanCreatePrivateViewGroup()
		{
			string errorMessage = null;
			SetValidationError("CanCreatePrivateViewGroup", errorMessage);
		}

		private void ValidateProjectGroups()
		{
			string errorMessage = null;
			SetValidationError("ProjectGroups", errorMessage);
		}

        /// <summary>
        /// Neither this nor ParentViewGroupIsPrivate is set in CopyFromViewData or written in
        /// CopyToViewData; their setters only raise notifications.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError("IsReadOnly", errorMessage);
        }
        public bool ParentViewGroupIsPrivate
        {
            get { return _parentViewGroupIsPrivate; }
            set
            {
                if(_parentViewGroupIsPrivate != value) {

                    _parentViewGroupIsPrivate = value;
                    FirePropertyChanged("ParentViewGroupIsPrivate");
                }
            }
        }

		private void ValidateParentViewGroupIsPrivate()
		{
			string errorMessage = null;
			SetValidationError("ParentViewGroupIsPrivate", errorMessage);
		}
	}
}
