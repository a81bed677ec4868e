/*
 * Holds one remote project's fields as a validating view model paired with RemoteProjectViewData:
 * a name, a project Guid, service authentication details, a selection flag and a stereotype
 * hierarchy string. Each setter stores the new value, re-runs the whole Validate pass and then
 * raises PropertyChanged. All but one setter do this only when the value differs. CopyFromViewData
 * fills the properties through those setters, and CopyToViewData copies property values onto a
 * view data object. GetObservedEntityIds reports this model's own entity id and the authentication
 * id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels{
	/// <summary>
	/// The attribute names RemoteProjectViewData, the type that CopyFromViewData and CopyToViewData
	/// cast their argument to.
	/// </summary>
	[ViewModelAttribute(typeof(RemoteProjectViewData))]
	public class RemoteProjectViewModel : ValidatingViewModel {

		#region Public Properties

		private string _name;
		public string Name{
			get{
				return _name;
			}
			set{
				// String inequality compares contents, so assigning an equal string raises no
				// event and skips validation. A change from null to "" does count as a change.
				if(_name != value){
					object oldValue = _name;
					_name = value;
					// Validate runs before the event is raised, so a listener reacting to the
					// change sees error state that already reflects the new value. It re-checks
					// every property, not only this one.
					this.Validate();
					this.FirePropertyChanged("Name");
				}
			}
		}

		private System.Guid _remoteProjectUuid;
		public System.Guid RemoteProjectUuid{
			get{
				return _remoteProjectUuid;
			}
			set{
				// Guid inequality compares the value, so reassigning the same Guid does nothing.
				if(_remoteProjectUuid != value){
					object oldValue = _remoteProjectUuid;
					_remoteProjectUuid = value;
					this.Validate();
					this.FirePropertyChanged("RemoteProjectUuid");
				}
			}
		}

		private string _serviceAuthenticationServiceEndpointUrl;
		public string ServiceAuthenticationServiceEndpointUrl{
			get{
				return _serviceAuthenticationServiceEndpointUrl;
			}
			set{
				if(_serviceAuthenticationServiceEndpointUrl != value){
					object oldValue = _serviceAuthenticationServiceEndpointUrl;
					_serviceAuthenticationServiceEndpointUrl = value;
					this.Validate();
					this.FirePropertyChanged("ServiceAuthenticationServiceEndpointUrl");
				}
			}
		}

		private string _serviceAuthenticationName;
		public string ServiceAuthenticationName{
			get{
				return _serviceAuthenticationName;
			}
			set{
				if(_serviceAuthenticationName != value){
					object oldValue = _serviceAuthenticationName;
					_serviceAuthenticationName = value;
					this.Validate();
					this.FirePropertyChanged("ServiceAuthenticationName");
				}
			}
		}

		private string _serviceAuthenticationServiceUrl;
		public string ServiceAuthenticationServiceUrl{
			get{
				return _serviceAuthenticationServiceUrl;
			}
			set{
				if(_serviceAuthenticationServiceUrl != value){
					object oldValue = _serviceAuthenticationServiceUrl;
					_serviceAuthenticationServiceUrl = value;
					this.Validate();
					this.FirePropertyChanged("ServiceAuthenticationServiceUrl");
				}
			}
		}

		private EntityId _serviceAuthenticationId;
		public EntityId ServiceAuthenticationId{
			get{
				return _serviceAuthenticationId;
			}
			set {
				// Unlike the other setters, this one always stores the value and always validates.
				// Only the event depends on whether the id really changed.
				EntityId oldValue = _serviceAuthenticationId;
				_serviceAuthenticationId = value;
				this.Validate();
				// The id counts as changed if it goes from null to non-null, or if the old id is
				// not equal to the new one when versions are ignored. For example, old null and
				// new id gives an event, and both null gives none. An id that differs only in
				// version also gives none, even though the new instance is stored.
				if ((oldValue == null && _serviceAuthenticationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serviceAuthenticationId)))
				{
					this.FirePropertyChanged("ServiceAuthenticationId");
				}
			}
		}

		private bool _isSelected;
		public bool IsSelected{
			get{
				return _isSelected;
			}
			set{
				if(_isSelected != value){
					object oldValue = _isSelected;
					_isSelected = value;
					this.Validate();
					this.FirePropertyChanged("IsSelected");
				}
			}
		}

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy{
			get{
				return _stereoTypeHierarchy;
			}
			set{
				if(_stereoTypeHierarchy != value){
					object oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					this.Validate();
					this.FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion

		public RemoteProjectViewModel() {
		}

		#region Validation
		/// <summary>
		/// Runs the eight per-property checks in the order the properties are declared. Each setter
		/// calls this, so a change to any property refreshes all eight entries.
		/// </summary>
		protected override void Validate () {
			this.ValidateName();
			this.ValidateRemoteProjectUuid();
			this.ValidateServiceAuthenticationServiceEndpointUrl();
			this.ValidateServiceAuthenticationName();
			this.ValidateServiceAuthenticationServiceUrl();
			this.ValidateServiceAuthenticationId();
			this.ValidateIsSelected();
			this.ValidateStereoTypeHierarchy();
		}

		private void ValidateName()
		{		
			// No condition sets this, so the call below always passes a null error under the
			// property's name.
			string error = null;

			this.SetValidationError("Name", error);
		}

		private void ValidateRemoteProjectUuid()
		{		
			string error = null;

			this.SetValidationError("RemoteProjectUuid", error);
		}

		private void ValidateServiceAuthenticationServiceEndpointUrl()
		{		
			string error = null;

			this.SetValidationError("ServiceAuthenticationServiceEndpointUrl", error);
		}

		private void ValidateServiceAuthenticationName()
		{		
			string error = null;

			this.SetValidationError("ServiceAuthenticationName", error);
		}

		private void ValidateServiceAuthenticationServiceUrl()
		{		
			string error = null;

			this.SetValidationError("ServiceAuthenticationServiceUrl", error);
		}

		private void ValidateServiceAuthenticationId()
		{		
			string error = null;

			this.SetValidationError("ServiceAuthenticationId", error);
		}

		private void ValidateIsSelected()
		{		
			string error = null;

			this.SetValidationError("IsSelected", error);
		}

		private void ValidateStereoTypeHierarchy()
		{		
			string error = null;

			this.SetValidationError("StereoTypeHierarchy", error);
		}
		#endregion

		#region View data manipulation
		// Copies the data from a view data object to this view model
		protected override void CopyFromViewData(ViewData viewData) {		 
			// A view data object of any other type makes this cast throw InvalidCastException
			// before any property is touched.
			RemoteProjectViewData remoteProjectViewData = (RemoteProjectViewData) viewData;
			// Values go through the setters rather than the fields. Every value that differs
			// therefore triggers a full Validate and a PropertyChanged, so one copy can raise up
			// to eight events.
			this.Name = remoteProjectViewData.Name;
			this.RemoteProjectUuid = remoteProjectViewData.RemoteProjectUuid;
			this.ServiceAuthenticationServiceEndpointUrl = remoteProjectViewData.ServiceAuthenticationServiceEndpointUrl;
			this.ServiceAuthenticationName = remoteProjectViewData.ServiceAuthenticationName;
			this.ServiceAuthenticationServiceUrl = remoteProjectViewData.ServiceAuthenticationServiceUrl;
			this.ServiceAuthenticationId = remoteProjectViewData.ServiceAuthenticationId;
			this.IsSelected = remoteProjectViewData.IsSelected;
			this.StereoTypeHierarchy = remoteProjectViewData.StereoTypeHierarchy;
		}

		// Copies the data from this view model to a view data object
		protected override void CopyToViewData(ViewData viewData) {		 
			RemoteProjectViewData remoteProjectViewData = (RemoteProjectViewData) viewData;
			remoteProjectViewData.Name = this.Name;
			remoteProjectViewData.RemoteProjectUuid = this.RemoteProjectUuid;
			remoteProjectViewData.ServiceAuthenticationServiceEndpointUrl = this.ServiceAuthenticationServiceEndpointUrl;
			remoteProjectViewData.ServiceAuthenticationName = this.ServiceAuthenticationName;
			remoteProjectViewData.ServiceAuthenticationServiceUrl = this.ServiceAuthenticationServiceUrl;
			remoteProjectViewData.ServiceAuthenticationId = this.ServiceAuthenticationId;
			remoteProjectViewData.IsSelected = this.IsSelected;
		}

		// Get the observed EntityIds to load this ViewModel
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			// The method is a lazy iterator, so nothing is read until the caller enumerates it.
			// With both ids set it yields two ids. With ServiceAuthenticationId null it yields
			// only this model's id.
			if (this.EntityId != null) yield return this.EntityId;
			if (this.ServiceAuthenticationId != null) yield return this.ServiceAuthenticationId;
		}
		#endregion
	}
}
