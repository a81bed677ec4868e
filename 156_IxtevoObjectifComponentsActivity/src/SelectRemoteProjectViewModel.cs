/*
 * Holds the list of RemoteProjectViewModel entries a user can choose from, plus the currently
 * chosen entry, as a validating view model paired with SelectRemoteProjectViewData. Entries arrive
 * through CreateItemInRemoteProjects or through the framework's AddChild, and both paths make this
 * model their parent. Only the entry list is copied to and from view data. SelectedRemoteProject
 * lives in the view model alone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels{
	[ViewModelAttribute(typeof(SelectRemoteProjectViewData))]
	public class SelectRemoteProjectViewModel : ValidatingViewModel {
		/// <summary>
		/// Stores the entries; RemoteProjects is a live read-only view over it, so outside code
		/// adds or removes only through the methods here.
		/// </summary>
		private readonly ViewModelCollection<RemoteProjectViewModel> _remoteProjects = new ViewModelCollection<RemoteProjectViewModel>();
		public ReadOnlyObservableCollection<RemoteProjectViewModel> RemoteProjects { get; private set; }

		// Create a new item in the RemoteProjects collection
		public RemoteProjectViewModel CreateItemInRemoteProjects(bool localInitialization) {
			RemoteProjectViewModel remoteProjectViewModel;
			// A local entry gets this model's EntityId and this model as parent. Otherwise
			// ViewModelService creates the entry. Either way the new entry is appended and
			// returned.
			if(localInitialization) {
				remoteProjectViewModel = new RemoteProjectViewModel();
				remoteProjectViewModel.InitNew(EntityId, this);
			} else {
				remoteProjectViewModel = ViewModelService.InitViewModel<RemoteProjectViewModel>(this);
			}

			this._remoteProjects.Add(this, remoteProjectViewModel);
			return remoteProjectViewModel;
		}

		public void RemoveItemFromRemoteProjects(RemoteProjectViewModel item) {
			this._remoteProjects.Remove(item);
		}

		private RemoteProjectViewModel _selectedRemoteProject;
		public RemoteProjectViewModel SelectedRemoteProject
		{
			get
			{
				return this._selectedRemoteProject;
			}
			set
			{
				// Compares by reference, so assigning the same instance raises nothing. Unlike the
				// data properties, this setter does not call Validate.
				if (this._selectedRemoteProject != value)
				{
					this._selectedRemoteProject = value;
					this.FirePropertyChanged("SelectedRemoteProject", false);
				}
			}
		}


		public SelectRemoteProjectViewModel() {
			RemoteProjects = new ReadOnlyObservableCollection<RemoteProjectViewModel>(_remoteProjects);
		}

		#region Validation
		protected override void Validate () {
			this.ValidateRemoteProjects();
			// Records a null error for the list and for the selection, in that order.
			this.ValidateSelectedRemoteProject();
		}

		private void ValidateRemoteProjects() {
			string error = null;

			this.SetValidationError("RemoteProjects", error);
		}
		#endregion

		#region Parent-Child handling
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren() {
			List<ViewModel> children = base.GetChildren();
			// The base children come first, then every remote project entry in list order.
			children.AddRange(_remoteProjects.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if(propertyName == "RemoteProjects") {
				_remoteProjects.Add((RemoteProjectViewModel) childViewModel);
			} else {
				base.AddChild(childViewModel, propertyName);
			}
			// Every child gets this model as parent, whichever branch stored it.
			childViewModel.SetParentViewModel(this);

		}
		#endregion

		#region View data manipulation
		// Copies the data from a view data object to this view model
		protected override void CopyFromViewData(ViewData viewData) {		 
			SelectRemoteProjectViewData selectRemoteProjectViewData = (SelectRemoteProjectViewData) viewData;
		// Only the entry collection is read from the view data. SelectedRemoteProject is left as
		// it was.
		_remoteProjects.CopyFromViewDataCollection<RemoteProjectViewData>(this, selectRemoteProjectViewData.RemoteProjects);
		}

		// Copies the data from this view model to a view data object
		protected override void CopyToViewData(ViewData viewData) {		 
			SelectRemoteProjectViewData selectRemoteProjectViewData = (SelectRemoteProjectViewData) viewData;
		selectRemoteProjectViewData.RemoteProjects = _remoteProjects.GetViewDataCollection<RemoteProjectViewData>();
		}

		// Get the observed EntityIds to load this ViewModel
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			// Reports only this model's own id; the entries' ids are not gathered here.
			if (this.EntityId != null) yield return this.EntityId;
		}
		#endregion

		#region Validation
		private void ValidateSelectedRemoteProject()
		{		
			string error = null;

			this.SetValidationError("SelectedRemoteProject", error);
		}
		#endregion
	}
}
