using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    ///     Automatically generated view model for <see cref="RequirementAttachRshipViewData" />.
    /// </summary>
    [ViewModel(typeof(RequirementAttachRshipViewData))]
    [ViewModelCommandSettings(
    SupportedExtendedViewModelCommandKind.Dynamic,
    SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementAttachRshipViewModel : ValidatingViewModel
    {
        /// <summary>
        ///     Automatically generated. Do not edit!
        /// </summary>
        public RequirementAttachRshipViewModel()
        {
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return ServerFileProductId;
        }

        #region Automatically generated methods. Do not modify!

        private string _fileProductName;

        /// <summary>
        ///     Gets or sets the FileProductName property of this RequirementAttachRshipViewModel associated
        ///     with the RequirementAttachRshipViewData.FileProductName property of the view data.
        ///     The name of the file product that is linked to the requirement
        /// </summary>
        public string FileProductName
        {
            get { return _fileProductName; }
            internal set
            {
                if (_fileProductName != value)
                {
                    _fileProductName = value;
                    FirePropertyChanged("FileProductName");
                }
            }
        }

        private string _fileProductStereoTypeName;

        /// <summary>
        ///     Gets or sets the FileProductStereoTypeName property of this RequirementAttachRshipViewModel associated
        ///     with the RequirementAttachRshipViewData.FileProductStereoTypeName property of the view data.
        ///     The stereo type name of the fileproduct, always non-null.
        /// </summary>
        public string FileProductStereoTypeName
        {
            get { return _fileProductStereoTypeName; }
            internal set
            {
                if (_fileProductStereoTypeName != value)
                {
                    _fileProductStereoTypeName = value;
                    FirePropertyChanged("FileProductStereoTypeName");
                }
            }
        }

        private byte[] _fileProductCurrentStateIcon;

        /// <summary>
        ///     Gets or sets the FileProductCurrentStateIcon property of this RequirementAttachRshipViewModel associated
        ///     with the RequirementAttachRshipViewData.FileProductCurrentStateIcon property of the view data.
        ///     The icon of the file product state, always non-null.
        /// </summary>
        public byte[] FileProductCurrentStateIcon
        {
            get { return _fileProductCurrentStateIcon; }
            internal set
            {
                if (_fileProductCurrentStateIcon != value)
                {
                    _fileProductCurrentStateIcon = value;
                    FirePropertyChanged("FileProductCurrentStateIcon");
                }
            }
        }

        private string _fileProductCurrentStateName;

        /// <summary>
        ///     Gets or sets the FileProductCurrentStateName property of this RequirementAttachRshipViewModel associated
        ///     with the RequirementAttachRshipViewData.FileProductCurrentStateName property of the view data.
        ///     The lifecycle state name of the file product, always non-null.
        /// </summary>
        public string FileProductCurrentStateName
        {
            get { return _fileProductCurrentStateName; }
            internal set
            {
                if (_fileProductCurrentStateName != value)
                {
                    _fileProductCurrentStateName = value;
                    FirePropertyChanged("FileProductCurrentStateName");
                }
            }
        }

        private EntityId _fileProductStereoTypeId;

        /// <summary>
        ///     Gets or sets the FileProductStereoTypeId property of this RequirementAttachRshipViewModel associated
        ///     with the RequirementAttachRshipViewData.FileProductStereoTypeId property of the view data.
        ///     The ID of the file product's stereotype, always non-null
        /// </summary>
        public EntityId FileProductStereoTypeId
        {
            get { return _fileProductStereoTypeId; }
            internal set
            {
                var oldValue = _fileProductStereoTypeId;
                _fileProductStereoTypeId = value;
                if (oldValue == null && _fileProductStereoTypeId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_fileProductStereoTypeId))
                {
                    FirePropertyChanged("FileProductStereoTypeId");
                }
            }
        }

        private EntityId _fileProductCurrentStateId;

        /// <summary>
        ///     Gets or sets the FileProductCurrentStateId property of this RequirementAttachRshipViewModel associated
        ///     with the RequirementAttachRshipViewData.FileProductCurrentStateId property of the view data.
        ///     The ID of the file product lifecycle state, always non-null
        /// </summary>
        public EntityId FileProductCurrentStateId
        {
            get { return _fileProductCurrentStateId; }
            internal set
            {
                var oldValue = _fileProductCurrentStateId;
                _fileProductCurrentStateId = value;
                if (oldValue == null && _fileProductCurrentStateId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_fileProductCurrentStateId))
                {
                    FirePropertyChanged("FileProductCurrentStateId");
                }
            }
        }

        /// <summary>
        ///     Automatically generated. Do not edit!
        /// </summary>
        protected override void Validate()
        {
            ValidateFileProductName();
            ValidateFileProductStereoTypeName();
            ValidateFileProductCurrentStateIcon();
            ValidateFileProductCurrentStateName();
            ValidateFileProductStereoTypeId();
            ValidateFileProductCurrentStateId();
            ValidateFileProductCheckOutUserId();
            ValidateFileProductCheckOutUserFullName();
            ValidateClientRequirementId();
            ValidateServerFileProductId();
            ValidateFileProductUuid();
        }

        private void ValidateFileProductName()
        {
            string content = null;

            SetValidationError("FileProductName", content);
        }

        private void ValidateFileProductStereoTypeName()
        {
            string content = null;

            SetValidationError("FileProductStereoTypeName", content);
        }

        private void ValidateFileProductCurrentStateIcon()
        {
            string content = null;

            SetValidationError("FileProductCurrentStateIcon", content);
        }

        private void ValidateFileProductCurrentStateName()
        {
            string content = null;

            SetValidationError("FileProductCurrentStateName", content);
        }

        private void ValidateFileProductStereoTypeId()
        {
            string content = null;

            SetValidationError("FileProductStereoTypeId", content);
        }

        private void ValidateFileProductCurrentStateId()
        {
            string content = null;

            SetValidationError("FileProductCurrentStateId", content);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (RequirementAttachRshipViewData)viewData;

            ClientRequirementId = viewDataTyped.ClientRequirementId;
            FileProductCheckOutUserFullName = viewDataTyped.FileProductCheckOutUserFullName;
            FileProductStereoTypeName = viewDataTyped.FileProductStereoTypeName;
            FileProductCurrentStateIcon = viewDataTyped.FileProductCurrentStateIcon;
            FileProductCurrentStateName = viewDataTyped.FileProductCurrentStateName;
            FileProductCheckOutUserId = viewDataTyped.FileProductCheckOutUserId;
            FileProductStereoTypeId = viewDataTyped.FileProductStereoTypeId;
            FileProductCurrentStateId = viewDataTyped.FileProductCurrentStateId;
            FileProductName = viewDataTyped.FileProductName;
            ServerFileProductId = viewDataTyped.ServerFileProductId;
            FileProductUuid = viewDataTyped.FileProductUuid;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (RequirementAttachRshipViewData)viewData;
            // Objects/references are not copied

            viewDataTyped.ClientRequirementId = ClientRequirementId;
            // Objects/references are not copied

            viewDataTyped.ServerFileProductId = ServerFileProductId;
        }

        #endregion Automatically generated methods. Do not modify!

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (FileProductStereoTypeId != null)
            {
                yield return FileProductStereoTypeId;
            }

            if (FileProductCurrentStateId != null)
            {
                yield return FileProductCurrentStateId;
            }

            if (FileProductCheckOutUserId != null)
            {
                yield return FileProductCheckOutUserId;
            }

            if (ClientRequirementId != null)
            {
                yield return ClientRequirementId;
            }

            if (ServerFileProductId != null)
            {
                yield return ServerFileProductId;
            }
        }

        internal void SetFileProductName(string name)
        {
            _fileProductName = name;
        }

        internal void SetFileProductStereoTypeName(string stereoTypeName)
        {
            _fileProductStereoTypeName = stereoTypeName;
        }

        internal void SetFileProductCurrentStateIcon(byte[] currentStateIcon)
        {
            _fileProductCurrentStateIcon = currentStateIcon;
        }

        internal void SetFileProductCurrentStateName(string currentStateName)
        {
            _fileProductCurrentStateName = currentStateName;
        }

        private EntityId _fileProductCheckOutUserId;
        /// <summary>
        /// Gets or sets the FileProductCheckOutUserId property of this
        /// RequirementAttachRshipViewModel associated with the
        /// RequirementAttachRshipViewData.FileProductCheckOutUserId property of the
        /// view data.
        /// 
        /// Id of the user who checked out the file product, null if not checked out
        /// </summary>
        public EntityId FileProductCheckOutUserId
        {
            get { return _fileProductCheckOutUserId; }
            internal set
            {
            	EntityId oldValue = _fileProductCheckOutUserId;
                _fileProductCheckOutUserId = value;
                if( (oldValue == null && _fileProductCheckOutUserId != null) 
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(_fileProductCheckOutUserId))) 
                {
                    FirePropertyChanged("FileProductCheckOutUserId");
                }
            }
        }

        private void ValidateFileProductCheckOutUserId()
        {
            string content = null;

            SetValidationError("FileProductCheckOutUserId", content);
        }

        private void ValidateServerFileProductId()
        {
            string content = null;

            SetValidationError("ServerFileProductId", content);
        }

        private void ValidateClientRequirementId()
        {
            string content = null;

            SetValidationError("ClientRequirementId", content);
        }

        private void ValidateFileProductCheckOutUserFullName()
        {
            string content = null;

            SetValidationError("FileProductCheckOutUserFullName", content);
        }

        private string _fileProductCheckOutUserFullName;
        /// <summary>
        ///     Gets or sets the FileProductCheckOutUserFullName property of this RequirementAttachRshipViewModel associated
        ///     with the RequirementAttachRshipViewData.FileProductCheckOutUserFullName property of the view data.
        ///
        /// The full name of the user who checked out the fileproduct, null if not checked out
        /// </summary>
        public string FileProductCheckOutUserFullName
        {
            get { return _fileProductCheckOutUserFullName; }
            internal set
            {
                if (_fileProductCheckOutUserFullName != value)
                {
                    _fileProductCheckOutUserFullName = value;
                    FirePropertyChanged("FileProductCheckOutUserFullName");
                }
            }
        }

        private EntityId _clientRequirementId;
        /// <summary>
        /// Gets or sets the ClientRequirementId property of this
        /// RequirementAttachRshipViewModel associated with the
        /// RequirementAttachRshipViewData.ClientRequirementId property of the
        /// view data. 
        /// 
        /// The Id of the requirement.
        /// </summary>
        public EntityId ClientRequirementId
        {
            get { return _clientRequirementId; }
            set
            {
                var oldValue = _clientRequirementId;
                _clientRequirementId = value;
                Validate();
                if ((oldValue == null && _clientRequirementId != null)
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(_clientRequirementId)))
                {
                    FirePropertyChanged("ClientRequirementId");
                }
            }
        }

        private EntityId _serverFileProductId;
        /// <summary>
        /// Gets or sets the ServerFileProductId property of this
        /// RequirementAttachRshipViewModel associated with the
        /// RequirementAttachRshipViewData.ServerFileProductId property of the
        /// view data. 
        /// 
        /// Id of the server file product in new attach relation procedure
        /// </summary>
        public EntityId ServerFileProductId
        {
            get { return _serverFileProductId; }
            set
            {
            	EntityId oldValue = _serverFileProductId;
                _serverFileProductId = value;
                Validate();
                if( (oldValue == null && _serverFileProductId != null) 
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serverFileProductId))) 
                {
                    FirePropertyChanged("ServerFileProductId");
                }
            }
        }

        private System.Guid _fileProductUuid;
        /// <summary>
        /// Gets or sets the FileProductUuid property of this
        /// RequirementAttachRshipViewModel associated with the
        /// RequirementAttachRshipViewData.FileProductUuid property of the
        /// view data. 
        /// 
        /// UUID of the linked file product
        /// </summary>
        public System.Guid FileProductUuid
        {
            get { return _fileProductUuid; }
            internal set
            {
                if (_fileProductUuid != value)
                {
                    _fileProductUuid = value;
                    FirePropertyChanged("FileProductUuid");
                }
            }
        }

        private void ValidateFileProductUuid()
        {
            string content = null;

            SetValidationError("FileProductUuid", content);
        }
    }
}
