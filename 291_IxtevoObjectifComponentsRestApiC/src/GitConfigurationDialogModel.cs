/*
 * View model for the dialog that edits one Git connection: URL, client ID, name, authorization
 * kind and password, plus a status key and a test flag that are only loaded. Each editable setter
 * stores the value, reruns the whole Validate pass and then raises its change notification.
 * Choosing OAuth as the authorization kind turns on IsClientIDRequired, and that is what makes the
 * client ID mandatory. CopyFromViewData loads through those setters, fills in a default URL when
 * none is stored and validates once more. CopyToViewData writes back only the five editable
 * fields.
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
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;

	[ViewModel(typeof(GitConfigurationDialogData))]
	public class GitConfigurationDialogModel : ValidatingViewModel
	{
	    private bool _isReadOnly;
        private bool _configurationTestFailed = false;
        private bool _configurationTestSucceeded;
	    private string _operationStatus;
		/// <summary>
		/// Set from AuthorizationKind in its setter. It stays false until the kind becomes OAuth,
		/// so a fresh model does not require a client ID.
		/// </summary>
		private bool _clientIDRequired;

        public bool IsReadOnly
	    {
	        get
	        {
	            return _isReadOnly;
	        }
	        set
	        {
	            // An equal value returns early, so no notification is raised. Unlike the data
	            // properties, no validation runs here.
	            if (_isReadOnly == value)
	            {
	                return;
	            }
	            _isReadOnly = value;
	            FirePropertyChanged("IsReadOnly");
	        }
	    }

        #region Generated Properties

        public string Url
        {
            get { return _url; }
            set
            {
                // String != compares ordinally, so a change of case alone still counts as a
                // change, and null and empty are treated as different values.
                if (_url != value)
                {
                    var oldValue = _url;

                    _url = value;
                    Validate();
                    FirePropertyChanged("Url");
                }
            }
        }

        public string ClientID
        {
            get { return _clientID; }
            set
            {
                if (_clientID != value)
                {
                    var oldValue = _clientID;

                    _clientID = value;
                    Validate();
                    FirePropertyChanged("ClientID");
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

        public GitAuthorizationKind AuthorizationKind
        {
            get { return _authorizationKind; }
            set
            {
                if (_authorizationKind != value)
                {
                    var oldValue = _authorizationKind;

                    _authorizationKind = value;
                    // Updated before Validate so that ValidateClientID sees the new requirement.
                    // Switching to OAuth with an empty ClientID raises the ClientID error at once,
                    // and switching to another kind clears it.
                    IsClientIDRequired = _authorizationKind == GitAuthorizationKind.OAuth;
                    Validate();
                    FirePropertyChanged("AuthorizationKind");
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

        #endregion
        private string _url;
        private string _clientID;
        private string _name;
        private GitAuthorizationKind _authorizationKind;
        private string _password;

        #region Validation

        /// <summary>
        /// Every field is rechecked on every change, not only the one that was set. Several
        /// validators always pass null, so those properties never get an error from this pass.
        /// </summary>
        protected override void Validate()
        {
            ValidateUrl();
            ValidateClientID();
            ValidateName();
            ValidateAuthorizationKind();
            ValidatePassword();

            ValidateIsReadOnly();
            ValidateIsClientIDRequired();
            ValidateConfigurationTestSucceeded();
            ValidateOperationStatus();
        }

        private void ValidateUrl()
        {
            string validationError = null;
            // IsNullOrEmpty treats both null and "" as missing, but a value made only of spaces
            // passes.
            if (string.IsNullOrEmpty(_url))
            {
                validationError = LocalizationService.Localize("RestApiConfigurationDialog_Validation_UrlIsEmpty");
            }

            SetValidationError("Url", validationError);
        }

        private void ValidateClientID()
        {
            string validationError = null;
            // The client ID is enforced only while IsClientIDRequired is true, which is the OAuth
            // case; otherwise the ClientID error is set to null.
            if (IsClientIDRequired && string.IsNullOrEmpty(_clientID))
            {
                validationError = LocalizationService.Localize("GitConfigurationDialog_Validation_ClientIDIsEmpty");
            }

            SetValidationError("ClientID", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("RestApiConfigurationDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", validationError);
        }

        private void ValidateAuthorizationKind()
        {
            string validationError = null;
            SetValidationError("AuthorizationKind", validationError);
        }

        private void ValidatePassword()
        {
            string validationError = null;
            // The password is required whatever the authorization kind is.
            if(string.IsNullOrEmpty(_password))
            {
                validationError = LocalizationService.Localize("GitConfigurationDialog_Token_Missing");
            }
            SetValidationError("Password", validationError);
        }

        #endregion

        /// <summary>
        /// Each assignment goes through its setter, so a value that differs triggers validation and
        /// a notification for that property. ClientID is assigned before AuthorizationKind, so its
        /// error is computed again once the requirement is known.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (GitConfigurationDialogData)viewData;
            Url = castedViewData.Url;
            ClientID = castedViewData.ClientID;
            Name = castedViewData.Name;
            AuthorizationKind = castedViewData.AuthorizationKind;
            Password = castedViewData.Password;
            OperationStatus = castedViewData.OperationStatus;
            ConfigurationTestSucceeded = castedViewData.ConfigurationTestSucceeded;

		    // An empty stored URL is replaced by a fixed default, again through the setter, so a
		    // new configuration starts with a URL that passes validation.
		    if (string.IsNullOrEmpty(_url))
		    {
		        Url = "https://github.com";
		    }

            // Setters do nothing when the value is unchanged, so if the data matched the current
            // fields no validation would have run. This call ensures a full pass after every load.
            Validate();
        }

        /// <summary>
        /// OperationStatus and ConfigurationTestSucceeded are loaded but never written back, so
        /// setting them on this model does not reach the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (GitConfigurationDialogData)viewData;
            castedViewData.Url = Url;
            castedViewData.ClientID = ClientID;
            castedViewData.Name = Name;
            castedViewData.Password = Password;
            castedViewData.AuthorizationKind = AuthorizationKind;
        }

        /// <summary>
        /// An unsaved dialog has no EntityId and observes nothing; otherwise it observes only its
        /// own entity.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// The setter does not validate. ClientID is checked again by the Validate call in the
        /// AuthorizationKind setter, which is what sets this property.
        /// </summary>
        public bool IsClientIDRequired
        {
            get
            {
                return _clientIDRequired;
            }
            set
            {
                if( _clientIDRequired== value)
                {
                    return;
                }
                _clientIDRequired = value;
                FirePropertyChanged("IsClientIDRequired");
            }
        }

        /// <summary>
        /// Each read builds a new sequence of every GitAuthorizationKind value, ordered by
        /// underlying value.
        /// </summary>
        public IEnumerable<GitAuthorizationKind> AvailableGitAuthorizationKinds
        {
            get
            {
                return Enum.GetValues(typeof(GitAuthorizationKind)).Cast<GitAuthorizationKind>();
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }
        private void ValidateIsClientIDRequired()
        {
            string validationError = null;
            SetValidationError("IsClientIDRequired", validationError);
        }

        public bool ConfigurationTestSucceeded
        {
            get
            {
                return _configurationTestSucceeded;
            }
            set
            {
                if (_configurationTestSucceeded != value)
                {
                    var oldValue = _configurationTestSucceeded;
            
                    _configurationTestSucceeded = value;
                    Validate();
                    FirePropertyChanged("ConfigurationTestSucceeded");
                }
            }
        }

        /// <summary>
        /// OperationStatus holds a localization key. Null or empty gives an empty string; otherwise
        /// the result is the localized text, or null if Localize returns null.
        /// </summary>
        public string LocalizedOperationStatus
        {
            get
            {
                if (string.IsNullOrEmpty(_operationStatus))
                {
                    return string.Empty;
                }
                return LocalizationService.Localize(_operationStatus)?.ToString();
            }
        }
 
        public string OperationStatus
        {
            get
            {
                return _operationStatus;
            }
            set
            {
                if (_operationStatus != value)
                {
                    var oldValue = _operationStatus;
			
                    _operationStatus = value;
                    // The computed text depends only on _operationStatus, which is already
                    // assigned, so it can be notified before validation runs.
                    FirePropertyChanged("LocalizedOperationStatus");
                    Validate();
                    FirePropertyChanged("OperationStatus");
                }
            }
        } 

        private void ValidateConfigurationTestSucceeded()
        {
            string validationError = null;
            SetValidationError("ConfigurationTestSucceeded", validationError);
        }

        private void ValidateOperationStatus()
        {
            string validationError = null;
            SetValidationError("OperationStatus", validationError);
        }  
    }
}
