/*
 * Client-side view model for one composition entry, filled from
 * DocumentTemplateCompositionViewData; it writes back only the element ids and the position. Names
 * and stereotype data arrive through internal setters that only raise PropertyChanged. The public
 * setters also rerun Validate, which calls the per-property checks in a fixed order and passes
 * each a null error. Entity-id properties are compared with EqualsIgnoreVersion, so a new id
 * differing from the old only by version is stored without notification. GetObservedEntityIds
 * lists every non-null id the entry refers to, and the entry presents itself as a reference view
 * model.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;


namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(DocumentTemplateCompositionViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class DocumentTemplateCompositionViewModel : ValidatingViewModel
	{
		#region Fields

		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _clientElementName;
		private string _name;
		private EntityId _clientElementId;
		private EntityId _serverElementId;
		private long _position;
		private EntityId _elementPositionId;
		private string _stereoTypeHierarchy;
		private EntityId _lockedByUser;
		private bool _currentUserIsAdminForDocument;

		#endregion

		#region Constructors

		public DocumentTemplateCompositionViewModel()
		{
		}

		#endregion


		#region Properties

		#region StereoTypeName

		/// <summary>
		/// The setter is internal and does not call Validate, unlike the public setters below. Only
		/// a changed string raises the event.
		/// </summary>
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		#endregion


		#region StereoTypeId

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Fires when the id goes from null to a value, or when a non-null old id is not
				// equal to the new one ignoring version. Going from null to null fires nothing.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		#endregion


		#region ClientElementName

		public string ClientElementName
		{
			get
			{
				return _clientElementName;
			}
			internal set
			{
				if (_clientElementName != value)
				{
					_clientElementName = value;
					FirePropertyChanged("ClientElementName");
				}
			}
		}

		#endregion


		#region Name

		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		#endregion


		#region ClientElementId

		public EntityId ClientElementId
		{
			get
			{
				return _clientElementId;
			}
			set
			{
				// The field is replaced and Validate runs on every assignment, even an unchanged
				// one; only the notification is conditional. For example, assigning the same
				// entity at a later version updates the field and validates, but raises no
				// ClientElementId event.
				EntityId oldValue = _clientElementId;
				_clientElementId = value;
                Validate();
				if ((oldValue == null && _clientElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_clientElementId)))
				{
					FirePropertyChanged("ClientElementId");
				}
			}
		}

		#endregion


		#region ServerElementId

		public EntityId ServerElementId
		{
			get
			{
				return _serverElementId;
			}
			set
			{
				EntityId oldValue = _serverElementId;
				// ServerElementId is also the single id returned by
				// GetDevianceCommandContextEntityIds.
				_serverElementId = value;
                Validate();
				if ((oldValue == null && _serverElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId)))
				{
					FirePropertyChanged("ServerElementId");
				}
			}
		}

		#endregion

		#endregion


		#region Methods

		/// <summary>
		/// Every assignment goes through a setter. Each of the four id setters with public access
		/// always runs Validate, so one copy validates at least four times, plus once for each
		/// changed value among Position, StereoTypeHierarchy and CurrentUserIsAdminForDocument.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			DocumentTemplateCompositionViewData data = (DocumentTemplateCompositionViewData)viewData;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			ClientElementName = data.ClientElementName;
			Name = data.Name;
			ClientElementId = data.ClientElementId;
			ServerElementId = data.ServerElementId;
			Position = data.Position;
			ElementPositionId = data.ElementPositionId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			LockedByUser = data.LockedByUser;
			CurrentUserIsAdminForDocument = data.CurrentUserIsAdminForDocument;
		}

		/// <summary>
		/// Yields up to six ids, skipping each null one, in this order: own EntityId, stereotype,
		/// client element, server element, element position, locking user.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (ClientElementId != null)
            {
                yield return ClientElementId;
            }
            if (ServerElementId != null)
            {
                yield return ServerElementId;
            }
            if (ElementPositionId != null)
            {
                yield return ElementPositionId;
            }
            if (LockedByUser != null)
            {
                yield return LockedByUser;
            }
		}

        /// <summary>
        /// Runs all property checks on every call, not just the one for the changed property. The
        /// call order follows the order of properties copied from view data.
        /// </summary>
        protected override void Validate()
        {
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateClientElementName();
			ValidateName();
			ValidateClientElementId();
			ValidateServerElementId();
			ValidatePosition();
			ValidateElementPositionId();
			ValidateStereoTypeHierarchy();
			ValidateLockedByUser();
			ValidateCurrentUserIsAdminForDocument();
        }

		private void ValidateStereoTypeName()
		{
// The error stays null, so this call passes no error for StereoTypeName. The other validation
// methods follow the same shape, each with its own property name.
String error = null;
SetValidationError("StereoTypeName", error);
		}

		private void ValidateStereoTypeId()
		{
String error = null;
SetValidationError("StereoTypeId", error);
		}

		private void ValidateClientElementName()
		{
String error = null;
SetValidationError("ClientElementName", error);
		}

		private void ValidateServerElementName()
		{
String error = null;
SetValidationError("ServerElementName", error);
		}

		private void ValidateClientElementId()
		{
String error = null;
SetValidationError("ClientElementId", error);
		}

		private void ValidateServerElementId()
		{
String error = null;
SetValidationError("ServerElementId", error);
		}

		private void ValidateName()
		{
String error = null;
SetValidationError("Name", error);
		}

		/// <summary>
		/// Copies back only ClientElementId, ServerElementId, Position and ElementPositionId. The
		/// other properties, including the publicly settable hierarchy, lock holder and admin flag,
		/// only flow in from view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			DocumentTemplateCompositionViewData targetData = (DocumentTemplateCompositionViewData)viewData;
			targetData.ClientElementId = ClientElementId;
			targetData.ServerElementId = ServerElementId;
			targetData.Position = Position;
			targetData.ElementPositionId = ElementPositionId;
		}

		#endregion


		#region Position

		public long Position
		{
			get
			{
				return _position;
			}
			set
			{
				// Plain value comparison: Validate and the event happen only when the position
				// actually changes.
				if (_position != value)
				{
					long oldValue = _position;
					_position = value;
                    Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		#endregion


		#region ElementPositionId

		public EntityId ElementPositionId
		{
			get
			{
				return _elementPositionId;
			}
			set
			{
				EntityId oldValue = _elementPositionId;
				_elementPositionId = value;
                Validate();
				if ((oldValue == null && _elementPositionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)))
				{
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		#endregion


		#region Methods

		private void ValidatePosition()
		{
String error = null;
SetValidationError("Position", error);
		}

		private void ValidateElementPositionId()
		{
String error = null;
SetValidationError("ElementPositionId", error);
		}

		#endregion


		#region StereoTypeHierarchy

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				// Strings are compared by value, and Validate runs before PropertyChanged fires.
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
                    Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion


		#region Methods

		private void ValidateStereoTypeHierarchy()
		{
String error = null;
SetValidationError("StereoTypeHierarchy", error);
		}

		#endregion


		#region LockedByUser

		public EntityId LockedByUser
		{
			get
			{
				return _lockedByUser;
			}
			set
			{
				EntityId oldValue = _lockedByUser;
				_lockedByUser = value;
                Validate();
				if ((oldValue == null && _lockedByUser != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_lockedByUser)))
				{
					FirePropertyChanged("LockedByUser");
				}
			}
		}

		#endregion


		#region CurrentUserIsAdminForDocument

		public bool CurrentUserIsAdminForDocument
		{
			get
			{
				return _currentUserIsAdminForDocument;
			}
			set
			{
				if (_currentUserIsAdminForDocument != value)
				{
					bool oldValue = _currentUserIsAdminForDocument;
					_currentUserIsAdminForDocument = value;
                    Validate();
					FirePropertyChanged("CurrentUserIsAdminForDocument");
				}
			}
		}

		#endregion


		#region Methods

		private void ValidateLockedByUser()
		{
String error = null;
SetValidationError("LockedByUser", error);
		}

		private void ValidateCurrentUserIsAdminForDocument()
		{
String error = null;
SetValidationError("CurrentUserIsAdminForDocument", error);
		}

		#endregion


		/// <summary>
		/// Returns a one-item list holding ServerElementId, even when that id is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			return new List<EntityId>() { 
				ServerElementId
			};
		}

		/// <summary>
		/// Constant true for every instance.
		/// </summary>
		public override bool IsReferenceViewModel
		{
			get
			{
				return true;
			}
		}

	}
}
