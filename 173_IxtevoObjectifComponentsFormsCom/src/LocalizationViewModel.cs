#region Header
//-------------------------------------------------------------------------------------------
//
// LocalizationViewModel.cs
//
//-------------------------------------------------------------------------------------------
#endregion

using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// Begin of generated code section
	// Name: LocalizationViewModel.cs
	/// <summary>
	/// Code behind for the LocalizationViewModel view model.</summary>
	[ViewModel(typeof(LocalizationViewData))]
	public partial class LocalizationViewModel : ValidatingViewModel
	{
		/// <summary>Names of the properties this view model raises changes for.</summary>
		public static class PropNames
		{
			public const string Culture = "Culture";
			public const string Value = "Value";
			public const string IsEnumValue = "IsEnumValue";
		}

		#region Constructor
		/// <summary>
		/// Constructor of view model LocalizationViewModel.</summary>
		public LocalizationViewModel() 
		{
		}	
		#endregion
		
		#region Properties
		private string _culture;
		/// <summary>
		/// Name of the property corresponding to the property Culture.</summary>
		public string Culture
		{
			get { return _culture; }
			set
			{
				if (_culture != value)
				{
					_culture = value;
					Validate();
					FirePropertyChanged(PropNames.Culture);
				}
			}
		}

		/// <summary>
		/// Value is an object, so it may hold a string or some other value; IsEnumValue records
		/// which kind it is.
		/// </summary>
		private object _value;
		/// <summary>
		/// Name of the property corresponding to the property Value.</summary>
		public object Value
		{
			get { return _value; }
			set
			{
				// Reference comparison on object: a boxed value equal to the stored one still
				// counts as a change, so it validates and notifies again.
				if (_value != value)
				{
					_value = value;
					Validate();
					FirePropertyChanged(PropNames.Value);
				}
			}
		}

		private bool _isEnumValue;
		/// <summary>
		/// Name of the property corresponding to the property IsEnumValue.</summary>
		public bool IsEnumValue
		{
			get { return _isEnumValue; }
			set
			{
				if (_isEnumValue != value)
				{
					_isEnumValue = value;
					Validate();
					FirePropertyChanged(PropNames.IsEnumValue);
				}
			}
		}
		#endregion
		#region General method(s)
		/// <summary>
		/// Validates the properties of this view model.</summary>
		protected override void Validate()
		{
			ValidateCulture();
			ValidateValue();
			ValidateIsEnumValue();
		}
		
		/// <summary>
		/// Validates the property Culture.</summary>
		private void ValidateCulture()
		{
			string error = null;
			SetValidationError("Culture", error);
		}

		/// <summary>
		/// Validates the property Value.</summary>
		private void ValidateValue()
		{
			string error = null;
			SetValidationError("Value", error);
		}

		/// <summary>
		/// Validates the property IsEnumValue.</summary>
		private void ValidateIsEnumValue()
		{
			string error = null;
			SetValidationError("IsEnumValue", error);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			LocalizationViewData localViewData = 
				(LocalizationViewData) viewData;
				
			// All three fields go through their setters, so each one that changes validates and
			// raises its own notification.
			Culture = localViewData.Culture;
			Value = localViewData.Value;
			IsEnumValue = localViewData.IsEnumValue;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			LocalizationViewData localViewData = 
				(LocalizationViewData) viewData;
				
			// Value is passed back as the same object reference.
			localViewData.Culture = Culture;
			localViewData.Value = Value;
			localViewData.IsEnumValue = IsEnumValue;
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
	}
	// End of generated code section
}
