/*
 * Presents one attribute of an extension schema entity for display and check-box selection: its
 * name, type, enum values, localization key and a set of flags. Every settable property stores the
 * new value in its backing field, re-runs Validate and then raises a change notification. A setter
 * does none of that when the new value equals the old one. CopyFromViewData and CopyToViewData
 * move all eleven stored values between this object and its ExtensionSchemaAttributeViewData. When
 * the check box changes, SetIsChecked can pass the change up to a parent
 * ExtensionSchemaEntityViewModel so that parent re-checks its own check state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(ExtensionSchemaAttributeViewData))]
	public class ExtensionSchemaAttributeViewModel : ValidatingViewModel
	{
		#region Instance Variables

		#endregion Instance Variables

		#region Constructor

		public ExtensionSchemaAttributeViewModel()
		{
		}

		#endregion Constructor

		#region ViewModel Properties

		public bool CanBeEditableAttribute
		{
			get { return _canBeEditableAttribute; }
			set
			{
				// The early return means a repeated assignment of the same value, such as a reload
				// of unchanged view data, neither re-validates nor raises a notification.
				if (_canBeEditableAttribute == value)
					return;

				var oldValue = _canBeEditableAttribute;
				_canBeEditableAttribute = value;

				Validate();
				FirePropertyChanged(nameof(CanBeEditableAttribute));
			}
		}

		public bool CanBeRequiredAttribute
		{
			get { return _canBeRequiredAttribute; }
			set
			{
				if (_canBeRequiredAttribute == value)
					return;

				var oldValue = _canBeRequiredAttribute;
				_canBeRequiredAttribute = value;

				Validate();
				FirePropertyChanged(nameof(CanBeRequiredAttribute));
			}
		}

		public string DisplayEnumValues
		{
			// Joins the enum values with a comma and a space, so the values Low, Medium and High
			// become "Low, Medium, High".
			get { return string.Join(", ",EnumValues); }
		}

		public string DisplayName
		{
			get
			{
				// Keeps only the text after the last dot, so System.Int32 becomes Int32; a name
				// with no dot is used whole.
				var type = TypeAsString.Contains(".") ? TypeAsString.Split('.').LastOrDefault() : TypeAsString;
				// Any non-empty enum list overrides the type, so an attribute typed System.String
				// with the values A and B is mapped as Enum.
				if (EnumValues != null && EnumValues.Any())
				{
					type = "Enum";
				}

				// The result reads like "Amount : [x]", where x is whatever the schema service
				// maps the short type name to.
				return $"{LocalizedName} : [{JsonSchemaService.MapSystemTypeToSchemaType(type)}]";
			}
		}

		public List<string> EnumValues
		{
			get { return _enumValues; }
			set
			{
				// Lists are compared by reference, so assigning a new list with the same items
				// still re-validates and notifies.
				if (_enumValues == value)
					return;

				var oldValue = _enumValues;
				_enumValues = value;

				Validate();
				FirePropertyChanged(nameof(EnumValues));
			}
		}

	    /// <summary>
	    /// Constant true; it has no setter and never raises a notification.
	    /// </summary>
	    public bool IsAttribute => true;

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				if (_isChecked == value)
					return;

				var oldValue = _isChecked;
				_isChecked = value;

				Validate();
				FirePropertyChanged(nameof(IsChecked));
			}
		}

		public bool IsReadOnlyAttribute
		{
			get { return _isReadOnlyAttribute; }
			set
			{
				if (_isReadOnlyAttribute == value)
					return;

				var oldValue = _isReadOnlyAttribute;
				_isReadOnlyAttribute = value;

				Validate();
				FirePropertyChanged(nameof(IsReadOnlyAttribute));
			}
		}

		public bool IsRequiredAttribute
		{
			get { return _isRequiredAttribute; }
			set
			{
				if (_isRequiredAttribute == value)
					return;

				var oldValue = _isRequiredAttribute;
				_isRequiredAttribute = value;

				Validate();
				FirePropertyChanged(nameof(IsRequiredAttribute));
			}
		}

		public bool IsTempIdAttribute
		{
			get { return _isTempIdAttribute; }
			set
			{
				if (_isTempIdAttribute == value)
					return;

				var oldValue = _isTempIdAttribute;
				_isTempIdAttribute = value;

				Validate();
				FirePropertyChanged(nameof(IsTempIdAttribute));
			}
		}

		public bool IsTempRefIdAttribute
		{
			get { return _isTempRefIdAttribute; }
			set
			{
				if (_isTempRefIdAttribute == value)
					return;

				var oldValue = _isTempRefIdAttribute;
				_isTempRefIdAttribute = value;

				Validate();
				FirePropertyChanged(nameof(IsTempRefIdAttribute));
			}
		}

		public string LocalizedName
		{
			get
			{
				var localizedName = LocalizationManager.Instance.LocalizeString(LocalizationKey, false, false, false);
				// A lookup counts as a translation only when it is non-empty and differs from the
				// key itself; a result that just echoes the key falls back to Name.
				return !string.IsNullOrEmpty(localizedName) && !localizedName.Equals(LocalizationKey)
					? localizedName
					: Name;
			}
		}

		public string LocalizationKey
		{
			get { return _localizationKey; }
			set
			{
				if (_localizationKey == value)
					return;

				var oldValue = _localizationKey;
				_localizationKey = value;

				Validate();
				FirePropertyChanged(nameof(LocalizationKey));
			}
		}

	    public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value)
					return;

				var oldValue = _name;
				_name = value;

				Validate();
				FirePropertyChanged(nameof(Name));
			}
		}

		public string TypeAsString
		{
			get { return _typeAsString; }
			set
			{
				if (_typeAsString == value)
					return;

				var oldValue = _typeAsString;
				_typeAsString = value;

				Validate();
				FirePropertyChanged(nameof(TypeAsString));
			}
		}



		#endregion ViewModel Properties

		#region ViewData management

		/// <summary>
		/// Assigns through the property setters, so each value that differs from the current one
		/// re-runs the full Validate and raises its own notification; one copy can trigger up to
		/// eleven validations.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ExtensionSchemaAttributeViewData)viewData;

			Name = data.Name;
			IsChecked = data.IsChecked;
			TypeAsString = data.TypeAsString;
			IsReadOnlyAttribute = data.IsReadOnlyAttribute;
			IsRequiredAttribute = data.IsRequiredAttribute;
			EnumValues = data.EnumValues;
			LocalizationKey = data.LocalizationKey;
			CanBeEditableAttribute = data.CanBeEditableAttribute;
			CanBeRequiredAttribute = data.CanBeRequiredAttribute;
		    IsTempIdAttribute = data.IsTempIdAttribute;
		    IsTempRefIdAttribute = data.IsTempRefIdAttribute;
		}

		/// <summary>
		/// The cast requires an ExtensionSchemaAttributeViewData; a view data of any other type
		/// throws InvalidCastException before anything is written.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ExtensionSchemaAttributeViewData)viewData;

			data.Name = Name;
			data.IsChecked = IsChecked;
			data.TypeAsString = TypeAsString;
			data.IsReadOnlyAttribute = IsReadOnlyAttribute;
			data.IsRequiredAttribute = IsRequiredAttribute;
			data.EnumValues = EnumValues;
			data.LocalizationKey = LocalizationKey;
			data.CanBeEditableAttribute = CanBeEditableAttribute;
			data.CanBeRequiredAttribute = CanBeRequiredAttribute;
		    data.IsTempIdAttribute = IsTempIdAttribute;
		    data.IsTempRefIdAttribute = IsTempRefIdAttribute;
		}

		#endregion ViewData management

		#region Observed object management

		/// <summary>
		/// Yields this view model's own entity id, or an empty sequence when it has none.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion Observed object management

		#region Validation

		/// <summary>
		/// Runs the eleven per-property validators in a fixed order; each one passes a null message
		/// for its property, so none of these rules produces an error text.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateIsChecked();
			ValidateTypeAsString();
			ValidateIsReadOnlyAttribute();
			ValidateIsRequiredAttribute();
			ValidateEnumValues();
			ValidateLocalizationKey();
			ValidateCanBeEditableAttribute();
			ValidateCanBeRequiredAttribute();
		    ValidateIsTempIdAttribute();
		    ValidateIsTempRefIdAttribute();
        }

		void ValidateCanBeEditableAttribute()
		{
			string message = null;
			SetValidationError(nameof(CanBeEditableAttribute), message);
		}

        void ValidateCanBeRequiredAttribute()
		{
			string message = null;
			SetValidationError(nameof(CanBeRequiredAttribute), message);
		}

		void ValidateEnumValues()
		{
			string message = null;
			SetValidationError(nameof(EnumValues), message);
		}

		void ValidateIsChecked()
		{
			string message = null;
			SetValidationError(nameof(IsChecked), message);
		}

		void ValidateIsReadOnlyAttribute()
		{
			string message = null;
			SetValidationError(nameof(IsReadOnlyAttribute), message);
		}

		void ValidateIsRequiredAttribute()
		{
			string message = null;
			SetValidationError(nameof(IsRequiredAttribute), message);
		}

	    void ValidateIsTempIdAttribute()
	    {
	        string message = null;
	        SetValidationError(nameof(IsTempIdAttribute), message);
	    }

	    void ValidateIsTempRefIdAttribute()
	    {
	        string message = null;
	        SetValidationError(nameof(IsTempRefIdAttribute), message);
	    }

	    void ValidateLocalizationKey()
		{
			string message = null;
			SetValidationError(nameof(LocalizationKey), message);
		}

		void ValidateName()
		{
			string message = null;
			SetValidationError(nameof(Name), message);
		}

		void ValidateTypeAsString()
		{
			string message = null;
			SetValidationError(nameof(TypeAsString), message);
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Backing fields for the properties above; they hold false or null until a setter or
		/// CopyFromViewData fills them.
		/// </summary>
		bool _canBeEditableAttribute;
		bool _canBeRequiredAttribute;
		List<string> _enumValues;
		bool _isChecked;
		bool _isReadOnlyAttribute;
		bool _isRequiredAttribute;
	    bool _isTempIdAttribute;
	    bool _isTempRefIdAttribute;
		string _localizationKey;
		string _name;
		string _typeAsString;

	    #endregion Private Fields

	    #region Local interface

	    /// <summary>
	    /// IsChecked goes through its setter, so an unchanged value raises nothing, but the parent
	    /// update below still runs whenever updateParent is true.
	    /// </summary>
	    public void SetIsChecked(bool value, bool updateParent)
	    {
	        IsChecked = value;
	        if (updateParent) // required when checkbox has been changed and we need to update the check state of the parent
	            UpdateParentCheckState();
	    }

		#region Private methods

	    /// <summary>
	    /// Does nothing unless the parent is an ExtensionSchemaEntityViewModel; otherwise it calls
	    /// that parent's VerifyCheckState first and its InitCheckedReferenceableSubSchemasDeep
	    /// second.
	    /// </summary>
	    void UpdateParentCheckState()
	    {
	        if (ParentViewModel is ExtensionSchemaEntityViewModel entity)
	        {
	            entity.VerifyCheckState();
	            entity.InitCheckedReferenceableSubSchemasDeep();
	        }
	    }

	    #endregion Private methods

		#endregion Local interface
	}
}
