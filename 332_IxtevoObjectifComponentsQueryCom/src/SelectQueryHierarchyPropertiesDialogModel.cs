/*
 * Backs a properties dialog over a query hierarchy. It copies
 * SelectQueryHierarchyPropertiesDialogData into bindable properties, exposes the top-most entity
 * as the single root of SubElements and writes the values back. CopyFromViewData sets the type
 * name, stereotype ID and name and the filter-dialog flag through their setters, then builds the
 * top-most entity view model, refreshes SubElements and clears IsLoading. Type and stereotype
 * names are kept apart with no combined name. Most setters call Validate, whose per-property
 * methods each set a null error.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	[ViewModel(typeof(SelectQueryHierarchyPropertiesDialogData))]
	public class SelectQueryHierarchyPropertiesDialogModel : ValidatingViewModel
	{
		/// <summary>
		/// Holds at most the top-most entity, and SubElements wraps it so the view sees what
		/// InitSubElements puts in.
		/// </summary>
		private readonly ViewModelCollection<SelectQueryHierarchyEntityViewModel> _subElements =
			new ViewModelCollection<SelectQueryHierarchyEntityViewModel>();

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

		public SelectQueryHierarchyPropertiesDialogModel()
		{
			SubElements = new ObservableCompositeList();
			SubElements.AddList(_subElements);
		}

		public ObservableCompositeList SubElements { get; private set; }

		/// <summary>
		/// Initialized SubElements. Do not call Initialize() in this case!
		/// </summary>
		private void InitSubElements()
		{
			// Clears the list and re-adds the root, leaving it empty when there is no top-most
			// entity; the TopMostEntity setter does not do this itself.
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
					Validate();
					FirePropertyChanged(nameof(EntityOrWrapperTypeFullName));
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
				// The ID is stored and validated every time, but the event fires only for a
				// version-independent change: from null to non-null, or when the old ID is not
				// EqualsIgnoreVersion to the new one.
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
					Validate();
					FirePropertyChanged(nameof(StereoTypeName));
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
					// Sets this model as parent of the new root, and SubElements is refreshed only
					// by InitSubElements.
					_topMostEntity?.SetParentViewModel(this);
					Validate();
					FirePropertyChanged(nameof(TopMostEntity));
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

		/// <summary>
		/// Clears the errors of all eight properties, since each check sets a null error.
		/// </summary>
		protected override void Validate()
		{
			ValidateEntityOrWrapperTypeFullName();
			ValidateStereoTypeId();
			ValidateStereoTypeName();
			ValidateTopMostEntity();
			ValidateSubElements();
			ValidateSubElementsSortCriteria();
			ValidateIsLoading();
			ValidateIsSelectFilterPropertyDialog();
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

		private void ValidateTopMostEntity()
		{
			string error = null;
			SetValidationError(nameof(TopMostEntity), error);
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// The top-most entity lives in its own field, so it is appended to the base children
			// here.
			children.Add(_topMostEntity);

			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The top-most entity is assigned straight to its field, skipping the setter's
			// Validate and change event. Other children go to the base class, and every child gets
			// this model as parent.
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
			var dialogData = (SelectQueryHierarchyPropertiesDialogData)viewData;

			// Each assignment goes through a setter that validates and notifies only on change,
			// and the flag is carried along so it round-trips with the data.
			EntityOrWrapperTypeFullName = dialogData.EntityOrWrapperTypeFullName;
			StereoTypeId = dialogData.StereoTypeId;
			StereoTypeName = dialogData.StereoTypeName;
			IsSelectFilterPropertyDialog = dialogData.IsSelectFilterPropertyDialog;

			// Null entity data gives a null view model. InitSubElements must follow so the list
			// shows the new root, and IsLoading is cleared last.
			TopMostEntity = dialogData.TopMostEntity != null
				? ViewModelFactory.GetOrCreate<SelectQueryHierarchyEntityViewModel>(this, dialogData.TopMostEntity)
				: null;

			InitSubElements();
			IsLoading = false;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var dialogData = (SelectQueryHierarchyPropertiesDialogData)viewData;

			// Writes back the source values, and a null TopMostEntity is written as null.
			dialogData.EntityOrWrapperTypeFullName = EntityOrWrapperTypeFullName;
			dialogData.StereoTypeId = StereoTypeId;
			dialogData.StereoTypeName = StereoTypeName;
			dialogData.IsSelectFilterPropertyDialog = IsSelectFilterPropertyDialog;

			dialogData.TopMostEntity = TopMostEntity?.GetViewData<SelectQueryHierarchyEntityViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields up to two IDs, the model's own EntityId and the stereotype ID, skipping any
			// that are null.
			if (EntityId != null)
				yield return EntityId;

			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		private void ValidateSubElements()
		{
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

		private bool _isSelectFilterPropertyDialog;

		public bool IsSelectFilterPropertyDialog
		{
			get => _isSelectFilterPropertyDialog;
			set
			{
				if (_isSelectFilterPropertyDialog != value)
				{
					var oldValue = _isSelectFilterPropertyDialog;
					_isSelectFilterPropertyDialog = value;
					// Changing the flag re-runs Validate before raising its change event, and
					// assigning the same value does neither.
					Validate();
					FirePropertyChanged(nameof(IsSelectFilterPropertyDialog));
				}
			}
		}

		private void ValidateIsSelectFilterPropertyDialog()
		{
			string error = null;
			SetValidationError(nameof(IsSelectFilterPropertyDialog), error);
		}
	}
}
