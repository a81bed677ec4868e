/*
 * Holds the state of a dialog that sets up a video conference: a name plus the database users and
 * project groups being invited. Each participant list lives in a private ViewModelCollection
 * behind a read-only wrapper, and both are joined into SubElements. Items come in through the
 * CreateItemIn and AddItemTo methods, AddChild or CopyFromViewData. Of this class's checks, only
 * the name can fail, and the constructor gives it a timestamped default so that check passes from
 * the start. Whether anyone is invited is reported through HasConferenceParticipants, not through
 * a validation error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.AspNet.SignalR.Client;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;



namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
	[ViewModel(typeof(ConferenceDialogData))]
	public class ConferenceDialogModel : ValidatingViewModel
	{

		private string _name;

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
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

        private readonly ViewModelCollection<SelectDatabaseUserViewModel> _databaseUsers = new ViewModelCollection<SelectDatabaseUserViewModel>();

        public ReadOnlyObservableCollection<SelectDatabaseUserViewModel> DatabaseUsers { get; private set; }

        /// <summary>
        /// True builds the item here and initializes it as new under this dialog's EntityId; false
        /// lets ViewModelService create it. The caller must pass the flag, since it has no default.
        /// </summary>
        public SelectDatabaseUserViewModel CreateItemInDatabaseUsers(bool localInitialization)
        {
            SelectDatabaseUserViewModel item;

            if (localInitialization)
            {
                item = new SelectDatabaseUserViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<SelectDatabaseUserViewModel>(this); 
            }
            _databaseUsers.Add(this, item); 

            return item;
        }

        public void RemoveItemFromDatabaseUsers(SelectDatabaseUserViewModel item)
        {
            // Removing raises HasConferenceParticipants through the collection handler.
            _databaseUsers.Remove(item);
        }

        private readonly ViewModelCollection<SelectProjectGroupViewModel> _projectGroups = new ViewModelCollection<SelectProjectGroupViewModel>();

        public ReadOnlyObservableCollection<SelectProjectGroupViewModel> ProjectGroups { get; private set; }

        public SelectProjectGroupViewModel CreateItemInProjectGroups(bool localInitialization)
        {
            SelectProjectGroupViewModel item;

            if (localInitialization)
            {
                item = new SelectProjectGroupViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<SelectProjectGroupViewModel>(this); 
            }
            _projectGroups.Add(this, item); 

            return item;
        }

        public void RemoveItemFromProjectGroups(SelectProjectGroupViewModel item)
        {
            _projectGroups.Remove(item);
        }

        public ConferenceDialogModel()
        {
            DatabaseUsers = new ReadOnlyObservableCollection<SelectDatabaseUserViewModel>(_databaseUsers);
            ProjectGroups = new ReadOnlyObservableCollection<SelectProjectGroupViewModel>(_projectGroups);
            InitSubElements();
            // Runs before the handlers are attached and before Name is set, so the empty-name
            // error it records is replaced when Name is assigned below.
            Validate();

            _projectGroups.CollectionChanged += UpdateHasConferenceParticipants;
            _databaseUsers.CollectionChanged += UpdateHasConferenceParticipants;

            // The default is the localized label, a hyphen and the current local time in the
            // current culture's format; the hyphen alone keeps it non-empty, so the setter's
            // Validate clears the name error.
            Name = LocalizationService.Localize("VideoConference") + "-" + DateTime.Now.ToString();
        }

		/// <summary>
		/// Only ValidateName can set an error; the other three checks always clear their keys.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
            ValidateDatabaseUsers();
            ValidateProjectGroups();
			ValidateSelectedSubElement();

		}

		private void ValidateName()
		{
			string errorMessage = null;
			if (string.IsNullOrEmpty(_name))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", errorMessage);
		}

		private void ValidateDatabaseUsers()
        {
			string errorMessage = null;
            SetValidationError("DatabaseUsers", errorMessage);
        }

        private void ValidateProjectGroups()
        {
			string errorMessage = null;
            SetValidationError("ProjectGroups", errorMessage);
        }
        /// <summary>
        /// Adds an item the caller already built, with no InitNew or ViewModelService step.
        /// </summary>
        public void AddItemToDatabaseUser(SelectDatabaseUserViewModel databaseUser)
        {
            _databaseUsers.Add(this, databaseUser);
        }
        public void AddItemToProjectGroups(SelectProjectGroupViewModel projectGroup)
        {
            _projectGroups.Add(this, projectGroup);
        }
        private void UpdateHasConferenceParticipants(object sender, NotifyCollectionChangedEventArgs e)
        {
            FirePropertyChanged("HasConferenceParticipants");
        }

        public bool HasConferenceParticipants
        {
            // Computed on each read from both lists and not checked by Validate, so empty lists
            // produce no validation error.
            get { return _projectGroups.Any() || _databaseUsers.Any(); }
        }

		private ObservableCompositeList _subElements;

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
            // Project groups are registered before database users.
            _subElements.AddList(_projectGroups);
            _subElements.AddList(_databaseUsers);
        }

		private ViewModel _selectedSubElement;

		public ViewModel SelectedSubElement
		{
			get
			{
				return _selectedSubElement;
			}
			set
			{
				if (_selectedSubElement != value)
				{
					_selectedSubElement = value;
					Validate();
					FirePropertyChanged("SelectedSubElement");
				}
			}
		}

		protected override List<ViewModel> GetChildren()
		{
			// Children are listed with database users first, then project groups, which is the
			// reverse of the SubElements registration order.
			List<ViewModel> children = base.GetChildren();
            children.AddRange(_databaseUsers.Cast<ViewModel>());
            children.AddRange(_projectGroups.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
                case "DatabaseUsers":
                    _databaseUsers.Add((SelectDatabaseUserViewModel) childViewModel);
                    break;
                case "ProjectGroups":
                    _projectGroups.Add((SelectProjectGroupViewModel) childViewModel);
                    break;
                default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			// Runs for every case, so each added child gets this dialog as its parent; a type that
			// does not match its case makes the cast throw.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ConferenceDialogData data = (ConferenceDialogData)viewData;
			// Name goes through its setter, so the loaded value replaces the timestamped default
			// and revalidates.
			Name = data.Name;
            _databaseUsers.CopyFromViewDataCollection(this, data.DatabaseUsers);
            // Both lists are read from the data, and CopyToViewData writes both back.
            _projectGroups.CopyFromViewDataCollection(this, data.ProjectGroups);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ConferenceDialogData data = ((ConferenceDialogData)(viewData));
			data.Name = Name;
            // Both lists go back out as CoreComponent view data collections of the matching select
            // types.
            data.DatabaseUsers = _databaseUsers.GetViewDataCollection<CoreComponent.CoreViewDatas.SelectDatabaseUserViewData>();
            data.ProjectGroups = _projectGroups.GetViewDataCollection<CoreComponent.CoreViewDatas.SelectProjectGroupViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this dialog's own entity is observed; nothing is yielded while EntityId is
			// null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		private void ValidateSelectedSubElement()
		{
			string errorMessage = null;
			SetValidationError("SelectedSubElement", errorMessage);
		}


	}
}
