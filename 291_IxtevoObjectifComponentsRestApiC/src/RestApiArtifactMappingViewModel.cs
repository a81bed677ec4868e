namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	#region Using Directives

	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Ixtevo.RiaFramework.RiaViewData;
	using System.Linq;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

	#endregion

	[ViewModel(typeof(RestApiArtifactMappingViewData))]
	public class RestApiArtifactMappingViewModel : ValidatingViewModel
	{
		#region Constructor

		public RestApiArtifactMappingViewModel()
		{
			PropertyMappings = new ReadOnlyObservableCollection<RestApiArtifactPropertyMappingViewModel>(_propertyMappings);
		}

		#endregion Constructor

		#region SourceKey
		private string _sourceKey;

		public string SourceKey
		{
			get { return _sourceKey; }
			set
			{
				if (_sourceKey != value)
				{
					_sourceKey = value;
					Validate();
					FirePropertyChanged(nameof(SourceKey));
				}
			}
		}

		/// <summary>
		/// Runs every property check on any change, because the duplicate-type error depends on
		/// state outside the changed property.
		/// </summary>
		protected override void Validate()
		{
			ValidateSourceKey();
			ValidateSourceName();
			ValidatePropertyMappings();
			ValidateMappedStereoType();
			ValidateQueryString();
		}

		private void ValidateSourceKey()
		{
			string error = null;

			SetValidationError(nameof(SourceKey), error);
		}

		#endregion SourceKey

		#region SourceName
		private string _sourceName;

		public string SourceName
		{
			get { return _sourceName; }
			set
			{
				if (_sourceName != value)
				{
					_sourceName = value;
					Validate();
					FirePropertyChanged(nameof(SourceName));
				}
			}
		}

		private void ValidateSourceName()
		{
			string error = null;

			SetValidationError(nameof(SourceName), error);
		}

		#endregion SourceName

		#region PropertyMappings
		private readonly ViewModelCollection<RestApiArtifactPropertyMappingViewModel> _propertyMappings = new ViewModelCollection<RestApiArtifactPropertyMappingViewModel>();

		public ReadOnlyObservableCollection<RestApiArtifactPropertyMappingViewModel> PropertyMappings { get; private set; }

		/// <summary>
		/// With localInitialization the item is created and initialized here with this view model's
		/// EntityId. Otherwise ViewModelService builds it. In both cases it is added with this view
		/// model as its owner.
		/// </summary>
		public RestApiArtifactPropertyMappingViewModel CreateItemInPropertyMappings(bool localInitialization)
		{
			RestApiArtifactPropertyMappingViewModel item;
			if (localInitialization)
			{
				item = new RestApiArtifactPropertyMappingViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RestApiArtifactPropertyMappingViewModel>(this, 0);

			}
			_propertyMappings.Add(this, item);
			return item;
		}

		public void RemoveItemFromPropertyMappings(RestApiArtifactPropertyMappingViewModel item)
		{
			this._propertyMappings.Remove(item);
		}


		private void ValidatePropertyMappings()
		{
			string error = null;

			SetValidationError(nameof(PropertyMappings), error);
		}

		#endregion PropertyMappings   

		/// <summary>
		/// Retrieves all child <see cref="ViewModel"/>s and returns them as a list. The list may be empty.
		/// If multiple child view models exist in one property, they have to be added to the list in order using <see cref="List{ViewModel}.AddRange"/>.
		/// The main purpose of this method is to recursively propagate changes to all included view datas.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();

			children.AddRange(_propertyMappings.Cast<ViewModel>());

			return children;
		}
		#region GetChildren

		/// <summary>
		/// Adds (or sets) the given child view model of this view model. The child must not be null.
		/// The given property name determines which view model property the child belongs to and is used to differentiate the correct collection, if multiple 
		/// view models or collections of them are present.
		/// This method is called after any <see cref="ViewModel"/> has been built from a <see cref="ViewData"/>.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(PropertyMappings))
			{
				_propertyMappings.Add((RestApiArtifactPropertyMappingViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent is set for every child, including those handled by the base class, so
			// that parent lookups such as GetThisOrParentViewModelOfType work.
			childViewModel.SetParentViewModel(this);
		}
		#endregion GetChildren

		#region CopyFromViewData

		/// <summary>
		/// Copies all values of the given <paramref name="viewData"/> to this <see cref="ViewModel"/>.
		/// The given view data at most belongs to the abstract base class of this view model including all of its own base classes.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			RestApiArtifactMappingViewData myViewData = (RestApiArtifactMappingViewData)viewData;

			SourceKey = myViewData.SourceKey;
			SourceName = myViewData.SourceName;
			// The setters run Validate on each assignment during the copy, before the property
			// mappings are loaded.
			QueryString = myViewData.QueryString;
			// Available property types depend on the loaded property mappings, so they are
			// initialized only after the collection has been copied.
			_propertyMappings.CopyFromViewDataCollection(this, myViewData.PropertyMappings);
			InitAvailablePropertyTypes();
		}

		#endregion CopyFromViewData

		#region CopyToViewData

		/// <summary>
		/// Copies all values to the given <paramref name="viewData"/> from this <see cref="ViewModel"/>.
		/// The given view data at most belongs to the abstract base class of this view model including all of its own base classes.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			RestApiArtifactMappingViewData myViewData = (RestApiArtifactMappingViewData)viewData;

			myViewData.SourceKey = SourceKey;
			myViewData.SourceName = SourceName;
			myViewData.QueryString = QueryString;
			myViewData.PropertyMappings = _propertyMappings.GetViewDataCollection<RestApiArtifactPropertyMappingViewData>();
		}

		#endregion CopyToViewData

		#region GetObservedEntityIds

		/// <summary>
		/// Returns all entity ids observed by the this <see cref="ViewModel"/>. The result collection may be empty, but must not contain any duplicates.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A new view model may have no EntityId yet. In that case nothing is observed.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion GetObservedEntityIds

		#region MappedStereoType
		private AvailableStereoTypeViewModel _mappedStereoType;

		public AvailableStereoTypeViewModel MappedStereoType
		{
			get { return _mappedStereoType; }
			set
			{
				if (_mappedStereoType != value)
				{
					_mappedStereoType = value;
					// Rebuild each property mapping's available types before anything reads them,
					// because the default-mapping pass below picks from those lists.
					InitAvailablePropertyTypes();
					// While the available types are being rebuilt, sibling validation is skipped
					// so that siblings are not validated against a half-built state. The flag is
					// always cleared again in the finally block of InitAvailablePropertyTypes.
					if (!_initializingPropertyTypes)
						ValidateSiblingArtifactMappings();
					// Only property mappings whose target is null or the empty value get a
					// default. Existing choices are kept.
					InitDefaultPropertyMappings();
					Validate();
					FirePropertyChanged(nameof(MappedStereoType));
				}
			}
		}


		/// <summary>
		/// Fills each unmapped property with the first non-empty available type whose
		/// DefaultMappedArtifactPropertyKey equals the property's SourceKey. For example, a
		/// property with SourceKey "title" gets the first type whose default key is also "title".
		/// If no type matches, the property stays unmapped.
		/// </summary>
		private void InitDefaultPropertyMappings()
		{
			// Do not init with default values when initializing the configuration (i.e. on dialog init)
			RestApiPropertyMappingDialogModel dialogModel = this.GetThisOrParentViewModelOfType<RestApiPropertyMappingDialogModel>();

			// No dialog model means there is no loading phase to respect, so defaults are applied.
			if (dialogModel != null && dialogModel.InitializingMappingsFromConfiguration)
			{
				return;
			}
			foreach (RestApiArtifactPropertyMappingViewModel propertyMapping in PropertyMappings)
			{
				if (propertyMapping.MappedPropertyType == null || propertyMapping.MappedPropertyType.IsEmptyValue)
				{

					// The empty value is excluded so that a blank placeholder never counts as a
					// default match.
					AvailablePropertyTypeViewModel defaultPropertyType = propertyMapping.AvailablePropertyTypes.FirstOrDefault(pt => !pt.IsEmptyValue && pt.DefaultMappedArtifactPropertyKey == propertyMapping.SourceKey);
					if (defaultPropertyType != null)
					{
						propertyMapping.MappedPropertyType = defaultPropertyType;
					}
				}

			}
		}

		/// <summary>
		/// Revalidates every other artifact mapping in the dialog so that their "type already in
		/// use" errors appear or clear.
		/// </summary>
		private void ValidateSiblingArtifactMappings()
		{
			RestApiPropertyMappingDialogModel dialogModel = this.GetThisOrParentViewModelOfType<RestApiPropertyMappingDialogModel>();
			if (dialogModel != null)
			{
				foreach (RestApiArtifactMappingViewModel siblingArtifactMapping in dialogModel.ArtifactMappings)
				{
					if (siblingArtifactMapping != this)
						siblingArtifactMapping.Validate();
				}
			}
		}
		private bool _initializingPropertyTypes = false;
		/// <summary>
		/// Sets _initializingPropertyTypes for the whole loop so that IsValid and the
		/// MappedStereoType setter do not start dialog-wide validation while child lists are still
		/// being rebuilt.
		/// </summary>
		private void InitAvailablePropertyTypes()
		{
			try
			{
				_initializingPropertyTypes = true;
				foreach (RestApiArtifactPropertyMappingViewModel propertyMapping in this.PropertyMappings)
				{
					propertyMapping.InitAvailablePropertyTypes();
				}
			}
			finally
			{
				_initializingPropertyTypes = false;
			}
		}

		/// <summary>
		/// Valid only if this mapping and every property mapping under it are valid. An empty
		/// collection counts as valid.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				if (base.IsValid)
				{
					return _propertyMappings.All(m => m.SelfAndChildrenAreValid);
				}
				return false;
			}
		}

		/// <summary>
		/// Reading IsValid also pushes validation to the dialog, except while property types are
		/// being initialized.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				if (!_initializingPropertyTypes)
					PropagateDialogValidation();
				return base.IsValid;
			}
		}

		private void ValidateMappedStereoType()
		{
			string error = null;
			// A null or empty target type never counts as a duplicate, so any number of unmapped
			// artifacts are allowed.
			if (IsMappedStereoTypeAlreadyInUse())
			{
				error = string.Format(LocalizationManager.Instance.LocalizeString("RestApiPropertyMappingDialog_Validation_MappedStereoTypeInUse"), MappedStereoType.Name); ;
			}

			SetValidationError(nameof(MappedStereoType), error);
		}

		/// <summary>
		/// True when another artifact mapping in the same dialog refers to the same target type by
		/// reference equality. With no dialog model, duplicates cannot be detected and false is
		/// returned.
		/// </summary>
		private bool IsMappedStereoTypeAlreadyInUse()
		{
			if (MappedStereoType == null || MappedStereoType.IsEmptyValue)
			{
				return false;
			}
			RestApiPropertyMappingDialogModel dialogModel = this.GetThisOrParentViewModelOfType<RestApiPropertyMappingDialogModel>();
			if (dialogModel == null)
			{
				return false;
			}
			// Uses reference comparison on the view models, so two separate view model instances
			// for the same type would not count as a match.
			if (dialogModel.ArtifactMappings.Any(pm => pm != this && pm.MappedStereoType == this.MappedStereoType))
			{
				return true;
			}
			return false;
		}
		#endregion MappedStereoType

		#region QueryString
		private string _queryString;

		public string QueryString
		{
			get { return _queryString; }
			set
			{
				if (_queryString != value)
				{
					_queryString = value;
					Validate();
					FirePropertyChanged(nameof(QueryString));
				}
			}
		}

		private void ValidateQueryString()
		{
			string error = null;

			SetValidationError(nameof(QueryString), error);
		}

		#endregion QueryString
	}
}
