/*
 * Exposes the stereotypes available to activities in a project plan: a list of project context
 * stereotype child view models, plus two lists of stereotype ids, one for create rights and one
 * for edit rights. Everything comes in through CopyFromViewData; CopyToViewData writes nothing
 * back. The child entries can also be created or removed one at a time and are reported as
 * children of this view model.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	[ViewModel(typeof(ProjectPlanAvailableActivityStereotypesViewData))]
	public class ProjectPlanAvailableActivityStereotypesViewModel : ValidatingViewModel {
		/// <summary>
		/// Private backing list; ContextStereoTypes is its read-only view for binding.
		/// </summary>
		private readonly ViewModelCollection<ProjectContextStereoTypeViewModel> _contextStereoTypes = new ViewModelCollection<ProjectContextStereoTypeViewModel>();
		private List<string> _activityStereoTypeIdsWithCreateRights;
		private List<string> _activityStereoTypeIdsWithEditRights;
		
		public ProjectPlanAvailableActivityStereotypesViewModel() {
			this.ContextStereoTypes = new ReadOnlyObservableCollection<ProjectContextStereoTypeViewModel>(this._contextStereoTypes);
		}

		/// <summary>
		/// Every validator passes a null error, so this only clears errors for the three
		/// properties.
		/// </summary>
		protected override void Validate() {
			this.ValidateContextStereoTypes();
			this.ValidateActivityStereoTypeIdsWithCreateRights();
			this.ValidateActivityStereoTypeIdsWithEditRights();
		}

		public ReadOnlyObservableCollection<ProjectContextStereoTypeViewModel> ContextStereoTypes { get; private set; }

		/// <summary>
		/// A true flag creates and initializes the entry here with this view model's id and this
		/// view model; a false flag asks ViewModelService for it. Either way the entry is added
		/// with this view model passed along.
		/// </summary>
		public ProjectContextStereoTypeViewModel CreateItemInContextStereoTypes(bool localInitialization) {
			ProjectContextStereoTypeViewModel item;
			if(localInitialization) {
				item = new ProjectContextStereoTypeViewModel();
				item.InitNew(this.EntityId, this);
			}
			else {
				item = ViewModelService.InitViewModel<ProjectContextStereoTypeViewModel>(this);
			}

			this._contextStereoTypes.Add(this, item);
			return item;
		}

		/// <summary>
		/// The id lists are assigned as references, so the view model shares the same list
		/// instances as the view data.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			var data = (ProjectPlanAvailableActivityStereotypesViewData)viewData;

			this.ActivityStereoTypeIdsWithCreateRights = data.ActivityStereoTypeIdsWithCreateRights;
			this.ActivityStereoTypeIdsWithEditRights = data.ActivityStereoTypeIdsWithEditRights;
			this._contextStereoTypes.CopyFromViewDataCollection(this, data.ContextStereoTypes);
		}

		public void RemoveItemFromContextStereoTypes(ProjectContextStereoTypeViewModel item) {
			this._contextStereoTypes.Remove(item);
		}

		protected override void CopyToViewData(ViewData viewData) {
			// The cast still throws for a view data of another type, but no values are copied.
			_ = (ProjectPlanAvailableActivityStereotypesViewData)viewData;
		}

		private void ValidateContextStereoTypes() {
			string error = null;
			SetValidationError("ContextStereoTypes", error);
		}

		protected override List<ViewModel> GetChildren() {
			var children = base.GetChildren();
			children.AddRange(this._contextStereoTypes.Cast<ViewModel>());

			return children;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (this.EntityId != null) {
				yield return this.EntityId;
			}
		}

		/// <summary>
		/// Entries reported under "ContextStereoTypes" go into the list; the rest go to the base
		/// class. All of them get this view model as their parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if (propertyName == "ContextStereoTypes") {
				this._contextStereoTypes.Add((ProjectContextStereoTypeViewModel)childViewModel);
			}
			else {
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}
				/// <summary>
				/// Compares by reference, so assigning the same list instance after changing its
				/// contents neither validates nor notifies.
				/// </summary>
				public List<string> ActivityStereoTypeIdsWithCreateRights {
			get => this._activityStereoTypeIdsWithCreateRights;
			set {
				if (this._activityStereoTypeIdsWithCreateRights == value) {
					return;
				}

				this._activityStereoTypeIdsWithCreateRights = value;

				this.Validate();
				this.FirePropertyChanged("ActivityStereoTypeIdsWithCreateRights");
			}
		}
				/// <summary>
				/// Same reference check as the create-rights list; only a different list instance
				/// triggers validation and the event.
				/// </summary>
				public List<string> ActivityStereoTypeIdsWithEditRights {
			get => this._activityStereoTypeIdsWithEditRights;
			set {
				if (this._activityStereoTypeIdsWithEditRights == value) {
					return;
				}

				this._activityStereoTypeIdsWithEditRights = value;

				this.Validate();
				this.FirePropertyChanged("ActivityStereoTypeIdsWithEditRights");
			}
		}
		
		private void ValidateActivityStereoTypeIdsWithCreateRights() {
			string error = null;
			SetValidationError("ActivityStereoTypeIdsWithCreateRights", error);
		}
		private void ValidateActivityStereoTypeIdsWithEditRights() {
			string error = null;
			SetValidationError("ActivityStereoTypeIdsWithEditRights", error);
		}
	}
}
