/*
 * Edits the data for a new activity: its name, the chosen stereotype and the list of stereotypes
 * to pick from. Choosing a stereotype id looks up the matching entry in AvailableStereoTypes and
 * derives from it the hierarchy, the name and a localized name. The stereotype entries are child
 * view models. They can be filled from view data, created one at a time, or added directly, and
 * SubElements exposes them as a composite list. The owner can be set only to an Activity or a
 * Project entity id.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Linq;
	using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	[ViewModel(typeof(CreateActivityViewData))]
	public class CreateActivityViewModel : ValidatingViewModel {
		/// <summary>
		/// The backing list is private; outside code reads it through the read-only
		/// AvailableStereoTypes wrapper and changes it through the methods below.
		/// </summary>
		private readonly ViewModelCollection<SimpleStereoTypeViewModel> _availableStereoTypes = new ViewModelCollection<SimpleStereoTypeViewModel>();
		private string _localizedStereoTypeName;
		private string _name;
		private string _stereoTypeHierarchy;
		private EntityId _stereoTypeId;
		private string _stereoTypeName;
		private ObservableCompositeList _subElements;
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
		
		public CreateActivityViewModel() {
			// Must run before InitSubElements, which adds this wrapper to the composite list; if
			// the order were swapped, null would be added.
			this.AvailableStereoTypes = new ReadOnlyObservableCollection<SimpleStereoTypeViewModel>(this._availableStereoTypes);
			this.InitSubElements();
		}

		public ReadOnlyObservableCollection<SimpleStereoTypeViewModel> AvailableStereoTypes { get; private set; }

		public string LocalizedStereoTypeName {
			get => this._localizedStereoTypeName;
			set {
				if (this._localizedStereoTypeName == value) {
					return;
				}

				this._localizedStereoTypeName = value;
				this.FirePropertyChanged("LocalizedStereoTypeName");
			}
		}

		public string Name {
			get => this._name;
			set {
				if (this._name == value) {
					return;
				}

				this._name = value;

				this.Validate();
				this.FirePropertyChanged("Name");
			}
		}

		public string StereoTypeHierarchy {
			get => this._stereoTypeHierarchy;
			set {
				if (this._stereoTypeHierarchy == value) {
					return;
				}

				this._stereoTypeHierarchy = value;
				this.FirePropertyChanged("StereoTypeHierarchy");
			}
		}

		public EntityId StereoTypeId {
			get => this._stereoTypeId;
			// Unlike the other setters there is no early return, so every assignment recomputes
			// the derived stereotype text and validates, even when the value is the same.
			set {
				EntityId oldValue = this._stereoTypeId;
				this._stereoTypeId = value;

				this.UpdateStereoTypeHierarchy();
				this.Validate();

				if ((oldValue == null && this._stereoTypeId != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))) {
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public string StereoTypeName {
			get => this._stereoTypeName;
			set {
				if (this._stereoTypeName == value) {
					return;
				}

				this._stereoTypeName = value;
				this.FirePropertyChanged("StereoTypeName");
			}
		}

		public ObservableCompositeList SubElements {
			get => this._subElements;
		}

		public TreeViewSortCriteria SubElementsSortCriteria {
			get => this._subElementsSortCriteria;
			set {
				if (this._subElementsSortCriteria == value) {
					return;
				}

				this._subElementsSortCriteria = value;
				this.FirePropertyChanged("SubElementsSortCriteria");
			}
		}

		protected override void CopyFromViewData(ViewData viewData) {
			var data = (CreateActivityViewData)viewData;

			this.Name = data.Name;
			// At this point the available list may not be loaded yet, so the lookup in the setter
			// can find no match and blank the derived names.
			this.StereoTypeId = data.StereoTypeId;

			this._availableStereoTypes.CopyFromViewDataCollection(this, data.AvailableStereoTypes);

			// Runs the lookup again now that the stereotypes are present, so the derived names
			// match the loaded list.
			this.UpdateStereoTypeHierarchy();
		}

		protected override void CopyToViewData(ViewData viewData) {
			var data = (CreateActivityViewData)viewData;

			data.Name = this.Name;
			data.AvailableStereoTypes = this._availableStereoTypes.GetViewDataCollection<SimpleStereoTypeViewData>();
		}

		/// <summary>
		/// A true flag builds the item here, initialized with this view model's id and this view
		/// model; a false flag asks ViewModelService to create it. In both cases the item is added
		/// through the overload that also takes this view model.
		/// </summary>
		public SimpleStereoTypeViewModel CreateItemInAvailableStereoTypes(bool localInitialization) {
			SimpleStereoTypeViewModel item;
			if (localInitialization) {
				item = new SimpleStereoTypeViewModel();
				item.InitNew(this.EntityId, this);
			}
			else {
				item = ViewModelService.InitViewModel<SimpleStereoTypeViewModel>(this);
			}

			this._availableStereoTypes.Add(this, item);
			return item;
		}

		public void RemoveItemFromAvailableStereoTypes(SimpleStereoTypeViewModel item) {
			this._availableStereoTypes.Remove(item);
		}

		/// <summary>
		/// A null argument is ignored. The item is added before the id is set, so that
		/// UpdateStereoTypeHierarchy, called by the setter, can find it in the list.
		/// </summary>
		public void AddAvailableStereoType(SimpleStereoTypeViewModel simpleStereoType, bool setAsDefaultStereotype) {
			if (simpleStereoType == null) {
				return;
			}

			this._availableStereoTypes.Add(simpleStereoType);
			if (setAsDefaultStereotype) {
				this.StereoTypeId = simpleStereoType.EntityId;
			}
		}

		public void RemoveAvailableStereoType(SimpleStereoTypeViewModel simpleStereoType) {
			if (simpleStereoType == null) {
				return;
			}

			this._availableStereoTypes.Remove(simpleStereoType);
		}

		/// <summary>
		/// Adds the stereotype entries to the base children, so operations that walk the children
		/// reach them too.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			var children = base.GetChildren();
			children.AddRange(this._availableStereoTypes.Cast<ViewModel>());

			return children;
		}

		/// <summary>
		/// Children reported under "AvailableStereoTypes" go into the stereotype list; others go to
		/// the base class. Both paths then get this view model as their parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if (propertyName == "AvailableStereoTypes") {
				this._availableStereoTypes.Add((SimpleStereoTypeViewModel)childViewModel);
			}
			else {
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (this.EntityId != null) {
				yield return this.EntityId;
			}

			if (this.StereoTypeId != null) {
				yield return this.StereoTypeId;
			}
		}

		    /// <summary>
		    /// The composite list holds the read-only wrapper, so changes to the stereotypes appear
		    /// in SubElements.
		    /// </summary>
		    private void InitSubElements() {
		        ObservableCompositeList list = new ObservableCompositeList();
				list.AddList(this.AvailableStereoTypes);
		
				this._subElements = list;
		    }


        public void UpdateStereoTypeHierarchy()
        {
            // Matches by Id alone, so a version difference still matches. Entries with a null
            // EntityId are skipped, and a null StereoTypeId or no match gives null.
            SimpleStereoTypeViewModel actualSt = StereoTypeId == null ? null : AvailableStereoTypes.FirstOrDefault(st => st.EntityId?.Id == StereoTypeId.Id);
            StereoTypeHierarchy = actualSt == null ? string.Empty : actualSt.StereoTypeHierarchy;
            StereoTypeName = actualSt == null ? string.Empty : actualSt.Name;
            string localized = string.Empty;
            // For a stereotype named "Task", the key becomes the prefix followed by "Task". An
            // empty or whitespace name skips the lookup and leaves the localized name empty.
            if (!string.IsNullOrWhiteSpace(StereoTypeName))
            {
                localized = LocalizationService.Localize("_MESSAGE_|CreateActivityView_StereoTypeLocalizationString|" + StereoTypeName);
                // A localized result that begins with "@" is dropped, so the localized name
                // becomes empty instead.
                if (localized.StartsWith("@"))
                {
                    localized = string.Empty;
                }
            }

            LocalizedStereoTypeName = localized;
        }

        protected override void Validate() {
            this.ValidateName();
            this.ValidateStereoTypeId();
            this.ValidateAvailableStereoTypes();
            this.ValidateStereoTypeHierarchy();
            this.ValidateSubElementsSortCriteria();
            this.ValidateLocalizedStereoTypeName();
            this.ValidateStereoTypeName();
        }

		private void ValidateName() {
			string error = null;
			SetValidationError("Name", error);
		}

		private void ValidateStereoTypeId() {
			string error = null;
			SetValidationError("StereoTypeId", error);
		}

		private void ValidateAvailableStereoTypes() {
			string error = null;
			SetValidationError("AvailableStereoTypes", error);
		}

		private void ValidateStereoTypeHierarchy() {
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}

		private void ValidateSubElementsSortCriteria() {
			string error = null;
			SetValidationError("SubElementsSortCriteria", error);
		}

		private void ValidateLocalizedStereoTypeName() {
			string error = null;
			SetValidationError("LocalizedStereoTypeName", error);
		}

		private void ValidateStereoTypeName() {
			string error = null;
			SetValidationError("StereoTypeName", error);
		}
		/// <summary>
		/// Throws for a null id, or for any entity type other than the exact Activity type string.
		/// An owner with the same Id is left as it is, even if its version differs.
		/// </summary>
		internal void SetActivityAsOwner(EntityId activityId) {
			if (activityId == null) {
				throw new System.ArgumentNullException("activityId");
			}

			if (activityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity") {
				throw new System.ArgumentException("Only Activity is acceptable as owner.", "activityId");
			}

			if (activityId.Id == this.OwnerEntityId?.Id) {
				return;
			}

			this.OwnerEntityId = activityId;
		}
		/// <summary>
		/// Same checks as SetActivityAsOwner, but only the exact Project type string is accepted.
		/// </summary>
		internal void SetProjectAsOwner(EntityId projectId) {
			if (projectId == null) {
				throw new System.ArgumentNullException("projectId");
			}

			if (projectId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project") {
				throw new System.ArgumentException("Only Project is acceptable as owner.", "projectId");
			}

			if (projectId.Id == this.OwnerEntityId?.Id) {
				return;
			}

			this.OwnerEntityId = projectId;
		}
	}
}
