/*
 * Carries the outcome of a two-factor authentication attempt for the view layer: a Status from the
 * TwoFactorAuthenticationAuthenticationStatus enum and an ErrorMessage text. Both values move in
 * from and out to TwoFactorAuthenticationAuthenticationResultData through the copy methods. Each
 * setter that receives a new value reruns both checks and then raises PropertyChanged.
 */
#pragma warning disable 1591

using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(TwoFactorAuthenticationAuthenticationResultData))]
	public class TwoFactorAuthenticationAuthenticationResultModel: global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private TwoFactorAuthenticationAuthenticationStatus _status;
		
		public TwoFactorAuthenticationAuthenticationStatus Status
		{
			get
			{
				return _status;
			}
			set
			{
				if (_status != value)
				{
					TwoFactorAuthenticationAuthenticationStatus oldValue = _status;

					_status = value;
					Validate();
					FirePropertyChanged("Status");
				}
			}
		}
		/// <summary>
		/// ErrorMessage is ordinary data copied from the view data. It is separate from the null
		/// validation message that ValidateErrorMessage passes to SetValidationError under the same
		/// name.
		/// </summary>
		private string _errorMessage;
		
		public string ErrorMessage
		{
			get
			{
				return _errorMessage;
			}
			set
			{
				// Strings compare by content, so setting the same text again raises no event.
				if (_errorMessage != value)
				{
					string oldValue = _errorMessage;

					_errorMessage = value;
					Validate();
					FirePropertyChanged("ErrorMessage");
				}
			}
		}
		
		public TwoFactorAuthenticationAuthenticationResultModel() { }
		/// <summary>
		/// Reruns both checks after any change, Status first and then ErrorMessage.
		/// </summary>
		protected override void Validate()
		{
			ValidateStatus();
			ValidateErrorMessage();
		}
		
		private void ValidateStatus()
		{
			
			string errorMessage = null;
			SetValidationError("Status", errorMessage);
		}
		
		private void ValidateErrorMessage()
		{
			
			string errorMessage = null;
			SetValidationError("ErrorMessage", errorMessage);
		}
		
		/// <summary>
		/// Status is assigned before ErrorMessage, and each assignment that changes a value
		/// triggers its own Validate run. When both values change, Validate runs twice and makes
		/// four SetValidationError calls.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			TwoFactorAuthenticationAuthenticationResultData theTwoFactorAuthenticationAuthenticationResultViewData = (TwoFactorAuthenticationAuthenticationResultData)viewData;
			
			Status = theTwoFactorAuthenticationAuthenticationResultViewData.Status;
			ErrorMessage = theTwoFactorAuthenticationAuthenticationResultViewData.ErrorMessage;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			TwoFactorAuthenticationAuthenticationResultData theTwoFactorAuthenticationAuthenticationResultViewData = (TwoFactorAuthenticationAuthenticationResultData)viewData;
			
			theTwoFactorAuthenticationAuthenticationResultViewData.Status = Status;
			theTwoFactorAuthenticationAuthenticationResultViewData.ErrorMessage = ErrorMessage;
		}
		
		/// <summary>
		/// Iterator that yields EntityId once when it is set and nothing when it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
	}
}


#pragma warning restore 1591
