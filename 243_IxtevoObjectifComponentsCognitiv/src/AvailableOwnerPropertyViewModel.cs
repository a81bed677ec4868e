/*
 * Describes an owner property offered as a choice, holding a name, the owner element's stereotype
 * hierarchy and a localization key. CopyFromViewData and CopyToViewData move these three fields
 * between the model and AvailableOwnerPropertyViewData, and each setter reruns Validate on a real
 * change before raising PropertyChanged.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
	[ViewModel(typeof(AvailableOwnerPropertyViewData))]
	public class AvailableOwnerPropertyViewModel : ValidatingViewModel
	{
		private string _name;
		private string _ownerElementStereoTypeHierarchy;
		
		public string Name
		{
			get
			{
				return _name;
			}
		
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		public string OwnerElementStereoTypeHierarchy
		{
			get
			{
				return _ownerElementStereoTypeHierarchy;
			}
		
			set
			{
				if (_ownerElementStereoTypeHierarchy != value)
				{
					var oldValue = _ownerElementStereoTypeHierarchy;
					_ownerElementStereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("OwnerElementStereoTypeHierarchy");
				}
			}
		}
		

		
		public AvailableOwnerPropertyViewModel()
		{
		}

		/// <summary>
		/// Runs the three per-property checks; each passes a null error, so all three properties
		/// read as valid after a pass.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateOwnerElementStereoTypeHierarchy();		
			ValidateLocalizationKey();
		}
		
		private void ValidateName()
		{
			string validationError = null;
		
			SetValidationError("Name", validationError);
			
		}
		
		private void ValidateOwnerElementStereoTypeHierarchy()
		{
			string validationError = null;
		
			SetValidationError("OwnerElementStereoTypeHierarchy", validationError);
			
		}
		
		private void ValidateLocalizationKey()
		{
			string validationError = null;
		
			SetValidationError("LocalizationKey", validationError);
			
		}
		

		
		
		

		
		
		
		
		
		

		/// <summary>
		/// Needs an AvailableOwnerPropertyViewData; otherwise the as-cast yields null and the first
		/// member access throws. Assignments use the setters, so each changed field triggers
		/// Validate and its event.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var availableOwnerPropertyViewData = viewData as AvailableOwnerPropertyViewData;
			
			
			Name = availableOwnerPropertyViewData.Name;
			
			
			
			OwnerElementStereoTypeHierarchy = availableOwnerPropertyViewData.OwnerElementStereoTypeHierarchy;
			
			
			
			LocalizationKey = availableOwnerPropertyViewData.LocalizationKey;
			
			
			
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			var availableOwnerPropertyViewData = viewData as AvailableOwnerPropertyViewData;
			
			
			availableOwnerPropertyViewData.Name = Name;
			
			
			
			availableOwnerPropertyViewData.OwnerElementStereoTypeHierarchy = OwnerElementStereoTypeHierarchy;
			
			
			
			availableOwnerPropertyViewData.LocalizationKey = LocalizationKey;
			
			
			
		}
		
		/// <summary>
		/// Yields EntityId only when it is set, giving zero or one observed entity.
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
				// Setting the key only revalidates and notifies; this model has no derived display
				// name to refresh.
				if (_localizationKey != value)
				{
					var oldValue = _localizationKey;
					_localizationKey = value;
					Validate();
					FirePropertyChanged("LocalizationKey");
				}
			}
		}
		
		
	}
}
