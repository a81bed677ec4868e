/*
 * Dialog view model for entering a remote service endpoint and its credentials: endpoint URL,
 * name, service URL, client id and client secret, plus the operation result state and a read-only
 * flag. Changing any of the five text fields runs the whole Validate and then raises
 * PropertyChanged. Each text field is required and gets a localized error when null or empty.
 * Copying from or to view data moves the five fields and clears the result flags and status in
 * both directions. The result properties and IsReadOnly have no rules and notify without
 * validating.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces;using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    [ViewModel(typeof(RemoteServiceEndpointAuthenticationDialogData))]
    public class RemoteServiceEndpointAuthenticationDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// The five text fields are the only values exchanged with the view data; the rest is local
        /// dialog state.
        /// </summary>
        private string _serviceEndpointUrl;
        private string _name;
        private string _serviceUrl;
        private string _clientId;
        private string _clientSecret;
		private bool _operationSucceeded;
		private bool _operationFailed;
		private string _operationStatus;

		private bool _isReadOnly;


        /// <summary>
        /// A changed value runs the full Validate before notifying, so every required field is
        /// rechecked, not only this one.
        /// </summary>
        public string ServiceEndpointUrl
        {
			get { return _serviceEndpointUrl; }
            set
            {
                if (_serviceEndpointUrl != value)
                {
                    string oldValue = _serviceEndpointUrl;
                    _serviceEndpointUrl = value;
                    Validate();
                    FirePropertyChanged("ServiceEndpointUrl");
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
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string ServiceUrl
        {
			get { return _serviceUrl; }
            set
            {
                if (_serviceUrl != value)
                {
                    string oldValue = _serviceUrl;
                    _serviceUrl = value;
                    Validate();
                    FirePropertyChanged("ServiceUrl");
                }
            }
        }

        public string ClientId
        {
			get { return _clientId; }
            set
            {
                if (_clientId != value)
                {
                    string oldValue = _clientId;
                    _clientId = value;
                    Validate();
                    FirePropertyChanged("ClientId");
                }
            }
        }

        public string ClientSecret
        {
			get { return _clientSecret; }
            set
            {
                if (_clientSecret != value)
                {
                    string oldValue = _clientSecret;
                    _clientSecret = value;
                    Validate();
                    FirePropertyChanged("ClientSecret");
                }
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is the same; OperationFailed and
        /// OperationStatus behave alike.
        /// </summary>
        public bool OperationSucceeded
        {
			get { return _operationSucceeded; }
			set 
			{
				_operationSucceeded = value;
				FirePropertyChanged("OperationSucceeded");
			}
        }

        public bool OperationFailed
        {
			get { return _operationFailed; }
			set
			{
				_operationFailed = value;
				FirePropertyChanged("OperationFailed");
			}
        }

        public string OperationStatus
        {
			get { return _operationStatus; }
			set
			{
				_operationStatus = value;
				FirePropertyChanged("OperationStatus");
			}
        }


		public RemoteServiceEndpointAuthenticationDialogModel()
			: base()
		{
		}
        /// <summary>
        /// Each check records its result under its own property name. For example, with only Name
        /// filled in, four errors remain after any edit.
        /// </summary>
        protected override void Validate()
		{
			ValidateServiceEndpointUrl();
			ValidateName();
			ValidateServiceUrl();
			ValidateClientId();
			ValidateClientSecret();
			ValidateOperationSucceeded();
			ValidateOperationFailed();
			ValidateOperationStatus();
			ValidateIsReadOnly();

		}
        private void ValidateServiceEndpointUrl()
		{
			string error = null;
			// IsNullOrEmpty treats null and the empty string alike, while whitespace such as a
			// single space passes.
			if (string.IsNullOrEmpty(_serviceEndpointUrl))
			{
				error = LocalizationService.Localize("RemoteServiceEndpointAuthenticationDialog_Validation_NoEndpoint");
			}
			SetValidationError("ServiceEndpointUrl", error);
		}

        private void ValidateName()
		{
			string error = null;
			if (string.IsNullOrEmpty(_name))
			{
				error = LocalizationService.Localize("RemoteServiceEndpointAuthenticationDialog_Validation_NoName");
			}
			SetValidationError("Name", error);
		}

        private void ValidateServiceUrl()
		{
			string error = null;
			if (string.IsNullOrEmpty(_serviceUrl))
			{
				error = LocalizationService.Localize("RemoteServiceEndpointAuthenticationDialog_Validation_NoServiceUrl");
			}
			SetValidationError("ServiceUrl", error);
		}

        private void ValidateClientId()
		{
			string error = null;
			if (string.IsNullOrEmpty(_clientId))
			{
				error = LocalizationService.Localize("RemoteServiceEndpointAuthenticationDialog_Validation_NoClientId");
			}
			SetValidationError("ClientId", error);
		}

        private void ValidateClientSecret()
		{
			string error = null;
			if (string.IsNullOrEmpty(_clientSecret))
			{
				error = LocalizationService.Localize("RemoteServiceEndpointAuthenticationDialog_Validation_NoSecret");
			}
			SetValidationError("ClientSecret", error);
		}

		/// <summary>
		/// The setters fire only for changed values, so loading runs Validate once per changed
		/// field; an unchanged dialog gets no validation here. The result state is then reset, with
		/// the status set to an empty string.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			RemoteServiceEndpointAuthenticationDialogData data = (RemoteServiceEndpointAuthenticationDialogData)viewData;

			this.ServiceEndpointUrl = data.ServiceEndpointUrl;
			this.Name = data.Name;
			this.ServiceUrl = data.ServiceUrl;
			this.ClientId = data.ClientId;
			this.ClientSecret = data.ClientSecret;
			this.OperationFailed = false;
			this.OperationSucceeded = false;
			this.OperationStatus = string.Empty;

		}

		/// <summary>
		/// Besides writing the five fields, this also resets the model's result flags and status.
		/// The result state itself is never written to the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			RemoteServiceEndpointAuthenticationDialogData data = (RemoteServiceEndpointAuthenticationDialogData)viewData;

			data.ServiceEndpointUrl = this.ServiceEndpointUrl;
			data.Name = this.Name;
			data.ServiceUrl = this.ServiceUrl;
			data.ClientId = this.ClientId;
			data.ClientSecret = this.ClientSecret;
			this.OperationFailed = false;
			this.OperationStatus = string.Empty;
			this.OperationSucceeded = false;

		}
		
		/// <summary>
		/// Yields EntityId only when it is set, otherwise nothing.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

        private void ValidateOperationSucceeded()
        {
            string error = null;
            SetValidationError("OperationSucceeded", error);
        }

        private void ValidateOperationFailed()
        {
            string error = null;
            SetValidationError("OperationFailed", error);
        }

        private void ValidateOperationStatus()
        {
            string error = null;
            SetValidationError("OperationStatus", error);
        }

		/// <summary>
		/// Not loaded from or written to the view data; it changes only through this setter, which
		/// notifies without validating.
		/// </summary>
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

        /// <summary>
        /// IsReadOnly has no rule, so the check always sets null.
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }

	}
}
