/*
 * View model for one stored Git configuration, used as an item in the Git configurations pane.
 * Url, Password and Name are copied to and from GitConfigurationViewData through setters that
 * validate and notify, but validation never records an error. IsConfigurationValid is the only
 * check, and it looks at the password alone.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	using Ixtevo.RiaFramework.RiaViewModel.Handler;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Helpers;

	[ViewModel(typeof(GitConfigurationViewData))]
	public class GitConfigurationViewModel : ValidatingViewModel
	{
		#region Generated Properties

		public string Url
		{
			get { return _url; }
			set
			{
				// Ordinal string comparison: assigning the same value again does nothing and
				// raises no notification.
				if (_url != value)
				{
					var oldValue = _url;

					_url = value;
					Validate();
					FirePropertyChanged("Url");
				}
			}
		}

		public string Password
		{
			get { return _password; }
			set
			{
				if (_password != value)
				{
					var oldValue = _password;

					_password = value;
					Validate();
					FirePropertyChanged("Password");
				}
			}
		}

		public string Name
		{
			get { return _name; }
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

		#endregion
        private string _url;
        private string _password;
        private string _name;

        #region Validation

        /// <summary>
        /// Each validator passes a null error for its key, so none of the three properties ever
        /// shows an error.
        /// </summary>
        protected override void Validate()
        {
			ValidateUrl();
			ValidatePassword();
			ValidateName();
        }

		private void ValidateUrl()
		{
			string validationError = null;
			SetValidationError("Url", validationError);
		}

		private void ValidatePassword()
		{
			string validationError = null;
			SetValidationError("Password", validationError);
		}

		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		#endregion

		/// <summary>
		/// The assignments go through the setters, so only fields whose value differs trigger
		/// validation and a notification.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (GitConfigurationViewData)viewData;
			Url = castedViewData.Url;
			Password = castedViewData.Password;
			Name = castedViewData.Name;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var castedViewData = (GitConfigurationViewData)viewData;
			castedViewData.Url = Url;
			castedViewData.Password = Password;
			castedViewData.Name = Name;
		}

		/// <summary>
		/// Yields nothing until the entity has an id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// True for any non-empty password; the URL and name are not considered. It is computed on
		/// each read, and no setter raises a notification for it.
		/// </summary>
		public bool IsConfigurationValid
		{
			get
			{
				return !string.IsNullOrEmpty(_password);
			}
		}
	}
}
