/*
 * Holds the editable state of one property in a customized view type and keeps it in sync with a
 * CustomizedViewTypePropertyViewData record. CopyFromViewData loads each field through its setter,
 * then builds the localized texts; CopyToViewData writes a subset back. Each setter stores a
 * changed value, runs Validate and raises a change notification. TryFindParentDialog walks up to
 * the enclosing CustomizedViewTypeDialogModel, whose GetAllProperties list is used to share sort
 * state, date-time format and, in one case, Position among properties that have the same Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
	/// <summary>
	/// The attribute names CustomizedViewTypePropertyViewData, the type that CopyFromViewData and
	/// CopyToViewData cast their argument to.
	/// </summary>
	[ViewModel(typeof(CustomizedViewTypePropertyViewData))]
	public class CustomizedViewTypePropertyViewModel : ValidatingViewModel
	{
		private string _displayName;

		/// <summary>
		/// Null is a distinct state here: the setter treats a change from null to a value, or from
		/// a value to null, as a change.
		/// </summary>
		private Guid? _attributeUuid;

		private Guid _customizedAttributeUuid;

		private ViewAttributeKind _attributeKind;

		private long _position;

		private EntityId _stereoTypePropertyTypeId;

		private Guid _customizedViewTypePathUuid;

		private Guid _customizedViewTypePathCustomizedPathUuid;

		private EntityId _customizedViewTypePathId;

		private string _name;

		private string _navigationPath;

		private string _viewTypeUuidPath;

		private Guid? _viewTypePathUuid;

		/// <summary>
		/// Null means this property has no sort of its own; SortingEnabled and the related-property
		/// lookups test HasValue on it and on its same-named siblings.
		/// </summary>
		private long? _sortIndex;

		private SortOrderKind _sortOrder;

		private string _localizationKey;

		private string _contextElementFullName;

		/// <summary>
		/// Compared by reference in its setter, so editing the list in place raises no
		/// notification.
		/// </summary>
		private List<LocalizationKeyInfo> _navigationLocalizationKeys;

		private string _localizedNavigationPath;

		private string _localizedName;

		private DateTimeFormat _dateTimeFormat;

		/// <summary>
		/// Set by InitDateTimeFormat, which writes the field directly when initialising silently.
		/// </summary>
		private bool _canSetDateTimeFormat;

		private bool _isDateTimeFormatDefault;

		private string _calculatedPropertyFullTypeName;

		/// <summary>
		/// Cached enum name that InitDateTimeFormat compares against the string PropertyTypeKind of
		/// the context property.
		/// </summary>
		private static readonly string DateTimePropertyTypeAsString = TreeQueryPropertyTypeKind.DateTime.ToString();

		public string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				if (!(this._displayName == value))
				{
					this._displayName = value;
					// Validate runs before the notification, so handlers of the change already see
					// the validation state for the new value.
					Validate();
					FirePropertyChanged("DisplayName");
				}
			}
		}

		public Guid? AttributeUuid
		{
			get
			{
				return this._attributeUuid;
			}
			set
			{
				Guid? attributeUuid = this._attributeUuid;
				Guid? obj = value;
				// A change is detected when exactly one side is null, or both have values that
				// differ; for example, null to null raises nothing, while null to a Guid stores it
				// and notifies.
				if ((attributeUuid.HasValue == obj.HasValue) ? (attributeUuid.HasValue && attributeUuid.GetValueOrDefault() != obj.GetValueOrDefault()) : true)
				{
					this._attributeUuid = value;
					Validate();
					FirePropertyChanged("AttributeUuid");
				}
			}
		}

		public Guid CustomizedAttributeUuid
		{
			get
			{
				return this._customizedAttributeUuid;
			}
			set
			{
				if (!(this._customizedAttributeUuid == value))
				{
					this._customizedAttributeUuid = value;
					Validate();
					FirePropertyChanged("CustomizedAttributeUuid");
				}
			}
		}

		public ViewAttributeKind AttributeKind
		{
			get
			{
				return this._attributeKind;
			}
			set
			{
				if (this._attributeKind != value)
				{
					this._attributeKind = value;
					Validate();
					FirePropertyChanged("AttributeKind");
				}
			}
		}

		public long Position
		{
			get
			{
				return this._position;
			}
			set
			{
				if (this._position != value)
				{
					this._position = value;
					// The field is already updated at this point, which ends the propagation
					// below: when a sibling copies the value back, this property's setter sees no
					// change and stops.
					CustomizedViewTypeDialogModel customizedViewTypeDialogModel = TryFindParentDialog();
					ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel = base.ParentViewModel as ChildCustomizedViewTypeViewModel;
					// Propagation runs only when a parent dialog exists, its selected view type
					// has the given fully qualified name, and the direct parent's
					// SourceEntityTypeFullName matches the given entity name.
					if (customizedViewTypeDialogModel != null && customizedViewTypeDialogModel.SelectedViewType != null && customizedViewTypeDialogModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData" && childCustomizedViewTypeViewModel.SourceEntityTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
					{
						// The targets are other properties with the same Name and a different
						// CustomizedAttributeUuid under a parent with the same ViewUuid. For
						// example, if A and B are at 3 and 5 and A is set to 7, B becomes 7. B's
						// setter then reaches A again, finds 7 already stored, and does nothing.
						customizedViewTypeDialogModel.GetAllProperties().Where((CustomizedViewTypePropertyViewModel prop) => prop.Name == Name && CustomizedAttributeUuid != prop.CustomizedAttributeUuid && (prop.ParentViewModel as ChildCustomizedViewTypeViewModel).ViewUuid == childCustomizedViewTypeViewModel.ViewUuid).ToList()
							.ForEach(delegate(CustomizedViewTypePropertyViewModel prop)
							{
								prop.Position = Position;
							});
					}
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		public EntityId StereoTypePropertyTypeId
		{
			get
			{
				return this._stereoTypePropertyTypeId;
			}
			set
			{
				// The new id is always stored and validated. Notification follows only when the
				// value goes from null to non-null, or when the old id does not match the new one
				// under EqualsIgnoreVersion. A change that touches only the version is stored
				// without a notification.
				EntityId result = this._stereoTypePropertyTypeId;
				this._stereoTypePropertyTypeId = value;
				Validate();
				if (result == null && this._stereoTypePropertyTypeId != null)
				{
					FirePropertyChanged("StereoTypePropertyTypeId");
				}
				else
				{
					if (result != null && !result.EqualsIgnoreVersion(this._stereoTypePropertyTypeId))
					{
						FirePropertyChanged("StereoTypePropertyTypeId");
					}
				}
			}
		}

		public Guid CustomizedViewTypePathUuid
		{
			get
			{
				return this._customizedViewTypePathUuid;
			}
			set
			{
				if (!(this._customizedViewTypePathUuid == value))
				{
					this._customizedViewTypePathUuid = value;
					Validate();
					FirePropertyChanged("CustomizedViewTypePathUuid");
				}
			}
		}

		public Guid CustomizedViewTypePathCustomizedPathUuid
		{
			get
			{
				return this._customizedViewTypePathCustomizedPathUuid;
			}
			set
			{
				if (!(this._customizedViewTypePathCustomizedPathUuid == value))
				{
					this._customizedViewTypePathCustomizedPathUuid = value;
					Validate();
					FirePropertyChanged("CustomizedViewTypePathCustomizedPathUuid");
				}
			}
		}

		public EntityId CustomizedViewTypePathId
		{
			get
			{
				return this._customizedViewTypePathId;
			}
			set
			{
				// Same pattern as StereoTypePropertyTypeId: the value is always stored, and
				// notification depends on a null-to-value change or a mismatch under
				// EqualsIgnoreVersion.
				EntityId result = this._customizedViewTypePathId;
				this._customizedViewTypePathId = value;
				Validate();
				if (result == null && this._customizedViewTypePathId != null)
				{
					FirePropertyChanged("CustomizedViewTypePathId");
				}
				else
				{
					if (result != null && !result.EqualsIgnoreVersion(this._customizedViewTypePathId))
					{
						FirePropertyChanged("CustomizedViewTypePathId");
					}
				}
			}
		}

		/// <summary>
		/// Name is the key that links related properties across the dialog: sort index, sort order,
		/// date-time format and Position are matched by it.
		/// </summary>
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				if (!(this._name == value))
				{
					this._name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public string NavigationPath
		{
			get
			{
				return this._navigationPath;
			}
			set
			{
				if (!(this._navigationPath == value))
				{
					this._navigationPath = value;
					Validate();
					FirePropertyChanged("NavigationPath");
				}
			}
		}

		public string ViewTypeUuidPath
		{
			get
			{
				return this._viewTypeUuidPath;
			}
			set
			{
				if (!(this._viewTypeUuidPath == value))
				{
					this._viewTypeUuidPath = value;
					Validate();
					FirePropertyChanged("ViewTypeUuidPath");
				}
			}
		}

		/// <summary>
		/// Runs every per-field validator on each change, including those for fields whose setters
		/// do not call Validate. Each validator passes a null message to SetValidationError for its
		/// property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateDisplayName();
			ValidateAttributeUuid();
			ValidateCustomizedAttributeUuid();
			ValidateAttributeKind();
			ValidatePosition();
			ValidateStereoTypePropertyTypeId();
			ValidateCustomizedViewTypePathUuid();
			ValidateCustomizedViewTypePathCustomizedPathUuid();
			ValidateCustomizedViewTypePathId();
			ValidateName();
			ValidateNavigationPath();
			ValidateViewTypeUuidPath();
			ValidateViewTypePathUuid();
			ValidateSortIndex();
			ValidateSortOrder();
			ValidateLocalizationKey();
			ValidateContextElementFullName();
			ValidateNavigationLocalizationKeys();
			ValidateLocalizedNavigationPath();
			ValidateLocalizedName();
			ValidateDateTimeFormat();
			ValidateCanSetDateTimeFormat();
			ValidateIsDateTimeFormatDefault();
			ValidateCalculatedPropertyFullTypeName();
		}

		private void ValidateDisplayName()
		{
			string text = null;
			SetValidationError("DisplayName", text);
		}

		private void ValidateAttributeUuid()
		{
			string text = null;
			SetValidationError("AttributeUuid", text);
		}

		private void ValidateCustomizedAttributeUuid()
		{
			string text = null;
			SetValidationError("CustomizedAttributeUuid", text);
		}

		private void ValidateAttributeKind()
		{
			string text = null;
			SetValidationError("AttributeKind", text);
		}

		private void ValidatePosition()
		{
			string text = null;
			SetValidationError("Position", text);
		}

		private void ValidateStereoTypePropertyTypeId()
		{
			string text = null;
			SetValidationError("StereoTypePropertyTypeId", text);
		}

		private void ValidateCustomizedViewTypePathUuid()
		{
			string text = null;
			SetValidationError("CustomizedViewTypePathUuid", text);
		}

		private void ValidateCustomizedViewTypePathCustomizedPathUuid()
		{
			string text = null;
			SetValidationError("CustomizedViewTypePathCustomizedPathUuid", text);
		}

		private void ValidateCustomizedViewTypePathId()
		{
			string text = null;
			SetValidationError("CustomizedViewTypePathId", text);
		}

		private void ValidateName()
		{
			string text = null;
			SetValidationError("Name", text);
		}

		private void ValidateNavigationPath()
		{
			string text = null;
			SetValidationError("NavigationPath", text);
		}

		private void ValidateViewTypeUuidPath()
		{
			string text = null;
			SetValidationError("ViewTypeUuidPath", text);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if the base class passes any other ViewData
			// type.
			CustomizedViewTypePropertyViewData customizedViewTypePropertyViewData = (CustomizedViewTypePropertyViewData)viewData;
			DisplayName = customizedViewTypePropertyViewData.DisplayName;
			AttributeUuid = customizedViewTypePropertyViewData.AttributeUuid;
			CustomizedAttributeUuid = customizedViewTypePropertyViewData.CustomizedAttributeUuid;
			AttributeKind = customizedViewTypePropertyViewData.AttributeKind;
			// Going through the setter means loading Position can also push it to same-named
			// siblings when the propagation conditions in the Position setter hold.
			Position = customizedViewTypePropertyViewData.Position;
			StereoTypePropertyTypeId = customizedViewTypePropertyViewData.StereoTypePropertyTypeId;
			CustomizedViewTypePathUuid = customizedViewTypePropertyViewData.CustomizedViewTypePathUuid;
			CustomizedViewTypePathCustomizedPathUuid = customizedViewTypePropertyViewData.CustomizedViewTypePathCustomizedPathUuid;
			CustomizedViewTypePathId = customizedViewTypePropertyViewData.CustomizedViewTypePathId;
			Name = customizedViewTypePropertyViewData.Name;
			NavigationPath = customizedViewTypePropertyViewData.NavigationPath;
			ViewTypeUuidPath = customizedViewTypePropertyViewData.ViewTypeUuidPath;
			ViewTypePathUuid = customizedViewTypePropertyViewData.ViewTypePathUuid;
			SortIndex = customizedViewTypePropertyViewData.SortIndex;
			SortOrder = customizedViewTypePropertyViewData.SortOrder;
			LocalizationKey = customizedViewTypePropertyViewData.LocalizationKey;
			ContextElementFullName = customizedViewTypePropertyViewData.ContextElementFullName;
			NavigationLocalizationKeys = customizedViewTypePropertyViewData.NavigationLocalizationKeys;
			DateTimeFormat = customizedViewTypePropertyViewData.DateTimeFormat;
			CalculatedPropertyFullTypeName = customizedViewTypePropertyViewData.CalculatedPropertyFullTypeName;
			// Must run last, because it reads Name, LocalizationKey, NavigationPath and
			// NavigationLocalizationKeys, which are assigned above.
			LocalizeProperties();
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Only the fields below are written back. Name, NavigationPath, LocalizationKey,
			// ContextElementFullName, NavigationLocalizationKeys, the localized texts and the two
			// date-time flags are not copied to the view data.
			CustomizedViewTypePropertyViewData customizedViewTypePropertyViewData = (CustomizedViewTypePropertyViewData)viewData;
			customizedViewTypePropertyViewData.DisplayName = DisplayName;
			customizedViewTypePropertyViewData.AttributeUuid = AttributeUuid;
			customizedViewTypePropertyViewData.CustomizedAttributeUuid = CustomizedAttributeUuid;
			customizedViewTypePropertyViewData.AttributeKind = AttributeKind;
			customizedViewTypePropertyViewData.Position = Position;
			customizedViewTypePropertyViewData.StereoTypePropertyTypeId = StereoTypePropertyTypeId;
			customizedViewTypePropertyViewData.CustomizedViewTypePathUuid = CustomizedViewTypePathUuid;
			customizedViewTypePropertyViewData.CustomizedViewTypePathCustomizedPathUuid = CustomizedViewTypePathCustomizedPathUuid;
			customizedViewTypePropertyViewData.CustomizedViewTypePathId = CustomizedViewTypePathId;
			customizedViewTypePropertyViewData.SortIndex = SortIndex;
			customizedViewTypePropertyViewData.SortOrder = SortOrder;
			customizedViewTypePropertyViewData.DateTimeFormat = DateTimeFormat;
			customizedViewTypePropertyViewData.CalculatedPropertyFullTypeName = CalculatedPropertyFullTypeName;
			customizedViewTypePropertyViewData.ViewTypeUuidPath = ViewTypeUuidPath;
			customizedViewTypePropertyViewData.ViewTypePathUuid = ViewTypePathUuid;
		}

		/// <summary>
		/// An iterator that yields the base EntityId and the two referenced ids in that order,
		/// skipping any that are null. It is evaluated lazily, each time it is enumerated.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypePropertyTypeId != null)
			{
				yield return StereoTypePropertyTypeId;
			}
			if (CustomizedViewTypePathId != null)
			{
				yield return CustomizedViewTypePathId;
			}
		}

		public Guid? ViewTypePathUuid
		{
			get
			{
				return this._viewTypePathUuid;
			}
			set
			{
				Guid? viewTypePathUuid = this._viewTypePathUuid;
				Guid? obj = value;
				// Same null-aware comparison as AttributeUuid: a change is detected when exactly
				// one side is null, or both have values that differ.
				if ((viewTypePathUuid.HasValue == obj.HasValue) ? (viewTypePathUuid.HasValue && viewTypePathUuid.GetValueOrDefault() != obj.GetValueOrDefault()) : true)
				{
					this._viewTypePathUuid = value;
					Validate();
					FirePropertyChanged("ViewTypePathUuid");
				}
			}
		}

		private void ValidateViewTypePathUuid()
		{
			string text = null;
			SetValidationError("ViewTypePathUuid", text);
		}

		public long? SortIndex
		{
			get
			{
				return this._sortIndex;
			}
			set
			{
				long? sortIndex = this._sortIndex;
				long? obj = value;
				// Detects a change when either the value or its presence differs; for example,
				// null to 0 counts as a change even though GetValueOrDefault is 0 on both sides.
				if (!(sortIndex.GetValueOrDefault() == obj.GetValueOrDefault() && sortIndex.HasValue == obj.HasValue))
				{
					long? sortIndex2 = this._sortIndex;
					this._sortIndex = value;
					// SortingEnabled is notified only when the index gains or loses a value. For
					// example, null to 2 or 2 to null notifies it, while 2 to 5 does not.
					if (!sortIndex2.HasValue || !value.HasValue)
					{
						FirePropertyChanged("SortingEnabled");
					}
					Validate();
					FirePropertyChanged("SortIndex");
				}
			}
		}

		/// <summary>
		/// Returns the SortIndex of the first property in the dialog with the same Name that has an
		/// index set; this may be this property itself. Returns null when there is no parent dialog
		/// or no such property.
		/// </summary>
		public long? SortIndexFromRelatedProperty
		{
			get
			{
				CustomizedViewTypeDialogModel customizedViewTypeDialogModel = TryFindParentDialog();
				if (customizedViewTypeDialogModel == null)
				{
					return null;
				}
				CustomizedViewTypePropertyViewModel customizedViewTypePropertyViewModel = customizedViewTypeDialogModel.GetAllProperties().FirstOrDefault((CustomizedViewTypePropertyViewModel prop) => prop.SortIndex.HasValue && prop.Name == Name);
				if (customizedViewTypePropertyViewModel != null)
				{
					return customizedViewTypePropertyViewModel.SortIndex;
				}
				return null;
			}
		}

		public SortOrderKind SortOrder
		{
			get
			{
				return this._sortOrder;
			}
			set
			{
				if (this._sortOrder != value)
				{
					this._sortOrder = value;
					Validate();
					FirePropertyChanged("SortOrder");
				}
			}
		}

		/// <summary>
		/// Uses the same lookup as SortIndexFromRelatedProperty but returns that property's
		/// SortOrder; it is null in the same cases.
		/// </summary>
		public SortOrderKind? SortOrderFromRelatedProperty
		{
			get
			{
				CustomizedViewTypeDialogModel customizedViewTypeDialogModel = TryFindParentDialog();
				if (customizedViewTypeDialogModel == null)
				{
					return null;
				}
				CustomizedViewTypePropertyViewModel customizedViewTypePropertyViewModel = customizedViewTypeDialogModel.GetAllProperties().FirstOrDefault((CustomizedViewTypePropertyViewModel prop) => prop.SortIndex.HasValue && prop.Name == Name);
				if (customizedViewTypePropertyViewModel != null)
				{
					return customizedViewTypePropertyViewModel.SortOrder;
				}
				return null;
			}
		}

		/// <summary>
		/// Raises the three sort-related notifications for this property. If this property has its
		/// own SortIndex, it also forwards the call to same-named properties that have none. Those
		/// recipients return right after notifying, because their own SortIndex is null, so the
		/// forwarding is one level deep.
		/// </summary>
		internal void SortingFromRelatedPropertyChanged()
		{
			FirePropertyChanged("SortingEnabled");
			FirePropertyChanged("SortIndexFromRelatedProperty");
			FirePropertyChanged("SortOrderFromRelatedProperty");
			if (!SortIndex.HasValue)
			{
				return;
			}
			CustomizedViewTypeDialogModel customizedViewTypeDialogModel = TryFindParentDialog();
			if (customizedViewTypeDialogModel == null)
			{
				return;
			}
			// The query excludes this instance, and it selects only properties without a
			// SortIndex, so the recursive call cannot loop back here.
			foreach (CustomizedViewTypePropertyViewModel item in from prop in customizedViewTypeDialogModel.GetAllProperties()
				where !prop.SortIndex.HasValue && prop.Name == Name && prop != this
				select prop)
			{
				item.SortingFromRelatedPropertyChanged();
			}
		}

		/// <summary>
		/// Raises only the notifications, without forwarding to same-named properties, unlike
		/// SortingFromRelatedPropertyChanged.
		/// </summary>
		public void SortingPropertyChanged()
		{
			FirePropertyChanged("SortingEnabled");
			FirePropertyChanged("SortIndexFromRelatedProperty");
			FirePropertyChanged("SortOrderFromRelatedProperty");
		}

		private void ValidateSortIndex()
		{
			string text = null;
			SetValidationError("SortIndex", text);
		}

		private void ValidateSortOrder()
		{
			string text = null;
			SetValidationError("SortOrder", text);
		}

		public string LocalizationKey
		{
			get
			{
				return this._localizationKey;
			}
			set
			{
				if (!(this._localizationKey == value))
				{
					this._localizationKey = value;
					Validate();
					FirePropertyChanged("LocalizationKey");
				}
			}
		}

		public string ContextElementFullName
		{
			get
			{
				return this._contextElementFullName;
			}
			set
			{
				if (!(this._contextElementFullName == value))
				{
					this._contextElementFullName = value;
					Validate();
					FirePropertyChanged("ContextElementFullName");
				}
			}
		}

		public List<LocalizationKeyInfo> NavigationLocalizationKeys
		{
			get
			{
				return this._navigationLocalizationKeys;
			}
			set
			{
				// Reference comparison: assigning a new list with equal contents still notifies
				// and validates.
				if (this._navigationLocalizationKeys != value)
				{
					this._navigationLocalizationKeys = value;
					Validate();
					FirePropertyChanged("NavigationLocalizationKeys");
				}
			}
		}

		private void ValidateLocalizationKey()
		{
			string text = null;
			SetValidationError("LocalizationKey", text);
		}

		private void ValidateContextElementFullName()
		{
			string text = null;
			SetValidationError("ContextElementFullName", text);
		}

		private void ValidateNavigationLocalizationKeys()
		{
			string text = null;
			SetValidationError("NavigationLocalizationKeys", text);
		}

		public string LocalizedNavigationPath
		{
			get
			{
				return this._localizedNavigationPath;
			}
			// The localized texts are derived by LocalizeProperties, so this setter and
			// LocalizedName's only notify and do not call Validate.
			set
			{
				if (!(this._localizedNavigationPath == value))
				{
					this._localizedNavigationPath = value;
					FirePropertyChanged("LocalizedNavigationPath");
				}
			}
		}

		public string LocalizedName
		{
			get
			{
				return this._localizedName;
			}
			set
			{
				if (!(this._localizedName == value))
				{
					this._localizedName = value;
					FirePropertyChanged("LocalizedName");
				}
			}
		}

		/// <summary>
		/// True when this property has its own SortIndex. Without a parent dialog, it depends only
		/// on that index. Otherwise it is also true when any same-named property in the dialog has
		/// an index. For example, a property with no index is enabled if a sibling with the same
		/// Name has index 1.
		/// </summary>
		public bool SortingEnabled
		{
			get
			{
				CustomizedViewTypeDialogModel customizedViewTypeDialogModel = TryFindParentDialog();
				if (customizedViewTypeDialogModel == null)
				{
					return this._sortIndex.HasValue;
				}
				if (!this._sortIndex.HasValue)
				{
					return customizedViewTypeDialogModel.GetAllProperties().Any((CustomizedViewTypePropertyViewModel prop) => prop.SortIndex.HasValue && prop.Name == Name);
				}
				return true;
			}
		}

		private void ValidateLocalizedNavigationPath()
		{
			string text = null;
			SetValidationError("LocalizedNavigationPath", text);
		}

		private void ValidateLocalizedName()
		{
			string text = null;
			SetValidationError("LocalizedName", text);
		}

		/// <summary>
		/// Uses extension methods from the CoreViewModels extensions namespace. The name is
		/// resolved from LocalizationKey, with Name passed alongside it. The navigation path is
		/// built from NavigationLocalizationKeys and NavigationPath, with "." passed as the
		/// separator.
		/// </summary>
		internal void LocalizeProperties()
		{
			LocalizedName = LocalizationKey.GetLocalizedString(Name);
			LocalizedNavigationPath = NavigationLocalizationKeys.GetLocalizedNavigationPath(NavigationPath, ".");
		}

		/// <summary>
		/// Walks the ParentViewModel chain upward and returns the nearest ancestor that is a
		/// CustomizedViewTypeDialogModel, or null when there is none. The dialog lookups above all
		/// depend on it.
		/// </summary>
		internal CustomizedViewTypeDialogModel TryFindParentDialog()
		{
			ViewModel viewModel = base.ParentViewModel;
			while (viewModel != null)
			{
				if (viewModel is CustomizedViewTypeDialogModel result)
				{
					return result;
				}
				viewModel = viewModel.ParentViewModel;
			}
			return null;
		}

		public DateTimeFormat DateTimeFormat
		{
			get
			{
				return this._dateTimeFormat;
			}
			set
			{
				if (this._dateTimeFormat != value)
				{
					this._dateTimeFormat = value;
					Validate();
					FirePropertyChanged("DateTimeFormat");
				}
			}
		}

		private void ValidateDateTimeFormat()
		{
			string text = null;
			SetValidationError("DateTimeFormat", text);
		}

		public bool CanSetDateTimeFormat
		{
			get
			{
				return this._canSetDateTimeFormat;
			}
			set
			{
				if (this._canSetDateTimeFormat != value)
				{
					this._canSetDateTimeFormat = value;
					FirePropertyChanged("CanSetDateTimeFormat");
				}
			}
		}

		public bool IsDateTimeFormatDefault
		{
			get
			{
				return this._isDateTimeFormatDefault;
			}
			set
			{
				if (this._isDateTimeFormatDefault != value)
				{
					this._isDateTimeFormatDefault = value;
					FirePropertyChanged("IsDateTimeFormatDefault");
				}
			}
		}

		/// <summary>
		/// Sets up the date-time options for this property from its context property. When
		/// silentInit is true, the two flags are written to their fields without notifications, but
		/// a DateTimeFormat assigned by setDefaultProperty still goes through its notifying setter.
		/// </summary>
		internal void InitDateTimeFormat(ViewTypePropertyViewModel contextProperty, bool silentInit, bool setDefaultProperty)
		{
			// A missing context property or a non-DateTime kind disables the format choice. In the
			// silent case, only _canSetDateTimeFormat is written, and _isDateTimeFormatDefault
			// keeps its previous value.
			if (contextProperty == null || contextProperty.PropertyTypeKind != DateTimePropertyTypeAsString)
			{
				if (silentInit)
				{
					this._canSetDateTimeFormat = false;
				}
				else
				{
					CanSetDateTimeFormat = false;
				}
			}
			else
			{
				if (setDefaultProperty)
				{
					bool flag = true;
					CustomizedViewTypeDialogModel customizedViewTypeDialogModel = TryFindParentDialog();
					if (customizedViewTypeDialogModel != null)
					{
						// Takes the format from the first other property with the same Name that
						// can already set one. A different CustomizedAttributeUuid excludes this
						// instance, so properties with the same Name start with a matching format.
						CustomizedViewTypePropertyViewModel customizedViewTypePropertyViewModel = customizedViewTypeDialogModel.GetAllProperties().FirstOrDefault((CustomizedViewTypePropertyViewModel prop) => prop.CanSetDateTimeFormat && prop.Name == Name && prop.CustomizedAttributeUuid != CustomizedAttributeUuid);
						if (customizedViewTypePropertyViewModel != null)
						{
							DateTimeFormat = customizedViewTypePropertyViewModel.DateTimeFormat;
							flag = false;
						}
					}
					if (flag)
					{
						// With no such property, or no parent dialog, the default is
						// DateTimeFormat.Date.
						DateTimeFormat = DateTimeFormat.Date;
					}
				}
				if (silentInit)
				{
					this._canSetDateTimeFormat = true;
					// IsDateTimeFormatDefault means exactly that the current format equals
					// DateTimeFormat.Date. For example, a format copied from a sibling that is not
					// Date leaves it false.
					this._isDateTimeFormatDefault = DateTimeFormat == DateTimeFormat.Date;
				}
				else
				{
					CanSetDateTimeFormat = true;
					IsDateTimeFormatDefault = DateTimeFormat == DateTimeFormat.Date;
				}
			}
		}

		private void ValidateCanSetDateTimeFormat()
		{
			string text = null;
			SetValidationError("CanSetDateTimeFormat", text);
		}

		private void ValidateIsDateTimeFormatDefault()
		{
			string text = null;
			SetValidationError("IsDateTimeFormatDefault", text);
		}

		public string CalculatedPropertyFullTypeName
		{
			get
			{
				return this._calculatedPropertyFullTypeName;
			}
			set
			{
				if (!(this._calculatedPropertyFullTypeName == value))
				{
					this._calculatedPropertyFullTypeName = value;
					Validate();
					FirePropertyChanged("CalculatedPropertyFullTypeName");
				}
			}
		}

		private void ValidateCalculatedPropertyFullTypeName()
		{
			string text = null;
			SetValidationError("CalculatedPropertyFullTypeName", text);
		}

		public CustomizedViewTypePropertyViewModel()
		{
		}
	}
}
