using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	/// <summary>
	/// Class RelationViewModel.
	/// </summary>
	[ViewModel(typeof(RelationViewData))]
	public class RelationViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RelationViewModel" /> class.
		/// </summary>
		public RelationViewModel()
		{
			// The read-only wrapper is bound to the backing collection once. Changes to
			// _availableRelations appear through AvailableRelations, but callers cannot modify it
			// directly.
			AvailableRelations = new ReadOnlyObservableCollection<RelationViewModel>(_availableRelations);
		}

		/// <summary>
		/// Gets or sets the target element full name.
		/// </summary>
		/// <value>The target element full name.</value>
		public string TargetElementFullName
		{
			get { return _targetElementFullName; }

			set
			{
				if (_targetElementFullName != value)
				{
					var oldValue = _targetElementFullName;
					_targetElementFullName = value;
					// Validation runs before the change notification, so listeners see the updated
					// validation state.
					Validate();
					FirePropertyChanged(nameof(TargetElementFullName));
				}
			}
		}

		/// <summary>
		/// Gets the target element name.
		/// </summary>
		/// <value>The target element name.</value>
		public string TargetElementName => _targetElementFullName != null && _targetElementFullName.Contains('.') ? _targetElementFullName.Substring(_targetElementFullName.LastIndexOf('.') + 1) : string.Empty;
        /// <summary>
        /// Uses LocalizedDisplayName when it is not blank, otherwise NavigationProperty. The
        /// bracketed part uses LocalizedTypeName, otherwise TargetElementSemanticName. Example:
        /// "Orders : [Order]". This getter raises no change notification of its own, so
        /// CopyFromViewData raises it explicitly after the localized names are set.
        /// </summary>
        public string DisplayName => $"{(string.IsNullOrWhiteSpace(LocalizedDisplayName) ? NavigationProperty : LocalizedDisplayName)} : [{(string.IsNullOrWhiteSpace(LocalizedTypeName) ? TargetElementSemanticName : LocalizedTypeName)}]";
        /// <summary>
        /// Gets or sets the navigation property.
        /// </summary>
        /// <value>The navigation property.</value>
        public string NavigationProperty
		{
			get { return _navigationProperty; }

			set
			{
				if (_navigationProperty != value)
				{
					var oldValue = _navigationProperty;
					_navigationProperty = value;
					Validate();
					FirePropertyChanged(nameof(NavigationProperty));
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is checked.
		/// </summary>
		/// <value><c>true</c> if this instance is checked; otherwise, <c>false</c>.</value>
		public bool IsChecked
		{
			get { return _isChecked; }

			set
			{
				if (_isChecked != value)
				{
					var oldValue = _isChecked;
					_isChecked = value;
					Validate();
					FirePropertyChanged(nameof(IsChecked));
				}
			}
		}

		/// <summary>
		/// Gets or sets the parent navigation path.
		/// </summary>
		/// <value>The parent navigation path.</value>
		public string ParentNavigationPath
		{
			get { return _parentNavigationPath; }

			set
			{
				if (_parentNavigationPath != value)
				{
					var oldValue = _parentNavigationPath;
					_parentNavigationPath = value;
					Validate();
					FirePropertyChanged(nameof(ParentNavigationPath));
				}
			}
		}

		/// <summary>
		/// Gets the available relations.
		/// </summary>
		/// <value>The available relations.</value>
		public ReadOnlyObservableCollection<RelationViewModel> AvailableRelations { get; private set; }

		/// <summary>
		/// Creates an instance of RelationViewModel, adds it to AvailableRelations collection and uses this viewModel as its parent.
		/// </summary>
		/// <param name="localInitialization">if set to <c>true</c> initialization does not require server call.</param>
		/// <returns>The initialized but not loaded instance of RelationViewModel.</returns>
		public RelationViewModel CreateItemInAvailableRelations(bool localInitialization)
		{
			RelationViewModel avm;
			// Local initialization creates the child directly with this model's EntityId and
			// avoids a server call. Otherwise the view model service initializes it.
			if (localInitialization)
			{
				avm = new RelationViewModel();
				avm.InitNew(EntityId, this);
			}
			else
			{
				avm = ViewModelService.InitViewModel<RelationViewModel>(this);
			}

			// The child is added with this instance as its parent.
			_availableRelations.Add(this, avm);
			return avm;
		}

		/// <summary>
		/// Removes the item from AvailableRelations collection.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromAvailableRelations(RelationViewModel item)
		{
			_availableRelations.Remove(item);
		}
		

		/// <summary>
		/// Validates this instance. Checks if all validations pass.
		/// Should cover the business rules and synchronize validation messages with the view.
		/// May change the state of the viewmodel, if necessary. Should be called at all places
		/// where some cross presentation object validation has to be called.
		/// </summary>
		protected override void Validate()
		{
			// Every setter calls this method, so each property change revalidates all properties,
			// not only the one that changed.
			ValidateTargetElementFullName();
			ValidateNavigationProperty();
			ValidateIsChecked();
			ValidateParentNavigationPath();
			ValidateAvailableRelations();
			ValidateTargetElementSemanticName();
			ValidateContextStereoTypeId();
			ValidateLocalizationKey();
			ValidateLocalizedDisplayName();
			ValidateLocalizedTypeName();
		}

		private void ValidateTargetElementFullName()
		{
			string targetElementFullName_error = null;

			SetValidationError(nameof(TargetElementFullName), targetElementFullName_error);
		}
		private void ValidateNavigationProperty()
		{
			string navigationProperty_error = null;

			SetValidationError(nameof(NavigationProperty), navigationProperty_error);
		}
		private void ValidateIsChecked()
		{
			string isChecked_error = null;

			SetValidationError(nameof(IsChecked), isChecked_error);
		}
		private void ValidateParentNavigationPath()
		{
			string parentNavigationPath_error = null;

			SetValidationError(nameof(ParentNavigationPath), parentNavigationPath_error);
		}

		/// <summary>
		/// Gets the child view models. This method is needed for generic validation procedures.
		/// </summary>
		/// <returns>List&lt;ViewModel&gt;.</returns>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			// Child relations are included so that generic validation walks into nested relations
			// recursively.
			result.AddRange(_availableRelations.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// Adds the given child view model into a collection specified with the propertyName.
		/// </summary>
		/// <param name="childViewModel">The child view model. It can be an entity but also a general view model (if there is no corresponding entity attached).</param>
		/// <param name="propertyName">Name of the property.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				// This string must match the AvailableRelations property name used when children
				// are added generically.
				case "AvailableRelations":
					// The cast throws InvalidCastException if the child for this property is not a
					// RelationViewModel.
					_availableRelations.Add((RelationViewModel)childViewModel);
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			//needed for generic validation procedures
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies the data from given viewData to this view model.
		/// </summary>
		/// <param name="viewData">The view data.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			RelationViewData relationViewData = (RelationViewData)viewData;

			TargetElementFullName = relationViewData.TargetElementFullName;
			NavigationProperty = relationViewData.NavigationProperty;
			IsChecked = relationViewData.IsChecked;
			ParentNavigationPath = relationViewData.ParentNavigationPath;
			TargetElementSemanticName = relationViewData.TargetElementSemanticName;
			ContextStereoTypeId = relationViewData.ContextStereoTypeId;
			LocalizationKey = relationViewData.LocalizationKey;

			// The child collection is rebuilt from the view data with this instance as the parent
			// of each item.
			_availableRelations.CopyFromViewDataCollection(this, relationViewData.AvailableRelations);

			// The localized names depend on LocalizationKey, ContextStereoTypeId,
			// TargetElementFullName and TargetElementSemanticName. They must be computed after all
			// of these are copied above.
			SetLocalizedDisplayNames();
            FirePropertyChanged(nameof(DisplayName));
        }
		/// <summary>
		/// Copies the data from this view model to the given viewData.
		/// </summary>
		/// <param name="viewData">The view data. It cannot be null.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			RelationViewData relationViewData = (RelationViewData)viewData;

			relationViewData.TargetElementFullName = TargetElementFullName;
			relationViewData.NavigationProperty = NavigationProperty;
			relationViewData.IsChecked = IsChecked;
			relationViewData.ParentNavigationPath = ParentNavigationPath;
			relationViewData.TargetElementSemanticName = TargetElementSemanticName;
			relationViewData.ContextStereoTypeId = ContextStereoTypeId;
			relationViewData.LocalizationKey = LocalizationKey;

			ViewDataCollection<RelationViewData> avdata = _availableRelations.GetViewDataCollection<RelationViewData>();
			// When the lazy children are loaded, their items are copied into the view data.
			// Otherwise only the item count is sent, so unloaded children are not materialized.
			if (AreLazyChildrenLoaded)
			{
				relationViewData.AvailableRelations = new LazyViewDataCollection<RelationViewData>(avdata.Items);
			}
			else
			{
				relationViewData.AvailableRelations = new LazyViewDataCollection<RelationViewData>(avdata.Items.Count);
			}

		}

		/// <summary>
		/// Gets the observed entity Ids.
		/// </summary>
		/// <returns>IEnumerable&lt;EntityId&gt;.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only non-null ids are yielded. The sequence may be empty when both ids are null.
			if (EntityId != null)
				yield return EntityId;
            if (ContextStereoTypeId != null)
				yield return ContextStereoTypeId;
		}
		/// <summary>
		/// Gets or sets the target element semantic name.
		/// </summary>
		/// <value>The target element semantic name.</value>
		public string TargetElementSemanticName
		{
			get { return _targetElementSemanticName; }

			set
			{
				if (_targetElementSemanticName != value)
				{
					var oldValue = _targetElementSemanticName;
					_targetElementSemanticName = value;
					Validate();
					FirePropertyChanged(nameof(TargetElementSemanticName));
				}
			}
		}

		private void ValidateTargetElementSemanticName()
		{
			string targetElementSemanticName_error = null;

			SetValidationError(nameof(TargetElementSemanticName), targetElementSemanticName_error);
		}

		private void ValidateAvailableRelations()
		{
			string availableRelations_error = null;

			SetValidationError(nameof(AvailableRelations), availableRelations_error);
		}

		/// <summary>
		/// Gets or sets the stereo type id of context element if the relation target is part of the context.
		/// </summary>
		/// <value>The context element stereo type id.</value>
		public EntityId ContextStereoTypeId
		{
			get { return _contextStereoTypeId; }

			set
			{
				var oldValue = _contextStereoTypeId;
				_contextStereoTypeId = value;
				Validate();
				// This setter has no early exit, so Validate always runs. PropertyChanged fires
				// only when the id goes from null to a value, or when an existing id differs
				// ignoring version. Going from a value to null does not fire it.
				if ((oldValue == null && _contextStereoTypeId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
					FirePropertyChanged(nameof(ContextStereoTypeId));
			}
		}

		private void ValidateContextStereoTypeId()
		{
			string contextStereoTypeId_error = null;

			SetValidationError(nameof(ContextStereoTypeId), contextStereoTypeId_error);
		}
		/// <summary>
		/// Gets or sets the localization key.
		/// </summary>
		/// <value>The localization key.</value>
		public string LocalizationKey
		{
			get { return _localizationKey; }

			set
			{
				if (_localizationKey != value)
				{
					var oldValue = _localizationKey;
					_localizationKey = value;
					Validate();
					FirePropertyChanged(nameof(LocalizationKey));
				}
			}
		}

		private void ValidateLocalizationKey()
		{
			string localizationKey_error = null;

            SetValidationError(nameof(LocalizationKey), localizationKey_error);
		}




        /// <summary>
        /// Gets in the setter sets the property LocalizedDisplayName.
        /// </summary>
        private string LocalizedDisplayName { get; set; }

        /// <summary>
        /// Gets in the setter sets the property LocalizedTypeName.
        /// </summary>
        private string LocalizedTypeName { get; set; }

        private void SetLocalizedDisplayNames()
        {
            LocalizedDisplayName = GetLocalizedString(LocalizationKey);
            // When ContextStereoTypeId is null, the type name is localized from
            // TargetElementFullName. When it is set, the target belongs to the context, so the
            // semantic name is shown as it stands.
            LocalizedTypeName = Equals(ContextStereoTypeId, null) ? GetLocalizedString(TargetElementFullName) : TargetElementSemanticName;
        }

        private static string GetLocalizedString(string key)
        {
            // A null, empty or whitespace key never reaches the localization service and yields
            // null.
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            // Any exception from the localization service leaves the name unresolved (null)
            // instead of failing the copy from view data. DisplayName then shows the unlocalized
            // text.
            try
            {
                var localizedString = LocalizationService.Localize(key, true);
                // A result starting with "@" counts as no translation. Returning null here lets
                // DisplayName fall back to the raw navigation property or semantic name.
                return localizedString.StartsWith("@") ? null : localizedString;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Validates the LocalizedDisplayName property.
        /// </summary>
        private void ValidateLocalizedDisplayName()
        {
            string localizedDisplayName_error = null;

            SetValidationError(nameof(LocalizedDisplayName), localizedDisplayName_error);
        }

        /// <summary>
        /// Validates the LocalizedTypeName property.
        /// </summary>
        private void ValidateLocalizedTypeName()
        {
            string localizedTypeName_error = null;

            SetValidationError(nameof(LocalizedTypeName), localizedTypeName_error);
        }

        #region Private fields...

        private string _targetElementFullName;
		private string _navigationProperty;
		private bool _isChecked;
		private string _parentNavigationPath;
		private readonly ViewModelCollection<RelationViewModel> _availableRelations = new ViewModelCollection<RelationViewModel>();
		private string _targetElementSemanticName;
		private EntityId _contextStereoTypeId;
		private string _localizationKey;

		#endregion
	}
}
