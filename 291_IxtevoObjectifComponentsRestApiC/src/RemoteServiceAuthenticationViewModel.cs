/*
 * View model for one remote service authentication entry with Name, ServiceUrl, ClientId and Url,
 * copied one to one from and to its view data. Each setter ignores unchanged values; a changed
 * value is stored, Validate runs and then PropertyChanged fires. Validate records a result for
 * each of the four properties, but none of the checks shown sets an error.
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
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces;using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	[ViewModel(typeof(RemoteServiceAuthenticationViewData))]
	public class RemoteServiceAuthenticationViewModel : ValidatingViewModel
    {
        private string _name;
        private string _serviceUrl;
        private string _clientId;
        
        /// <summary>
        /// Change check, Validate, notify: ServiceUrl, ClientId and Url use the same order.
        /// </summary>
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

		public RemoteServiceAuthenticationViewModel()
			: base()
		{
		}
        /// <summary>
        /// One check per property, each writing null.
        /// </summary>
        protected override void Validate()
		{
			ValidateName();
			ValidateServiceUrl();
			ValidateClientId();
			ValidateUrl();

		}
        private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

        private void ValidateServiceUrl()
		{
			string error = null;
			SetValidationError("ServiceUrl", error);
		}

        private void ValidateClientId()
		{
			string error = null;
			SetValidationError("ClientId", error);
		}

		/// <summary>
		/// Url is loaded here and copied back in CopyToViewData like the other fields.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Assigning through the setters means each changed field runs Validate and raises
			// PropertyChanged once, while unchanged fields are skipped.
			RemoteServiceAuthenticationViewData data = (RemoteServiceAuthenticationViewData)viewData;

			this.Name = data.Name;
			this.ServiceUrl = data.ServiceUrl;
			this.ClientId = data.ClientId;
			this.Url = data.Url;
				

		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// The cast throws if another view data type is passed; fields are written without any
			// change check.
			RemoteServiceAuthenticationViewData data = (RemoteServiceAuthenticationViewData)viewData;

			data.Name = this.Name;
			data.ServiceUrl = this.ServiceUrl;
			data.ClientId = this.ClientId;
			data.Url = this.Url;
				
		}
		
		/// <summary>
		/// Yields EntityId only when it is set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
		/// <summary>
		/// Declared apart from the other three fields but handled by the same setter pattern.
		/// </summary>
		private string _url;

		public string Url
		{
			get { return _url; }
			set
			{
				if (_url != value)
				{
					string oldValue = _url;
					_url = value;
					Validate();
					FirePropertyChanged("Url");
				}
			}
		}

		private void ValidateUrl()
		{
			string error = null;
			SetValidationError("Url", error);
		}

	}
}
