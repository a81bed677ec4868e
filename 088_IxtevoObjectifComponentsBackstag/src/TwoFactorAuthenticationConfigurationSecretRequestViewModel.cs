/*
 * Holds the state exchanged with TwoFactorAuthenticationConfigurationSecretRequestViewData while
 * configuring a two-factor secret: the secret bytes, a provisional URL string, configured and
 * temporary flags, and an activation code. CopyFromViewData and CopyToViewData move all five
 * values between the view data and this model. Each setter that receives a new value reruns
 * Validate over five checks before raising PropertyChanged. ActivationCode and its check sit at
 * the end of the class, but they take part in Validate and in both copy methods like the others.
 */
#pragma warning disable 1591

using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(TwoFactorAuthenticationConfigurationSecretRequestViewData))]
	public class TwoFactorAuthenticationConfigurationSecretRequestViewModel: global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		/// <summary>
		/// Secret is held as the array instance that is assigned.
		/// </summary>
		private byte[] _secret;
		public byte[] Secret
		{
			get
			{
				return _secret;
			}
			set
			{
				// Arrays compare by reference. A new array with identical bytes counts as a
				// change, while editing bytes of the current array in place raises no
				// notification.
				if (_secret != value)
				{
					byte[] oldValue = _secret;

					_secret = value;
					Validate();
					FirePropertyChanged("Secret");
				}
			}
		}
		
		private string _secretProvisionalUrl;
		public string SecretProvisionalUrl
		{
			get
			{
				return _secretProvisionalUrl;
			}
			set
			{
				if (_secretProvisionalUrl != value)
				{
					string oldValue = _secretProvisionalUrl;

					_secretProvisionalUrl = value;
					Validate();
					FirePropertyChanged("SecretProvisionalUrl");
				}
			}
		}
		
		private bool _isSecretConfigured;
		public bool IsSecretConfigured
		{
			get
			{
				return _isSecretConfigured;
			}
			set
			{
				// Bools compare by value, so only a real flip reruns Validate and notifies.
				if (_isSecretConfigured != value)
				{
					bool oldValue = _isSecretConfigured;

					_isSecretConfigured = value;
					Validate();
					FirePropertyChanged("IsSecretConfigured");
				}
			}
		}
		
		private bool _isSecretTemporary;
		public bool IsSecretTemporary
		{
			get
			{
				return _isSecretTemporary;
			}
			set
			{
				if (_isSecretTemporary != value)
				{
					bool oldValue = _isSecretTemporary;

					_isSecretTemporary = value;
					Validate();
					FirePropertyChanged("IsSecretTemporary");
				}
			}
		}
		
		public TwoFactorAuthenticationConfigurationSecretRequestViewModel() { }
		/// <summary>
		/// Runs the five checks in a fixed order. ValidateActivationCode is defined last in the
		/// class but is called here like the others.
		/// </summary>
		protected override void Validate()
		{
			ValidateSecret();
			ValidateSecretProvisionalUrl();
			ValidateIsSecretConfigured();
			ValidateIsSecretTemporary();
			ValidateActivationCode();
		}
		
		private void ValidateSecret()
		{
			
			string errorMessage = null;
			SetValidationError("Secret", errorMessage);
		}
		
		private void ValidateSecretProvisionalUrl()
		{
			
			string errorMessage = null;
			SetValidationError("SecretProvisionalUrl", errorMessage);
		}
		
		private void ValidateIsSecretConfigured()
		{
			
			string errorMessage = null;
			SetValidationError("IsSecretConfigured", errorMessage);
		}
		
		private void ValidateIsSecretTemporary()
		{
			
			string errorMessage = null;
			SetValidationError("IsSecretTemporary", errorMessage);
		}
		
		/// <summary>
		/// Assigns through the setters, so each changed value reruns Validate. When all five values
		/// are new, Validate runs five times and makes 25 SetValidationError calls.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			TwoFactorAuthenticationConfigurationSecretRequestViewData theTwoFactorAuthenticationConfigurationSecretRequestViewData = (TwoFactorAuthenticationConfigurationSecretRequestViewData)viewData;
			
			Secret = theTwoFactorAuthenticationConfigurationSecretRequestViewData.Secret;
			SecretProvisionalUrl = theTwoFactorAuthenticationConfigurationSecretRequestViewData.SecretProvisionalUrl;
			IsSecretConfigured = theTwoFactorAuthenticationConfigurationSecretRequestViewData.IsSecretConfigured;
			IsSecretTemporary = theTwoFactorAuthenticationConfigurationSecretRequestViewData.IsSecretTemporary;
			ActivationCode = theTwoFactorAuthenticationConfigurationSecretRequestViewData.ActivationCode;
		}
		
		/// <summary>
		/// Writes ActivationCode second here, while CopyFromViewData reads it last. Any new
		/// property must be added to both methods and to Validate.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			TwoFactorAuthenticationConfigurationSecretRequestViewData theTwoFactorAuthenticationConfigurationSecretRequestViewData = (TwoFactorAuthenticationConfigurationSecretRequestViewData)viewData;
			
			theTwoFactorAuthenticationConfigurationSecretRequestViewData.Secret = Secret;
			theTwoFactorAuthenticationConfigurationSecretRequestViewData.ActivationCode = ActivationCode;
			theTwoFactorAuthenticationConfigurationSecretRequestViewData.SecretProvisionalUrl = SecretProvisionalUrl;
			theTwoFactorAuthenticationConfigurationSecretRequestViewData.IsSecretConfigured = IsSecretConfigured;
			theTwoFactorAuthenticationConfigurationSecretRequestViewData.IsSecretTemporary = IsSecretTemporary;
		}
		
		/// <summary>
		/// Iterator that yields EntityId once when it is set and nothing when it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
		
		/// <summary>
		/// Activation code text, compared by content in the setter.
		/// </summary>
		private string _activationCode;
		public string ActivationCode
		{
			get
			{
				return _activationCode;
			}
			set
			{
				if (_activationCode != value)
				{
					string oldValue = _activationCode;

					_activationCode = value;
					Validate();
					FirePropertyChanged("ActivationCode");
				}
			}
		}
		/// <summary>
		/// Follows the same pattern as the other checks: a null message is passed under the
		/// property name.
		/// </summary>
		private void ValidateActivationCode()
		{
			
			string errorMessage = null;
			SetValidationError("ActivationCode", errorMessage);
		}
	}
}


#pragma warning restore 1591
