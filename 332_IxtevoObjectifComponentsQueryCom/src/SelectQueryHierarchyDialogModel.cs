/*
 * Backs a dialog for choosing a query hierarchy. It loads a SelectQueryHierarchyDialogData into
 * bindable properties and keeps the entity or wrapper type name and the stereotype name in step
 * with a combined "type|stereotype" context name. CopyFromViewData assigns the properties through
 * their setters, builds the top-most entity view model as the single root of SubElements, fills a
 * display-name cache of the available types, rebuilds the combined name and clears IsLoading last.
 * Most setters call Validate, and each of its per-property methods sets a null error for its
 * property. CopyToViewData writes the editable values back.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(SelectQueryHierarchyDialogData))]
    public class SelectQueryHierarchyDialogModel : ValidatingViewModel
    {
        private readonly ViewModelCollection<SelectQueryHierarchyEntityViewModel> _subElements =
            new ViewModelCollection<SelectQueryHierarchyEntityViewModel>();
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        public SelectQueryHierarchyDialogModel()
        {
            // SubElements is a composite over the private collection, so clearing or adding to
            // _subElements later changes what SubElements exposes.
            SubElements = new ObservableCompositeList();
            SubElements.AddList(_subElements);
        }

        public ObservableCompositeList SubElements { get; private set; }

        /// <summary>
        /// Initialized SubElements. Do not call Initialize() in this case!
        /// </summary>
        private void InitSubElements()
        {
            // Rebuilds the tree roots, so the list holds at most one item, the top-most entity,
            // and stays empty when there is none. It runs after TopMostEntity is set, since that
            // setter does not touch the list.
            _subElements.Clear();

            if (_topMostEntity != null)
            {
                _subElements.Add(_topMostEntity);
            }

            FirePropertyChanged(nameof(SubElements));
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

		private bool _isLoading;

		public bool IsLoading
		{
			get => _isLoading;
			set
			{
				if (_isLoading != value)
				{
					_isLoading = value;
					FirePropertyChanged(nameof(IsLoading));
				}
			}
		}

		private string _entityOrWrapperTypeFullName;

		public string EntityOrWrapperTypeFullName
		{
			get => _entityOrWrapperTypeFullName;
			set
			{
				if (_entityOrWrapperTypeFullName != value)
				{
					var oldValue = _entityOrWrapperTypeFullName;
					_entityOrWrapperTypeFullName = value;
					// Rebuilds the combined context name before validating and notifying, so
					// ContextElementFullName already reflects the new type when listeners react.
					// For example, type "A.B" with stereotype "S" gives "A.B|S".
					InitContextElementFullName();
					Validate();
					FirePropertyChanged(nameof(EntityOrWrapperTypeFullName));
				}
			}
		}

		private string _contextElementFullName;

		public string ContextElementFullName
		{
			get => _contextElementFullName;
			set
			{
				if (_contextElementFullName != value)
				{
					var oldValue = _contextElementFullName;
					_contextElementFullName = value;

					// Update EntityOrWrapperTypeFullName and StereoTypeName with the parsed values
					var splitResult = _contextElementFullName?.Split('|') ?? new string[0];
					// Exactly two parts split into type and stereotype, so "A.B|S" gives type
					// "A.B" and stereotype "S". No bar, a null value (empty array) or more than
					// one bar, as in "A|B|C", takes the else branch, which keeps the whole value
					// as the type and sets the stereotype to an empty string.
					if (splitResult.Length == 2)
					{
						// The fields are written directly instead of through the setters, because
						// the setters would call InitContextElementFullName and rebuild the
						// combined name that was just assigned. The two notifications below stand
						// in for the setters' own.
						_entityOrWrapperTypeFullName = splitResult[0];
						_stereoTypeName = splitResult[1];
					}
					else
					{
						_entityOrWrapperTypeFullName = _contextElementFullName;
						_stereoTypeName = "";
					}
					FirePropertyChanged(nameof(EntityOrWrapperTypeFullName));
					FirePropertyChanged(nameof(StereoTypeName));

					Validate();
					FirePropertyChanged(nameof(ContextElementFullName));
				}
			}
		}

		private EntityId _stereoTypeId;
		/// <summary>
		/// Property representing the stereotype ID of the context element to be displayed.
		/// </summary>
		public EntityId StereoTypeId
		{
			get => _stereoTypeId;
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// The value is always stored and validated. The change event fires only when the
				// ID changes ignoring its version: from null to non-null, or when a non-null old
				// ID is not EqualsIgnoreVersion to the new one. Going from null to null raises
				// nothing.
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

		private string _stereoTypeName;
		/// <summary>
		/// Property for the readable stereotype name
		/// </summary>
		public string StereoTypeName
		{
			get => _stereoTypeName;
			set
			{
				if (_stereoTypeName != value)
				{
					var oldValue = _stereoTypeName;
					_stereoTypeName = value;

					// Keeps the combined name in step, and a blank or whitespace-only stereotype
					// leaves it equal to the type name alone.
					InitContextElementFullName();
					Validate();
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		/// <summary>
		/// Property representing all available referenced types. 
		/// The key is the typeFullName, optionally followed by "|" and the stereotype name - the value is the displayName.
		/// </summary>
		private Dictionary<string, string> _availableEntityTypes;
		public Dictionary<string, string> AvailableEntityTypes
		{
			get => _availableEntityTypes;
			set
			{
				// Compares references, so assigning a new dictionary with the same entries still
				// validates and notifies. The display-name cache is not rebuilt here; only
				// CopyFromViewData refreshes it.
				if (_availableEntityTypes != value)
				{
					var oldValue = _availableEntityTypes;
					_availableEntityTypes = value;
					Validate();
					FirePropertyChanged(nameof(AvailableEntityTypes));
				}
			}
		}

        private SelectQueryHierarchyEntityViewModel _topMostEntity;

        public SelectQueryHierarchyEntityViewModel TopMostEntity
        {
            get => _topMostEntity;
            set
            {
                if (_topMostEntity != value)
                {
                    _topMostEntity = value;
                    // The new root is given this model as parent. SubElements is not updated here,
                    // so InitSubElements has to run afterwards to show it.
                    _topMostEntity?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(TopMostEntity));
                }
            }
        }

        /// <summary>
        /// Runs every per-property check, and since each check sets a null error, one call clears
        /// the validation errors of all nine properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateEntityOrWrapperTypeFullName();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
            ValidateAvailableEntityTypes();
            ValidateTopMostEntity();
            ValidateSubElements();
            ValidateSubElementsSortCriteria();
            ValidateIsLoading();
            ValidateContextElementFullName();
		}

		// Added validate methods, because the ValidationHiddenAttribute on a property (e.g. TopMostEntity) will not affect its sub-items (set to default value true)
		private void ValidateEntityOrWrapperTypeFullName()
		{
			string error = null;
			SetValidationError(nameof(EntityOrWrapperTypeFullName), error);
		}

		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError(nameof(StereoTypeId), error);
		}

		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError(nameof(StereoTypeName), error);
		}

		private void ValidateAvailableEntityTypes()
		{
			string error = null;
			SetValidationError(nameof(AvailableEntityTypes), error);
		}

		private void ValidateTopMostEntity()
		{
			string error = null;
			SetValidationError(nameof(TopMostEntity), error);
		}

		protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The top-most entity is held in its own field rather than by the base class, so it is
            // appended here for the framework to treat as a child.
            children.Add(_topMostEntity);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The top-most entity goes straight into its field, bypassing the setter and so
            // Validate and the change event. Other children are left to the base class, and either
            // way the child gets this model as parent.
            if (propertyName == nameof(TopMostEntity))
            {
                _topMostEntity = (SelectQueryHierarchyEntityViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

		protected override void CopyFromViewData(ViewData viewData)
		{
			var dialogData = (SelectQueryHierarchyDialogData)viewData;

			// Order matters here: the type setter rebuilds the combined name, and the later
			// stereotype setter rebuilds it again with both parts.
			EntityOrWrapperTypeFullName = dialogData.EntityOrWrapperTypeFullName;
			StereoTypeId = dialogData.StereoTypeId;
			StereoTypeName = dialogData.StereoTypeName;
			AvailableEntityTypes = dialogData.AvailableEntityTypes;

			// When the data has no top-most entity, this yields null rather than a view model.
			TopMostEntity = dialogData.TopMostEntity != null
				? ViewModelFactory.GetOrCreate<SelectQueryHierarchyEntityViewModel>(this, dialogData.TopMostEntity)
				: null;

			// Runs after TopMostEntity so the list shows the new root. The cache is then built
			// from the same data, and the combined name is rebuilt once more before IsLoading is
			// cleared.
			InitSubElements();
			SetCachedAvailableEntityTypes(dialogData);
			InitContextElementFullName();
			IsLoading = false;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var dialogData = (SelectQueryHierarchyDialogData)viewData;

			// Only the source values go back: ContextElementFullName and the cache are derived and
			// are not copied, and a null TopMostEntity is written as null.
			dialogData.EntityOrWrapperTypeFullName = EntityOrWrapperTypeFullName;
			dialogData.StereoTypeId = StereoTypeId;
			dialogData.StereoTypeName = StereoTypeName;
			dialogData.AvailableEntityTypes = AvailableEntityTypes;

			dialogData.TopMostEntity = TopMostEntity?.GetViewData<SelectQueryHierarchyEntityViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields zero, one or two IDs, namely the model's own EntityId and the stereotype ID,
			// each only when non-null.
			if (EntityId != null)
				yield return EntityId;

			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		private Dictionary<string, string> _cachedAvailableEntityTypes;
		public Dictionary<string, string> CachedAvailableEntityTypes { get => _cachedAvailableEntityTypes; }

		private void SetCachedAvailableEntityTypes(SelectQueryHierarchyDialogData dialogData)
		{
			// When there is no data or no type dictionary, the previous cache is kept as it is.
			if (dialogData == null || dialogData.AvailableEntityTypes == null)
				return;

			var cache = new Dictionary<string, string>();

			// Cache is Dirty, needs to be refreshed.
			if (_cachedAvailableEntityTypes == null ||
				dialogData.AvailableEntityTypes == null ||
				_cachedAvailableEntityTypes.Count != dialogData.AvailableEntityTypes.Count)
			{
				// The cache is rebuilt only when none exists yet or the entry count differs. With
				// equal counts, for example 3 cached and 3 new, the old cache stays whatever keys
				// the new data holds. The new dictionary replaces the old one only after it is
				// filled.
				foreach (var availableType in dialogData.AvailableEntityTypes.ToList())
				{
					if (!cache.ContainsKey(availableType.Key))
						AddAvailableTypeToCache(cache, availableType.Key, availableType.Value);
				}
				_cachedAvailableEntityTypes = cache;
			}
		}

		private void AddAvailableTypeToCache(IDictionary<string, string> cache, string typeName, string displayName)
		{
			string stereotypeName = null;
			// A key such as "Ns.Type|S" splits into two parts and caches "S" as its display text.
			// A key with no bar, with two bars, or with an empty part after the bar, as in
			// "Ns.Type|", caches the string LocalizationExtension returns for the type name and
			// given display name.
			var splitResult = typeName.Split('|');
			if (splitResult.Length == 2)
			{
				// the stereotype name is used as display name, if no stereotype is configured yet.
				stereotypeName = splitResult[1];
			}

			if (string.IsNullOrEmpty(stereotypeName))
			{
				cache.Add(typeName, CoreComponent.CoreViewModels.Extensions.LocalizationExtension.GetLocalizedString(typeName, displayName));
			}
			else
			{
				cache.Add(typeName, stereotypeName);
			}
		}

		/// <summary>
		/// Derives the combined name, giving "type|stereotype" when both names are non-blank and
		/// otherwise the type name alone, which may be null. The field is written directly so that
		/// the ContextElementFullName setter does not split the value back into its parts.
		/// </summary>
		private void InitContextElementFullName()
		{
			if (!string.IsNullOrWhiteSpace(EntityOrWrapperTypeFullName)
				&& !string.IsNullOrWhiteSpace(StereoTypeName))
			{
				_contextElementFullName = EntityOrWrapperTypeFullName + "|" + StereoTypeName;
			}
			else
			{
				_contextElementFullName = EntityOrWrapperTypeFullName;
			}
			FirePropertyChanged(nameof(ContextElementFullName));
		}

		private void ValidateSubElements()
		{
			// Like the other checks, this only clears the property's error.
			string error = null;
			SetValidationError(nameof(SubElements), error);
		}

		private void ValidateSubElementsSortCriteria()
		{
			string error = null;
			SetValidationError(nameof(SubElementsSortCriteria), error);
		}

		private void ValidateIsLoading()
		{
			string error = null;
			SetValidationError(nameof(IsLoading), error);
		}

		private void ValidateContextElementFullName()
		{
			string error = null;
			SetValidationError(nameof(ContextElementFullName), error);
		}
	}
}
