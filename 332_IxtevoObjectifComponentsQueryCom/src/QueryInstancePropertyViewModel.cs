/*
 * Holds one property row of a query instance and mirrors it to and from
 * QueryInstancePropertyViewData. Each public setter returns early on an unchanged value, reruns
 * Validate across every property and then raises the change event. EntityId setters store every
 * value but raise the event only when the id differs ignoring version. CopyFromViewData fills the
 * fields through those setters, derives IsDateTimeFormatDefault and then builds the localized
 * strings, which read the values just loaded. InitDateTimeFormat is called separately with a
 * context property and decides whether a date/time format applies; in silent mode it writes
 * backing fields without raising events.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	/// <summary>
	/// Binds this view model to QueryInstancePropertyViewData, the type that CopyFromViewData and
	/// CopyToViewData cast their argument to.
	/// </summary>
	[ViewModel(typeof(QueryInstancePropertyViewData))]
	public class QueryInstancePropertyViewModel : ValidatingViewModel
	{
		private string _displayName;
		private QueryPropertyKind _propertyKind;
		private string _name;
		private long _position;
		private EntityId _queryJoinId;
		private EntityId _queryTypeId;
		private EntityId _elementPositionId;
		private string _navigationPath;
		/// <summary>
		/// Null means the property takes no part in sorting; SortingEnabled is derived from whether
		/// this has a value.
		/// </summary>
		private long? _sortIndex;
		private SortOrderKind _sortOrder;
		private string _declaringTypeFullName;
		/// <summary>
		/// Kept as the list instance that was passed in; the setter compares by reference, not by
		/// contents.
		/// </summary>
		private List<LocalizationKeyInfo> _navigationLocalizationKeys;
		private DateTimeFormat _dateTimeFormat;
		/// <summary>
		/// The two flags below are set by InitDateTimeFormat and by CopyFromViewData; their setters
		/// do not run Validate.
		/// </summary>
		private bool _canSetDateTimeFormat;
		private bool _isDateTimeFormatDefault;

		public QueryInstancePropertyViewModel()
		{
		}
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				// A string compare with ==, so only a different value goes on to validation and
				// notification.
				if (_displayName == value)
				{
					return;
				}
				string oldValue = _displayName;
				
				_displayName = value;
				// Validation runs before the event, so a handler reacting to the change reads
				// error state that has already been recomputed.
				Validate();
				FirePropertyChanged(nameof(DisplayName));
			}
		}

		public QueryPropertyKind PropertyKind
		{
			get
			{
				return _propertyKind;
			}
			set
			{
				if (_propertyKind == value)
				{
					return;
				}
				QueryPropertyKind oldValue = _propertyKind;
				
				_propertyKind = value;
				Validate();
				FirePropertyChanged(nameof(PropertyKind));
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
				if (_name == value)
				{
					return;
				}
				string oldValue = _name;
				
				_name = value;
				Validate();
				FirePropertyChanged(nameof(Name));
			}
		}

		public long Position
		{
			get
			{
				return _position;
			}
			set
			{
				if (_position == value)
				{
					return;
				}
				long oldValue = _position;
				
				_position = value;
				Validate();
				FirePropertyChanged(nameof(Position));
			}
		}

		public EntityId QueryJoinId
		{
			get
			{
				return _queryJoinId;
			}
			set
			{
				// The new id is stored and validated even when the event is later suppressed.
				EntityId previousValue = _queryJoinId;
				_queryJoinId = value;
				Validate();
				
				// Fires for null to id, or for an id whose identity differs; the same id with only
				// a newer version is stored silently.
				if ((previousValue == null && _queryJoinId != null) || (previousValue != null && !previousValue.EqualsIgnoreVersion(_queryJoinId)))
				{
					FirePropertyChanged(nameof(QueryJoinId));
				}
			}
		}

		public EntityId QueryTypeId
		{
			get
			{
				return _queryTypeId;
			}
			set
			{
				EntityId previousValue = _queryTypeId;
				_queryTypeId = value;
				Validate();
				
				if ((previousValue == null && _queryTypeId != null) || (previousValue != null && !previousValue.EqualsIgnoreVersion(_queryTypeId)))
				{
					FirePropertyChanged(nameof(QueryTypeId));
				}
			}
		}

		public EntityId ElementPositionId
		{
			get
			{
				return _elementPositionId;
			}
			set
			{
				EntityId previousValue = _elementPositionId;
				_elementPositionId = value;
				Validate();
				
				if ((previousValue == null && _elementPositionId != null) || (previousValue != null && !previousValue.EqualsIgnoreVersion(_elementPositionId)))
				{
					FirePropertyChanged(nameof(ElementPositionId));
				}
			}
		}

		/// <summary>
		/// Runs all seventeen per-property validators, so a change to any one property refreshes
		/// the error entry of every property.
		/// </summary>
		protected override void Validate()
		{
			ValidateDisplayName();
			ValidatePropertyKind();
			ValidateName();
			ValidatePosition();
			ValidateQueryJoinId();
			ValidateQueryTypeId();
			ValidateElementPositionId();
			ValidateNavigationPath();
			ValidateSortIndex();
			ValidateSortOrder();
			ValidateDeclaringTypeFullName();
			ValidateNavigationLocalizationKeys();
			ValidateLocalizedNavigationPath();
			ValidateLocalizedPropertyName();
			ValidateDateTimeFormat();
			ValidateCanSetDateTimeFormat();
			ValidateIsDateTimeFormatDefault();
		}
		
		private void ValidateDisplayName()
		{
			// Each Validate method follows this pattern: it passes a null error under the
			// property's name to SetValidationError.
			string error = null;
			string propertyName = "DisplayName";
			SetValidationError(propertyName, error);
		}
		
		
		private void ValidatePropertyKind()
		{
			string error = null;
			string propertyName = "PropertyKind";
			SetValidationError(propertyName, error);
		}
		
		
		private void ValidateName()
		{
			string error = null;
			string propertyName = "Name";
			SetValidationError(propertyName, error);
		}
		
		
		private void ValidateQueryJoinId()
		{
			string error = null;
			string propertyName = "QueryJoinId";
			SetValidationError(propertyName, error);
		}
		
		private void ValidateQueryTypeId()
		{
			string error = null;
			string propertyName = "QueryTypeId";
			SetValidationError(propertyName, error);
		}
		
		private void ValidateElementPositionId()
		{
			string error = null;
			string propertyName = "ElementPositionId";
			SetValidationError(propertyName, error);
		}
		


		/// <summary>
		/// Assigns through the public setters, so each assignment runs Validate and raises its
		/// change event when the value differs.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
				QueryInstancePropertyViewData data = (QueryInstancePropertyViewData)viewData;
				DisplayName = data.DisplayName;
				PropertyKind = data.PropertyKind;
				Name = data.Name;
				Position = data.Position;
				QueryJoinId = data.QueryJoinId;
				QueryTypeId = data.QueryTypeId;
				ElementPositionId = data.ElementPositionId;
				NavigationPath = data.NavigationPath;
				SortIndex = data.SortIndex;
				SortOrder = data.SortOrder;
				DeclaringTypeFullName = data.DeclaringTypeFullName;
				NavigationLocalizationKeys = data.NavigationLocalizationKeys;
				DateTimeFormat = data.DateTimeFormat;
				// Derived, not copied: e.g. a loaded format of Date gives true, and any other
				// format gives false.
				IsDateTimeFormatDefault = DateTimeFormat == DateTimeFormat.Date;

				// Must come after Name, DeclaringTypeFullName, NavigationPath and
				// NavigationLocalizationKeys are loaded, because it reads them; false keeps the
				// DisplayName that came from the view data.
				SetLocalizationProperties(false);
		}
		
		/// <summary>
		/// Writes back only the editable fields; navigation path, declaring type, localization
		/// keys, localized strings and the date/time flags are not copied into the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (QueryInstancePropertyViewData)viewData;
			data.DisplayName = DisplayName;
			data.PropertyKind = PropertyKind;
			data.Name = Name;
			data.Position = Position;
			data.QueryJoinId = QueryJoinId;
			data.QueryTypeId = QueryTypeId;
			data.ElementPositionId = ElementPositionId;
			data.SortIndex = SortIndex;
			data.SortOrder = SortOrder;
			data.DateTimeFormat = DateTimeFormat;
		}
		
		/// <summary>
		/// Yields the view model's own EntityId first, then the three referenced ids, skipping any
		/// that are null.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
				if (EntityId != null)
				{
					yield return EntityId;
				}
	if (QueryJoinId != null)
				{
					yield return QueryJoinId;
				}
	if (QueryTypeId != null)
				{
					yield return QueryTypeId;
				}
	if (ElementPositionId != null)
				{
					yield return ElementPositionId;
				}
												}

		private void ValidatePosition()
		{
			string error = null;
			string propertyName = "Position";
			SetValidationError(propertyName, error);
		}

		public string NavigationPath
		{
			get
			{
				return _navigationPath;
			}
			set
			{
				if (_navigationPath == value)
				{
					return;
				}
				string oldValue = _navigationPath;
				
				_navigationPath = value;
				Validate();
				FirePropertyChanged(nameof(NavigationPath));
			}
		}

		private void ValidateNavigationPath()
		{
			string error = null;
			string propertyName = "NavigationPath";
			SetValidationError(propertyName, error);
		}

		public long? SortIndex
		{
			get
			{
				return _sortIndex;
			}
			set
			{
				long? previousValue = _sortIndex;
				// Nullable compare: null equals null, and 3 equals 3, so both cases leave without
				// side effects.
				if (previousValue == value)
				{
					return;
				}
				
				_sortIndex = value;
				// SortingEnabled changes only between null and a value: e.g. null to 1 or 2 to
				// null raises it, but 2 to 3 does not.
				if (!previousValue.HasValue || !value.HasValue)
					FirePropertyChanged(nameof(SortingEnabled));
				Validate();
				FirePropertyChanged(nameof(SortIndex));
			}
		}

		public SortOrderKind SortOrder
		{
			get
			{
				return _sortOrder;
			}
			set
			{
				if (_sortOrder == value)
				{
					return;
				}
				SortOrderKind oldValue = _sortOrder;
				
				_sortOrder = value;
				Validate();
				FirePropertyChanged(nameof(SortOrder));
			}
		}

		private void ValidateSortIndex()
		{
			string error = null;
			string propertyName = "SortIndex";
			SetValidationError(propertyName, error);
		}

		private void ValidateSortOrder()
		{
			string error = null;
			string propertyName = "SortOrder";
			SetValidationError(propertyName, error);
		}
		
			/// <summary>
			/// Has no backing field; its change event is raised from the SortIndex setter.
			/// </summary>
			public bool SortingEnabled
			{
				get
				{
					return _sortIndex.HasValue;
				}
			}
			
			


		public string DeclaringTypeFullName
		{
			get
			{
				return _declaringTypeFullName;
			}
			set
			{
				if (_declaringTypeFullName == value)
				{
					return;
				}
				string oldValue = _declaringTypeFullName;
				
				_declaringTypeFullName = value;
				Validate();
				FirePropertyChanged(nameof(DeclaringTypeFullName));
			}
		}

		public List<LocalizationKeyInfo> NavigationLocalizationKeys
		{
			get
			{
				return _navigationLocalizationKeys;
			}
			set
			{
				// Mutating the same list in place raises nothing; assigning a new list with equal
				// contents still validates and notifies.
				if (ReferenceEquals(_navigationLocalizationKeys, value))
				{
					return;
				}
				List<LocalizationKeyInfo> oldValue = _navigationLocalizationKeys;
				
				_navigationLocalizationKeys = value;
				Validate();
				FirePropertyChanged(nameof(NavigationLocalizationKeys));
			}
		}

		private void ValidateDeclaringTypeFullName()
		{
			string error = null;
			string propertyName = "DeclaringTypeFullName";
			SetValidationError(propertyName, error);
		}

		private void ValidateNavigationLocalizationKeys()
		{
			string error = null;
			string propertyName = "NavigationLocalizationKeys";
			SetValidationError(propertyName, error);
		}
		
		/// <summary>
		/// Both localized strings have private setters that raise no change event; they are
		/// assigned only by the SetLocalized methods below.
		/// </summary>
		public string LocalizedNavigationPath { get; private set; }
		
		public string LocalizedPropertyName { get; private set; }

	    /// <summary>
	    /// Computes the navigation path first, then the property name; isNew is passed on to decide
	    /// whether DisplayName is overwritten.
	    /// </summary>
	    internal void SetLocalizationProperties(bool isNew = false)
	    {
		    SetLocalizedNavigationPath();
		    SetLocalizedPropertyName(isNew);
	    }

	    internal void SetLocalizedPropertyName(bool isNew = false)
        {
	        if (string.IsNullOrWhiteSpace(DeclaringTypeFullName))
	        {
		        LocalizedPropertyName = Name;
	        }
	        
	        // Looks up the key "DeclaringTypeFullName|Name", e.g. "Sales.Order|Total", passing
	        // Name as the second argument of GetLocalizedString.
	        LocalizedPropertyName = string.Format("{0}|{1}", DeclaringTypeFullName, Name).GetLocalizedString(Name);

	        // For a new property, a translation that differs from Name becomes the DisplayName
	        // through the setter, which validates and notifies; e.g. "Total" localized to "Grand
	        // total" sets DisplayName to "Grand total".
	        if (isNew && LocalizedPropertyName != Name)
	        {
		        DisplayName = LocalizedPropertyName;
	        }
        }

	    internal void SetLocalizedNavigationPath()
	    {
		    // Delegates to an extension on the key list, giving it the raw NavigationPath.
		    LocalizedNavigationPath = NavigationLocalizationKeys.GetLocalizedNavigationPath(NavigationPath);
	    }

		private void ValidateLocalizedNavigationPath()
		{
			string error = null;
			string propertyName = "LocalizedNavigationPath";
			SetValidationError(propertyName, error);
		}

		private void ValidateLocalizedPropertyName()
		{
			string error = null;
			string propertyName = "LocalizedPropertyName";
			SetValidationError(propertyName, error);
		}

		public DateTimeFormat DateTimeFormat
		{
			get { return _dateTimeFormat; }
			set
			{
				if (_dateTimeFormat == value)
				{
					return;
				}

				DateTimeFormat oldValue = _dateTimeFormat;

				_dateTimeFormat = value;
				Validate();
				FirePropertyChanged(nameof(DateTimeFormat));
			}
		}

		private void ValidateDateTimeFormat()
		{
			string error = null;
			string propertyName = "DateTimeFormat";
			SetValidationError(propertyName, error);
		}

		/// <summary>
		/// Unlike the data properties, this setter and the next skip Validate and only raise the
		/// change event.
		/// </summary>
		public bool CanSetDateTimeFormat
		{
			get { return _canSetDateTimeFormat; }
			set
			{
				if (_canSetDateTimeFormat == value)
				{
					return;
				}

				_canSetDateTimeFormat = value;
				FirePropertyChanged("CanSetDateTimeFormat");
			}
		}

		public bool IsDateTimeFormatDefault
		{
			get { return _isDateTimeFormatDefault; }
			set
			{
				if (_isDateTimeFormatDefault == value)
				{
					return;
				}

				_isDateTimeFormatDefault = value;
				FirePropertyChanged("IsDateTimeFormatDefault");
			}
		}

        /// <summary>
        /// Three cases: a null contextProperty disables format selection; a DateTime property
        /// enables it; any other property type disables it.
        /// </summary>
        internal void InitDateTimeFormat(QueryPropertyViewModel contextProperty, bool silentInit, bool setDefaultProperty)
        {
	        if (contextProperty == null)
	        {
		        // Silent mode writes the backing field, so no change event is raised.
		        if (silentInit)
		        {
			        _canSetDateTimeFormat = false;
			        return;
		        }

		        CanSetDateTimeFormat = false;
		        return;
	        }

	        if (contextProperty.PropertyTypeKind == PropertyTypeKind.DateTime)
	        {
		        // Uses the public DateTimeFormat setter, so this can validate and notify even when
		        // silentInit is true.
		        if (setDefaultProperty)
		        {
			        DateTimeFormat = DateTimeFormat.Date;
		        }

		        if (silentInit)
		        {
			        _canSetDateTimeFormat = true;
			        // Example: setDefaultProperty true and silentInit true leave the format at
			        // Date, with both flags true and no flag events.
			        _isDateTimeFormatDefault = DateTimeFormat == DateTimeFormat.Date;
		        }
		        else
		        {
			        CanSetDateTimeFormat = true;
			        IsDateTimeFormatDefault = DateTimeFormat == DateTimeFormat.Date;
		        }
	        }
	        else
	        {
		        // This branch uses the public setter whatever silentInit is.
		        CanSetDateTimeFormat = false;
	        }
        }

	    private void ValidateCanSetDateTimeFormat()
		{
			string error = null;
			string propertyName = "CanSetDateTimeFormat";
			SetValidationError(propertyName, error);
		}

		private void ValidateIsDateTimeFormatDefault()
		{
			string error = null;
			string propertyName = "IsDateTimeFormatDefault";
			SetValidationError(propertyName, error);
		}

	}
}
