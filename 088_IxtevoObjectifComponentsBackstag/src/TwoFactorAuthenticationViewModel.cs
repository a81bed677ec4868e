/*
 * Presents a user's two-factor authentication state: whether it is used and configured, the
 * current and temporary secret bytes, a provision URL and the expiry of the temporary secret. The
 * values are loaded by CopyFromViewData, and because the setters are internal, code outside this
 * assembly can only read them. Setters raise change notifications when the value differs but run
 * no validation, since this class derives from ViewModel rather than ValidatingViewModel. Auto
 * refresh is reported as disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using log4net;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(TwoFactorAuthenticationViewData))]
	public class TwoFactorAuthenticationViewModel : ViewModel
	{
		private bool _useTwoFactorAuthentication;
		public bool UseTwoFactorAuthentication
		{
			get { return _useTwoFactorAuthentication; }
			// Internal setter: only code in this assembly can change the flag, and no validation
			// runs on change.
			internal set
			{
				if (_useTwoFactorAuthentication != value)
				{
					_useTwoFactorAuthentication = value;
					FirePropertyChanged("UseTwoFactorAuthentication");
				}
			}
		}
                
		private bool _isTwoFactorAuthenticationConfigured;
		public bool IsTwoFactorAuthenticationConfigured
		{
			get { return _isTwoFactorAuthenticationConfigured; }
			internal set
			{
				if (_isTwoFactorAuthenticationConfigured != value)
				{
					_isTwoFactorAuthenticationConfigured = value;
					FirePropertyChanged("IsTwoFactorAuthenticationConfigured");
				}
			}
		}
                
		private byte[] _twoFactorAuthenticationSecret;
		public byte[] TwoFactorAuthenticationSecret
		{
			get { return _twoFactorAuthenticationSecret; }
			internal set
			{
				// Array comparison is by reference: a new array with identical bytes still counts
				// as a change and notifies, while changing bytes inside the stored array does not
				// notify.
				if (_twoFactorAuthenticationSecret != value)
				{
					_twoFactorAuthenticationSecret = value;
					FirePropertyChanged("TwoFactorAuthenticationSecret");
				}
			}
		}
                
		private string _provisionUrl;
		public string ProvisionUrl
		{
			get { return _provisionUrl; }
			internal set
			{
				if (_provisionUrl != value)
				{
					_provisionUrl = value;
					FirePropertyChanged("ProvisionUrl");
				}
			}
		}
                
		private byte[] _temporaryTwoFactorAuthenticationSecret;
		public byte[] TemporaryTwoFactorAuthenticationSecret
		{
			get { return _temporaryTwoFactorAuthenticationSecret; }
			internal set
			{
				if (_temporaryTwoFactorAuthenticationSecret != value)
				{
					_temporaryTwoFactorAuthenticationSecret = value;
					FirePropertyChanged("TemporaryTwoFactorAuthenticationSecret");
				}
			}
		}
                
		private DateTime? _temporaryTwoFactorAuthenticationSecretExpirationDateTime;
		public DateTime? TemporaryTwoFactorAuthenticationSecretExpirationDateTime
		{
			get { return _temporaryTwoFactorAuthenticationSecretExpirationDateTime; }
			internal set
			{
				// Nullable comparison: null and a set expiry differ, so clearing the expiry raises
				// a notification.
				if (_temporaryTwoFactorAuthenticationSecretExpirationDateTime != value)
				{
					_temporaryTwoFactorAuthenticationSecretExpirationDateTime = value;
					FirePropertyChanged("TemporaryTwoFactorAuthenticationSecretExpirationDateTime");
				}
			}
		}

		/// <summary>
		/// Always returns true regardless of state, so this view model reports auto refresh as
		/// disabled.
		/// </summary>
		public override bool IsAutoRefreshDisabled { get { return true; } }


		public TwoFactorAuthenticationViewModel()
		{
		}

		/// <summary>
		/// Each assignment goes through the internal setters, so only fields whose values differ
		/// raise notifications, with the arrays compared by reference.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var twoFactorAuthenticationViewData = (TwoFactorAuthenticationViewData)viewData;

			UseTwoFactorAuthentication = twoFactorAuthenticationViewData.UseTwoFactorAuthentication;
			IsTwoFactorAuthenticationConfigured = twoFactorAuthenticationViewData.IsTwoFactorAuthenticationConfigured;
			TwoFactorAuthenticationSecret = twoFactorAuthenticationViewData.TwoFactorAuthenticationSecret;
			ProvisionUrl = twoFactorAuthenticationViewData.ProvisionUrl;
			TemporaryTwoFactorAuthenticationSecret = twoFactorAuthenticationViewData.TemporaryTwoFactorAuthenticationSecret;
			TemporaryTwoFactorAuthenticationSecretExpirationDateTime = twoFactorAuthenticationViewData.TemporaryTwoFactorAuthenticationSecretExpirationDateTime;

		}

		/// <summary>
		/// Yields EntityId when it is set and an empty sequence otherwise.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

	}

}
