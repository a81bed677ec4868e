/*
 * Wraps one AI assistant item property for binding: a key, one untyped value with typed views over
 * it, a unit type, a large-text format, a property kind, a localization key and a child list of
 * enum choices. CopyFromViewData fills the model from its view data through the public setters,
 * and CopyToViewData writes the same fields and the enum list back. Each field-backed setter
 * reruns Validate and raises PropertyChanged only when the value actually changes. LocalizedName
 * derives display text from LocalizationKey and falls back to Key.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
	[ViewModel(typeof(AiAssistantItemElementPropertyViewData))]
	public class AiAssistantItemElementPropertyViewModel : ValidatingViewModel
	{
		private string _key;
		private object _value;
		private string _relatedUnitType;
		private LargeTextFormat _largeTextFormat;
		private PropertyTypeKind _propertyTypeKind;
		
		public string Key
		{
			get
			{
				return _key;
			}
		
			set
			{
				if (_key != value)
				{
					var oldValue = _key;
					_key = value;
					Validate();
					FirePropertyChanged("Key");
				}
			}
		}
		public object Value
		{
			get
			{
				return _value;
			}
		
			set
			{
				// Value is typed object, so != compares references: assigning a freshly boxed 5
				// over another boxed 5 counts as a change and reruns Validate and notification.
				if (_value != value)
				{
					var oldValue = _value;
					_value = value;
					Validate();
					FirePropertyChanged("Value");
				}
			}
		}
		public bool ValueAsBool
		{
			get
			{
				// The as-cast succeeds only for a boxed bool; null, a number or the string "true"
				// all read as false.
				return (Value as bool?) ?? false;
			}
			set
			{
				// Each typed setter stores through Value, so the change check, Validate and the
				// "Value" notification are shared by all typed views.
				Value = value;
			}
		}
		public DateTime? ValueAsDateTime
		{
			get
			{
				if (Value is DateTime dateTimeValue)
				{
					return dateTimeValue;
				}

				return null;
			}
			set
			{
				Value = value;
			}
		}
		public string ValueAsString
		{
			get
			{
				// Null stays null; any other object yields its ToString text, e.g. a boxed 3.5
				// gives 3.5 in the current culture's number format.
				return Value?.ToString();
			}
			set
			{
				Value = value;
			}
		}
		public double? ValueAsDouble
		{
			get
			{
				// Unboxing as double? needs an exact boxed double, so a stored int 5 or long 5
				// reads as 0, not 5, and null also reads as 0 rather than null.
				return (Value as double?) ?? 0;
			}
			set
			{
				Value = value;
			}
		}
		public long? ValueAsLong
		{
			get
			{
				// Likewise only a boxed long passes; a stored int 7 reads as 0.
				return (Value as long?) ?? 0;
			}
			set
			{
				Value = value;
			}
		}
		public string RelatedUnitType
		{
			get
			{
				return _relatedUnitType;
			}
		
			set
			{
				if (_relatedUnitType != value)
				{
					var oldValue = _relatedUnitType;
					_relatedUnitType = value;
					Validate();
					FirePropertyChanged("RelatedUnitType");
				}
			}
		}
		public LargeTextFormat LargeTextFormat
		{
			get
			{
				return _largeTextFormat;
			}
		
			set
			{
				if (_largeTextFormat != value)
				{
					var oldValue = _largeTextFormat;
					_largeTextFormat = value;
					Validate();
					FirePropertyChanged("LargeTextFormat");
				}
			}
		}
		public PropertyTypeKind PropertyTypeKind
		{
			get
			{
				return _propertyTypeKind;
			}
		
			set
			{
				if (_propertyTypeKind != value)
				{
					var oldValue = _propertyTypeKind;
					_propertyTypeKind = value;
					Validate();
					FirePropertyChanged("PropertyTypeKind");
				}
			}
		}
		
		/// <summary>
		/// Mutable backing list of enum choices; outside code sees it only through the read-only
		/// AvailableEnumValues wrapper and changes it through the Create and Remove methods.
		/// </summary>
		private readonly ViewModelCollection<EnumPropertyValueViewModel> _availableEnumValues = new ViewModelCollection<EnumPropertyValueViewModel>();

		
		public AiAssistantItemElementPropertyViewModel()
		{
			AvailableEnumValues = new ReadOnlyObservableCollection<EnumPropertyValueViewModel>(_availableEnumValues);
		}

		/// <summary>
		/// Runs every per-property check in turn; each one passes a null error to
		/// SetValidationError, so every listed property reads as valid after a pass.
		/// </summary>
		protected override void Validate()
		{
			ValidateKey();
			ValidateValue();
			ValidateRelatedUnitType();
			ValidateLargeTextFormat();
			ValidatePropertyTypeKind();
			ValidateLocalizationKey();
			ValidateAvailableEnumValues();		
			ValidateValueAsBool();
			ValidateValueAsDateTime();
			ValidateValueAsString();
			ValidateValueAsDouble();
			ValidateValueAsLong();
		}
		
		private void ValidateKey()
		{
			string validationError = null;
		
			SetValidationError("Key", validationError);
			
		}
		
		private void ValidateValue()
		{
			string validationError = null;
		
			SetValidationError("Value", validationError);
			
		}
		
		private void ValidateRelatedUnitType()
		{
			string validationError = null;
		
			SetValidationError("RelatedUnitType", validationError);
			
		}
		
		private void ValidateLargeTextFormat()
		{
			string validationError = null;
		
			SetValidationError("LargeTextFormat", validationError);
			
		}
		
		private void ValidatePropertyTypeKind()
		{
			string validationError = null;
		
			SetValidationError("PropertyTypeKind", validationError);
			
		}
		

		
		
		

		
		
		
		
		
		
		

		/// <summary>
		/// Requires an AiAssistantItemElementPropertyViewData: the as-cast gives null for any other
		/// type and the first member access throws. Fields go through the public setters, so each
		/// differing value reruns Validate and raises its change event.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var aiAssistantItemElementPropertyViewData = viewData as AiAssistantItemElementPropertyViewData;
			
			
			Key = aiAssistantItemElementPropertyViewData.Key;
			
			
			
			Value = aiAssistantItemElementPropertyViewData.Value;
			
			
			
			RelatedUnitType = aiAssistantItemElementPropertyViewData.RelatedUnitType;
			
			
			
			LargeTextFormat = aiAssistantItemElementPropertyViewData.LargeTextFormat;
			
			
			
			PropertyTypeKind = aiAssistantItemElementPropertyViewData.PropertyTypeKind;
			
			
			
			LocalizationKey = aiAssistantItemElementPropertyViewData.LocalizationKey;
			
			
			_availableEnumValues.CopyFromViewDataCollection(this, aiAssistantItemElementPropertyViewData.AvailableEnumValues);
			
			
			
		}
		
		/// <summary>
		/// Same cast rule as CopyFromViewData; the enum list is written back as a view-data
		/// collection obtained from the child view models.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var aiAssistantItemElementPropertyViewData = viewData as AiAssistantItemElementPropertyViewData;
			
			
			aiAssistantItemElementPropertyViewData.Key = Key;
			
			
			
			aiAssistantItemElementPropertyViewData.Value = Value;
			
			
			
			aiAssistantItemElementPropertyViewData.RelatedUnitType = RelatedUnitType;
			
			
			
			aiAssistantItemElementPropertyViewData.LargeTextFormat = LargeTextFormat;
			
			
			
			aiAssistantItemElementPropertyViewData.PropertyTypeKind = PropertyTypeKind;
			
			
			
			aiAssistantItemElementPropertyViewData.LocalizationKey = LocalizationKey;
			
			
			aiAssistantItemElementPropertyViewData.AvailableEnumValues = _availableEnumValues.GetViewDataCollection<EnumPropertyValueViewData>();
			
			
			
		}
		
		/// <summary>
		/// Yields this model's EntityId only when it is set, so zero or one entity is observed.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		
		private string _localizationKey;
		
		public string LocalizationKey
		{
			get
			{
				return _localizationKey;
			}
		
			set
			{
				if (_localizationKey != value)
				{
					var oldValue = _localizationKey;
					_localizationKey = value;
					// LocalizedName is derived from this key, so its change is raised here
					// alongside LocalizationKey itself.
					FirePropertyChanged("LocalizedName");
					Validate();
					FirePropertyChanged("LocalizationKey");
				}
			}
		}
		
		
		public ReadOnlyObservableCollection<EnumPropertyValueViewModel> AvailableEnumValues { get; private set; }
		
		/// <summary>
		/// With localInitialization true the child is built here and InitNew gets this EntityId and
		/// this model as parent; otherwise ViewModelService.InitViewModel creates it for this
		/// parent. Either way it is appended to the list and returned.
		/// </summary>
		public EnumPropertyValueViewModel CreateItemInAvailableEnumValues(bool localInitialization)
		{
			EnumPropertyValueViewModel enumPropertyValue;
			
			if (localInitialization)
			{
				enumPropertyValue = new EnumPropertyValueViewModel();
				enumPropertyValue.InitNew(this.EntityId, this);
			}
			else
			{
				enumPropertyValue = ViewModelService.InitViewModel<EnumPropertyValueViewModel>(this);
			}
			
			_availableEnumValues.Add(this, enumPropertyValue);

			return enumPropertyValue;
		}
		
		public void RemoveItemFromAvailableEnumValues(EnumPropertyValueViewModel item)
		{
			_availableEnumValues.Remove(item);
		}
		
		private void ValidateLocalizationKey()
		{
			string validationError = null;
		
			SetValidationError("LocalizationKey", validationError);
			
		}
		
		private void ValidateAvailableEnumValues()
		{
			string validationError = null;
		
			SetValidationError("AvailableEnumValues", validationError);
			
		}
		

		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_availableEnumValues.Cast<ViewModel>());
			return result;
		}
		
		/// <summary>
		/// Routes a child by property name: "AvailableEnumValues" goes into the enum list, any
		/// other name to the base class. Every child, on either path, then gets this model as
		/// parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "AvailableEnumValues":
				    _availableEnumValues.Add((EnumPropertyValueViewModel)childViewModel);
				    break;
			
				default:
				    base.AddChild(childViewModel, propertyName);
				    break;
			}

			childViewModel.SetParentViewModel(this);
		}		
		
		
		private void ValidateValueAsBool()
		{
			string validationError = null;
		
			SetValidationError("ValueAsBool", validationError);
			
		}
		
		private void ValidateValueAsDateTime()
		{
			string validationError = null;
		
			SetValidationError("ValueAsDateTime", validationError);
			
		}
		
		private void ValidateValueAsString()
		{
			string validationError = null;
		
			SetValidationError("ValueAsString", validationError);
			
		}
		
		private void ValidateValueAsDouble()
		{
			string validationError = null;
		
			SetValidationError("ValueAsDouble", validationError);
			
		}
		
		private void ValidateValueAsLong()
		{
			string validationError = null;
		
			SetValidationError("ValueAsLong", validationError);
			
		}
		
		/// <summary>
		/// Call after the UI culture changes so bindings re-read LocalizedName; no stored field
		/// changes.
		/// </summary>
		public void NotifyCultureChanged()
		{
			FirePropertyChanged("LocalizedName");
		}
		
		public string LocalizedName
		{
			get
			{
				// Example: a null or empty LocalizationKey returns Key unchanged; a non-empty key
				// is looked up through LocalizationManager.
				if (!string.IsNullOrEmpty(LocalizationKey) == true)
				{
					return LocalizationManager.Instance.LocalizeString(LocalizationKey, false, true, false);
				}
                else
                {
					return Key;
				}
			}
		}
	}
}
