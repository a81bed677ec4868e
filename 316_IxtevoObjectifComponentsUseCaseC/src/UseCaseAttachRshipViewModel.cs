/*
 * Represents a link from a use case to a file product, showing the product's name, stereotype
 * name, current state name and icon, and the full name of the user who has it checked out, plus
 * the ids behind those values. CopyFromViewData sets all ten properties, while CopyToViewData
 * sends back only ClientUseCaseId and ServerFileProductId, the two properties with public setters.
 * Setting either of those two runs Validate before the change notification, and Validate calls one
 * helper per property, each of which sets that property's validation error to null.
 * GetObservedEntityIds lists the non-null ids, and GetDevianceCommandContextEntityIds offers the
 * file product id.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Allows both dynamic and generic extended commands, combined as flags.
    /// </summary>
    [ViewModel(typeof(UseCaseAttachRshipViewData))]
    [ViewModelCommandSettings(supportedExtendedCommands: SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class UseCaseAttachRshipViewModel : ValidatingViewModel
    {
        #region Fields

        string _fileProductCheckOutUserFullName;
        string _fileProductName;
        string _fileProductStereoTypeName;
        byte[] _fileProductCurrentStateIcon;
        string _fileProductCurrentStateName;
        /// <summary>
        /// Use case end of the link; it is one of the two values that can be set from outside and
        /// that CopyToViewData writes back.
        /// </summary>
        EntityId _clientUseCaseId;
        /// <summary>
        /// File product end of the link; it is also publicly settable and written back.
        /// </summary>
        EntityId _serverFileProductId;
        EntityId _fileProductCheckOutUserId;
        EntityId _fileProductStereoTypeId;
        EntityId _fileProductCurrentStateId;

        #endregion

        #region Properties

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
        public byte[] FileProductCurrentStateIcon
        {
            get { return _fileProductCurrentStateIcon; }

            internal set
            {
                // Arrays compare by reference, so a freshly loaded icon with identical bytes still
                // fires a notification.
                if (_fileProductCurrentStateIcon != value)
                {
                    _fileProductCurrentStateIcon = value;
                    FirePropertyChanged("FileProductCurrentStateIcon");
                }
            }
        }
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
        public EntityId ClientUseCaseId
        {
            get { return _clientUseCaseId; }

            set
            {
                // The field is overwritten before validation and comparison, so Validate already
                // sees the new id.
                var oldValue = _clientUseCaseId;
                _clientUseCaseId = value;

                // Validate runs on every assignment, even one that raises no notification, and
                // before listeners hear of the change, so anything reacting to the notification
                // sees the refreshed error state.
                Validate();

                // Fires when an id appears where there was none, or when the old and new ids are
                // unequal under EqualsIgnoreVersion; with both null, nothing fires.
                if ((oldValue == null && _clientUseCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_clientUseCaseId)))
                {
                    FirePropertyChanged("ClientUseCaseId");
                }
            }
        }
        public EntityId ServerFileProductId
        {
            get { return _serverFileProductId; }

            set
            {
                var oldValue = _serverFileProductId;
                _serverFileProductId = value;

                // Same order as ClientUseCaseId: store, validate, then notify if the id changed.
                Validate();

                if ((oldValue == null && _serverFileProductId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serverFileProductId)))
                {
                    FirePropertyChanged("ServerFileProductId");
                }
            }
        }
        public EntityId FileProductCheckOutUserId
        {
            get { return _fileProductCheckOutUserId; }

            internal set
            {
                var oldValue = _fileProductCheckOutUserId;
                // Internal setter with no validation; only the change rule applies.
                _fileProductCheckOutUserId = value;

                if ((oldValue == null && _fileProductCheckOutUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_fileProductCheckOutUserId)))
                {
                    FirePropertyChanged("FileProductCheckOutUserId");
                }
            }
        }
        public EntityId FileProductStereoTypeId
        {
            get { return _fileProductStereoTypeId; }

            internal set
            {
                var oldValue = _fileProductStereoTypeId;
                _fileProductStereoTypeId = value;

                if ((oldValue == null && _fileProductStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_fileProductStereoTypeId)))
                {
                    FirePropertyChanged("FileProductStereoTypeId");
                }
            }
        }
        public EntityId FileProductCurrentStateId
        {
            get { return _fileProductCurrentStateId; }

            internal set
            {
                var oldValue = _fileProductCurrentStateId;
                _fileProductCurrentStateId = value;

                if ((oldValue == null && _fileProductCurrentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_fileProductCurrentStateId)))
                {
                    FirePropertyChanged("FileProductCurrentStateId");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the validation error of each of the ten properties; none of the helpers produces
        /// a message, so after any call every property is free of errors.
        /// </summary>
        protected override void Validate()
        {
            ValidateFileProductCheckOutUserFullName();
            ValidateFileProductName();
            ValidateFileProductStereoTypeName();
            ValidateFileProductCurrentStateIcon();
            ValidateFileProductCurrentStateName();
            ValidateClientUseCaseId();
            ValidateServerFileProductId();
            ValidateFileProductCheckOutUserId();
            ValidateFileProductStereoTypeId();
            ValidateFileProductCurrentStateId();
        }

        void ValidateFileProductName()
        {
            // Each helper has this shape: a message left null and passed to SetValidationError
            // under the property's name.
            string errorMessage = null;
            SetValidationError("FileProductName", errorMessage);
        }

        void ValidateClientUseCaseId()
        {
            string errorMessage = null;
            SetValidationError("ClientUseCaseId", errorMessage);
        }

        void ValidateServerFileProductId()
        {
            string errorMessage = null;
            SetValidationError("ServerFileProductId", errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type.
            var data = (UseCaseAttachRshipViewData)viewData;

            FileProductCheckOutUserFullName = data.FileProductCheckOutUserFullName;
            FileProductName = data.FileProductName;
            FileProductStereoTypeName = data.FileProductStereoTypeName;
            FileProductCurrentStateIcon = data.FileProductCurrentStateIcon;
            FileProductCurrentStateName = data.FileProductCurrentStateName;
            // These two assignments each run Validate, so one load validates twice, even when
            // neither id changes.
            ClientUseCaseId = data.ClientUseCaseId;
            ServerFileProductId = data.ServerFileProductId;
            FileProductCheckOutUserId = data.FileProductCheckOutUserId;
            FileProductStereoTypeId = data.FileProductStereoTypeId;
            FileProductCurrentStateId = data.FileProductCurrentStateId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UseCaseAttachRshipViewData)viewData;

            // Only the two publicly settable ids are written back; the display fields are not
            // copied out.
            data.ClientUseCaseId = ClientUseCaseId;
            data.ServerFileProductId = ServerFileProductId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // Yields up to six ids in a fixed order, this view model's own EntityId first,
            // skipping each one that is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ClientUseCaseId != null)
            {
                yield return ClientUseCaseId;
            }

            if (ServerFileProductId != null)
            {
                yield return ServerFileProductId;
            }

            if (FileProductCheckOutUserId != null)
            {
                yield return FileProductCheckOutUserId;
            }

            if (FileProductStereoTypeId != null)
            {
                yield return FileProductStereoTypeId;
            }

            if (FileProductCurrentStateId != null)
            {
                yield return FileProductCurrentStateId;
            }
        }

        void ValidateFileProductCheckOutUserFullName()
        {
            string errorMessage = null;
            SetValidationError("FileProductCheckOutUserFullName", errorMessage);
        }

        void ValidateFileProductStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("FileProductStereoTypeName", errorMessage);
        }

        void ValidateFileProductCurrentStateIcon()
        {
            string errorMessage = null;
            SetValidationError("FileProductCurrentStateIcon", errorMessage);
        }

        void ValidateFileProductCurrentStateName()
        {
            string errorMessage = null;
            SetValidationError("FileProductCurrentStateName", errorMessage);
        }

        void ValidateFileProductCheckOutUserId()
        {
            string errorMessage = null;
            SetValidationError("FileProductCheckOutUserId", errorMessage);
        }

        void ValidateFileProductStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("FileProductStereoTypeId", errorMessage);
        }

        void ValidateFileProductCurrentStateId()
        {
            string errorMessage = null;
            SetValidationError("FileProductCurrentStateId", errorMessage);
        }

        #endregion

        public UseCaseAttachRshipViewModel()
        {
        }

        /// <summary>
        /// Lets code in this assembly set the displayed name without going through view data; a
        /// notification fires only if the name differs.
        /// </summary>
        internal void SetFileProductName(string name)
        {
            FileProductName = name;
        }

        /// <summary>
        /// Same as SetFileProductName, for the stereotype name.
        /// </summary>
        internal void SetFileProductStereoTypeName(string stereoTypeName)
        {
            FileProductStereoTypeName = stereoTypeName;
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // The file product id is the only context offered for these commands.
            yield return ServerFileProductId;
        }
    }
}
