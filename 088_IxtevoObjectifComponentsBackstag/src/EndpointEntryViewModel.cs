/*
 * Holds one service endpoint entry: its address, display name, credentials, and its pinned,
 * startup, active and connecting flags. It copies the persisted subset to and from
 * EndpointEntryViewData. The address drives several derived values: changing it can rename the
 * entry after the address's last path segment, recomputes whether a password reset can be
 * requested, and raises changes for Name and IsNewEntry. AddressOrAlias lets a single text value
 * be either an http or https address, or a name looked up among the recently used entries. Setters
 * that change data run Validate, which records a null error for each listed property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>View model for a recently used service endpoint entry.</summary>
	[ViewModel(typeof(EndpointEntryViewData))]
	public class EndpointEntryViewModel : ValidatingViewModel
	{
		/// <summary>Field for <see cref="Address"/>.</summary>
		private string _address;
		/// <summary>Field for <see cref="UseCustomCredentials"/>.</summary>
		private bool _useCustomCredentials;
		/// <summary>Field for <see cref="IsPinned"/>.</summary>
		private bool _isPinned;
		/// <summary>Field for <see cref="UserName"/>.</summary>
		private string _userName;
		/// <summary>Field for <see cref="ErrorMessage"/>.</summary>
		private string _errorMessage;
		/// <summary>Field for <see cref="SecurePassword"/>.</summary>
		private SecureString _securePassword;
		/// <summary>Field for <see cref="IsActive"/>.</summary>
		private bool _isActive;
		/// <summary>Field for <see cref="IsConnecting"/>.</summary>
		private bool _isConnecting;
		/// <summary>Field for <see cref="UseOnStartUp"/>.</summary>
		private bool _useOnStartUp;
		/// <summary>Field for <see cref="Name"/>.</summary>
		private string _name;
		/// <summary>
		/// True only when both Address and UserName are non-empty; those two setters keep it
		/// current.
		/// </summary>
		private bool _canRequestPasswordReset;

		#region Constructors

		public EndpointEntryViewModel()
		{
			// A new entry starts with an empty, non-null password.
			SecurePassword = new SecureString();
		}

		internal static EndpointEntryViewModel CreatePinned(string address, string userName)
		{
			return Create(address, userName, true);
		}

		internal static EndpointEntryViewModel Create(string address, string userName, bool pinned)
		{
			// A null address throws at once; an empty one is accepted and leaves the entry
			// counting as new.
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}
			EndpointEntryViewModel model = new EndpointEntryViewModel();
			model.InitNew(null);
			// Because Name is still null, setting Address also names the entry after the address's
			// last segment. Outside the Client kind that name is cleared again, so AddressOrAlias
			// shows the address.
			model.Address = address;
			if (RiaServiceConnection.ClientKind != ClientKind.Client) model.Name = null; //ignore names for interactive portal, use addresses
			model.IsPinned = pinned;
			// A non-empty user name switches custom credentials on; null or empty leaves
			// UseCustomCredentials false.
			if (!string.IsNullOrEmpty(userName))
			{
				model.UserName = userName;
				model.UseCustomCredentials = true;
			}
			return model;
		}
		#endregion

		#region Validation
		/// <summary>Validate this instance.</summary>
		protected override void Validate()
		{
			// Each validator passes a null error for its property, so the order of these calls
			// does not change the result.
			ValidateAddress();
			ValidateUseCustomCredentials();
			ValidateIsPinned();
			ValidateUserName();
			ValidateErrorMessage();
			ValidateSecurePassword();
			ValidateName();
			ValidateIsActive();
			ValidateIsConnecting();
			ValidatePassword();
			ValidatePublishToWebService();
			ValidateIsDemoServiceMode();
			ValidateUseOnStartUp();
			ValidateAddressOrAlias();
			ValidateCanRequestPasswordReset();
		}
		#endregion

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Address is copied before Name so that the stored name replaces any name the Address
			// setter derives. Password, activity, connection and the service flags are not part of
			// this copy.
			EndpointEntryViewData source = (EndpointEntryViewData)viewData;
			Address = source.Address;
			UseCustomCredentials = source.UseCustomCredentials;
			IsPinned = source.IsPinned;
			UserName = source.UserName;
			ErrorMessage = source.ErrorMessage;
			UseOnStartUp = source.UseOnStartUp;
			Name = source.Name;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back the same seven values that CopyFromViewData reads.
			EndpointEntryViewData target = (EndpointEntryViewData)viewData;
			target.Address = Address;
			target.UseCustomCredentials = UseCustomCredentials;
			target.IsPinned = IsPinned;
			target.UserName = UserName;
			target.ErrorMessage = ErrorMessage;
			target.UseOnStartUp = UseOnStartUp;
			target.Name = Name;
		}

		/// <summary>Gets the EntityIds this instance observes.</summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null) yield return EntityId;
		}

		/// <summary>address</summary>
		public string Address
		{
			get { return _address; }
			set
			{
				if (_address != value)
				{
					string oldAddress = _address;
					_address = value;
					string addressSegment = null;
					if (!string.IsNullOrEmpty(oldAddress))
					{
						int lastSlashindex = oldAddress.LastIndexOf('/');
						if (lastSlashindex != -1) addressSegment = oldAddress.Substring(lastSlashindex + 1);
					}
					if (Name == addressSegment && !string.IsNullOrEmpty(_address))
					{
						int lastSlashindex = _address.LastIndexOf('/');
						if(lastSlashindex != -1) Name = _address.Substring(lastSlashindex + 1);
					}
					// The reset flag is recomputed before any notification goes out. Name is
					// raised even when unchanged, and IsNewEntry is raised because it is computed
					// from the address.
					UpdateCanRequestPasswordReset();
					FirePropertyChanged("Name"); //address is also a displayId, regardless this is a property change to conform to MVVM specs
					FirePropertyChanged("IsNewEntry");
					Validate();
					FirePropertyChanged("Address");
				}
			}
		}

		/// <summary>name</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public string AddressOrAlias
		{
			// Shows the name, or the address when the name is null or empty.
			get { return string.IsNullOrEmpty(_name) ? _address : _name; }
			set
			{
				Uri address;
				// Only an absolute http or https URI counts as an address; a bare server name or
				// an ftp URI is taken as a name. Name lookup uses string ==, so it is exact and
				// case-sensitive.
				if (Uri.TryCreate(value, UriKind.Absolute, out address) && (address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps)) //value is a valid address
				{
					// An address leaves Name as it is here, although the Address setter may still
					// rename the entry from its last segment.
					Address = value;
					return;
				}
                //value is not a valid address
                Name = value;
                //check for the existence of a matching entry in the recently used endpoints
                EndpointEntryViewModel matchingEndpointEntry = ServiceConfigurationManager.ServiceConfigurationReader.GetEndpointEntries().FirstOrDefault(ee => ee.Name == value);
                //if the input doesn't identify the address, set Address to null
                Address = matchingEndpointEntry?.Address;
            }
		}

		/// <summary>determines if the endpointEntry is new</summary>
		public bool IsNewEntry
		{
			// True while the address is null or empty, for example after AddressOrAlias was given
			// a name that matches no recently used entry.
			get { return string.IsNullOrEmpty(_address); }
		}

		///<summary>true if the container is active</summary>
		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				// Raises a change on every assignment, even when the value is the same.
				_isActive = value;
				FirePropertyChanged("IsActive");
			}
		}

		/// <summary>true while connecting</summary>
		public bool IsConnecting
		{
			get { return _isConnecting; }
			set
			{
				// Like IsActive, this notifies on every assignment.
				_isConnecting = value;
				FirePropertyChanged("IsConnecting");
			}
		}

		/// <summary>use non-anonymous credentials</summary>
		public bool UseCustomCredentials
		{
			get { return _useCustomCredentials; }
			set
			{
				if (_useCustomCredentials != value)
				{
					_useCustomCredentials = value;
					Validate();
					FirePropertyChanged("UseCustomCredentials");
				}
			}
		}

		/// <summary>is shown in the pinned items</summary>
		public bool IsPinned
		{
			get { return _isPinned; }
			set
			{
				if (_isPinned != value)
				{
					_isPinned = value;
					Validate();
					FirePropertyChanged("IsPinned");
				}
			}
		}

		/// <summary>website access user name</summary>
		public string UserName
		{
			get { return _userName; }
			set
			{
				if(_userName != value)
				{
					_userName = value;
					// The reset flag depends on the user name, so it is refreshed before
					// validation and the notification.
					UpdateCanRequestPasswordReset();
					Validate();
					FirePropertyChanged("UserName");
                }
            }
		}

		/// <summary>website access user password</summary>
		public SecureString SecurePassword
		{
			get { return _securePassword; }
			set
			{
				// Replacing the password raises no change notification and runs no validation.
				_securePassword = value;
			}
		}

		/// <summary>Error message for invalid endpoint recently used entries</summary>
		public string ErrorMessage
		{
			get { return _errorMessage; }
			set
			{
				if (_errorMessage != value)
				{
					_errorMessage = value;
					Validate();
					FirePropertyChanged("ErrorMessage");
				}
			}
		}

		private void ValidateAddress()
		{
			const string validationError = null;
			SetValidationError("Address", validationError);
		}

		private void ValidateUseCustomCredentials()
		{
			const string validationError = null;
			SetValidationError("UseCustomCredentials", validationError);
		}

		private void ValidateIsPinned()
		{
			const string validationError = null;
			SetValidationError("IsPinned", validationError);
		}

		private void ValidateUserName()
		{
			const string validationError = null;
			SetValidationError("UserName", validationError);
		}

		private void ValidateStatusMessage()
		{
			const string validationError = null;
			SetValidationError("ErrorMessage", validationError);
		}

		private void ValidateSecurePassword()
		{
			const string validationError = null;
			SetValidationError("SecurePassword", validationError);
		}

		private void ValidateConnectionDisplayState()
		{
			const string validationError = null;
			SetValidationError("ConnectionDisplayState", validationError);
		}

		private void ValidateErrorMessage()
		{
			const string validationError = null;
			SetValidationError("ErrorMessage", validationError);
		}

		private void ValidateIsActive()
		{
			const string validationError = null;
			SetValidationError("IsActive", validationError);
		}

		private void ValidateIsConnecting()
		{
			const string validationError = null;
			SetValidationError("IsConnecting", validationError);
		}

		private int GetPosition()
		{
			// Counts the pinned entries that come before this one in the parent's list. Example:
			// entries pinned A, unpinned B, pinned C, then this entry give 2. Without an
			// EndpointSelectionViewModel parent, or when this entry is not in the list, the result
			// is 0.
			if (ParentViewModel is EndpointSelectionViewModel parent)
			{
				int index = 0;
				foreach (var item in parent.EndpointEntries)
				{
					if (item == this)
					{
						return index;
					}
					if (item.IsPinned) index++;
				}
			}
			return 0;
		}

		/// <summary>
		/// Password, PublishToWebService and IsDemoServiceMode are plain auto-properties: they
		/// raise no notification and are not copied to or from the view data.
		/// </summary>
		public string Password { get; set; }

		private void ValidatePassword()
		{
			const string validationError = null;
			SetValidationError("Password", validationError);
		}

		public bool PublishToWebService { get; set; }
		public bool IsDemoServiceMode { get; set; }

		private void ValidatePublishToWebService()
		{
			const string validationError = null;
			SetValidationError("PublishToWebService", validationError);
		}

		private void ValidateIsDemoServiceMode()
		{
			const string validationError = null;
			SetValidationError("IsDemoServiceMode", validationError);
		}

		///<summary>use on startup</summary>
		public bool UseOnStartUp
		{
			get { return _useOnStartUp; }
			set
			{
				if (_useOnStartUp != value)
				{
					_useOnStartUp = value;
					Validate();
					FirePropertyChanged("UseOnStartUp");
				}
			}
		}

		private void ValidateUseOnStartUp()
		{
			const string validationError = null;
			SetValidationError("UseOnStartUp", validationError);
		}

		private void ValidateName()
		{
			const string validationError = null;
			SetValidationError("Name", validationError);
		}

		private void ValidateAddressOrAlias()
		{
			const string validationError = null;
			SetValidationError("AddressOrAlias", validationError);
		}

		public bool CanRequestPasswordReset {
			get => _canRequestPasswordReset;
			private set {
				if (_canRequestPasswordReset == value) return;
				_canRequestPasswordReset = value;
				FirePropertyChanged("CanRequestPasswordReset");
			}
		}

		private void UpdateCanRequestPasswordReset()
		{
			// Example: an address with an empty user name gives false; an address and a user name
			// together give true.
			CanRequestPasswordReset = !string.IsNullOrEmpty(Address) && !string.IsNullOrEmpty(UserName);
		}

		private void ValidateCanRequestPasswordReset()
		{
			const string validationError = null;
			SetValidationError("CanRequestPasswordReset", validationError);
		}
	}
}
