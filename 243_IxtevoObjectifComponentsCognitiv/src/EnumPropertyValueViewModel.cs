/*
 * Holds one enum choice: an untyped key, a display value, a localization key and a numeric
 * position. It is the item type of the AvailableEnumValues list in
 * AiAssistantItemElementPropertyViewModel. CopyFromViewData and CopyToViewData move all four
 * fields to and from EnumPropertyValueViewData, and each setter reruns Validate before raising
 * PropertyChanged when the value really changes.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
	[ViewModel(typeof(EnumPropertyValueViewData))]
	public class EnumPropertyValueViewModel : ValidatingViewModel
	{
		private object _key;
		private string _value;
		
		public object Key
		{
			get
			{
				return _key;
			}
		
			set
			{
				// Key is an object, so != compares references: reassigning an equal but separately
				// boxed number counts as a change.
				if (_key != value)
				{
					var oldValue = _key;
					_key = value;
					Validate();
					FirePropertyChanged("Key");
				}
			}
		}
		public string Value
		{
			get
			{
				return _value;
			}
		
			set
			{
				if (_value != value)
				{
					var oldValue = _value;
					_value = value;
					Validate();
					FirePropertyChanged("Value");
				}
			}
		}
		

		
		public EnumPropertyValueViewModel()
		{
		}

		/// <summary>
		/// Runs the four per-property checks; each passes a null error, so all four read as valid
		/// after a pass.
		/// </summary>
		protected override void Validate()
		{
			ValidateKey();
			ValidateValue();		
			ValidateLocalizationKey();		
			ValidatePosition();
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
		
		private void ValidateLocalizationKey()
		{
			string validationError = null;
		
			SetValidationError("LocalizationKey", validationError);
			
		}
		
		private void ValidatePosition()
		{
			string validationError = null;
		
			SetValidationError("Position", validationError);
			
		}
		

		
		
		

		
		
		
		
		
		
		

		/// <summary>
		/// Requires an EnumPropertyValueViewData, else the as-cast gives null and the first member
		/// access throws.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var enumPropertyValueViewData = viewData as EnumPropertyValueViewData;
			
			
			Key = enumPropertyValueViewData.Key;
			
			
			
			Value = enumPropertyValueViewData.Value;
			
			
			
			LocalizationKey = enumPropertyValueViewData.LocalizationKey;
			
			
			
			Position = enumPropertyValueViewData.Position;
			
			
			
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			var enumPropertyValueViewData = viewData as EnumPropertyValueViewData;
			
			
			enumPropertyValueViewData.Key = Key;
			
			
			
			enumPropertyValueViewData.Value = Value;
			
			
			
			enumPropertyValueViewData.LocalizationKey = LocalizationKey;
			
			
			
			enumPropertyValueViewData.Position = Position;
			
			
			
		}
		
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
					Validate();
					FirePropertyChanged("LocalizationKey");
				}
			}
		}
		
		private long _position;
		
		public long Position
		{
			get
			{
				return _position;
			}
		
			set
			{
				// Position is a long compared by value, so reassigning the same number raises
				// nothing.
				if (_position != value)
				{
					var oldValue = _position;
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}
		
		
	}
}
