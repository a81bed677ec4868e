/*
 * Holds what is shown about one file when it is compared: its dates, checksum, stereotype and
 * state, change kind, check-out user and size figures. CopyFromViewData fills these from
 * CompareFileViewData in a fixed order and computes IsLocalChangeOlder last from the two dates,
 * while CopyToViewData sends back only LocalPath. HasChanges, NotModifiedCheckedOutByCurrentUser
 * and IsLocked have no backing fields. They are computed on read, and the Changes and
 * IsLockedByCurrentUser setters raise their notifications. Entity-id properties notify only when
 * EqualsIgnoreVersion reports a difference, and GetObservedEntityIds returns the ids that are not
 * null.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductCommon;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Model for Compare File.
    /// </summary>
    [ViewModel(typeof(CompareFileViewData))]
    public class CompareFileViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Compared in CopyFromViewData with _localModificationDate: a local date earlier than this
        /// one sets IsLocalChangeOlder.
        /// </summary>
        private DateTime _fileModificationDate;
        private string _checksum;
        private string _fileExtension;
        private string _name;
        private string _stereoTypeName;
        private byte[] _stereoTypeIcon;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        /// <summary>
        /// This id, _currentStateId and _checkOutUserId are also returned by GetObservedEntityIds
        /// whenever they are not null.
        /// </summary>
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Drives HasChanges and NotModifiedCheckedOutByCurrentUser, which are computed from it on
        /// every read.
        /// </summary>
        private FileProductChangeKind _changes;
        private bool _isCreated;
        private bool _isRemoved;
        /// <summary>
        /// A plain string with a public setter, separate from the check-out user id, login and full
        /// name, which have internal setters.
        /// </summary>
        private string _lockedByUser;
        private string _checkOutUserFullName;
        private bool _isLockedByCurrentUser;
        private EntityId _checkOutUserId;
        private DateTime _localModificationDate;
        private string _checkOutUserLogin;
        private string _localPath;
        private bool _isLocalChangeOlder;
        /// <summary>
        /// Copied as given from the view data; nothing in this class compares _fileSize with
        /// _maxFileSize to derive it.
        /// </summary>
        private bool _exceedsFileSizeLimit;
        private double _fileSize;
        private double _maxFileSize;

        /// <summary>
        /// Gets FileModificationDate.
        /// </summary>
        public DateTime FileModificationDate
        {
            get { return _fileModificationDate; }
            // Internal setters like this one are filled from view data and raise only their own
            // notification, without running Validate.
            internal set
            {
                // DateTime inequality compares tick values, so only a different moment raises the
                // notification.
                if (_fileModificationDate != value)
                {
                    _fileModificationDate = value;
                    FirePropertyChanged("FileModificationDate");
                }
            }
        }

        /// <summary>
        /// Gets Checksum.
        /// </summary>
        public string Checksum
        {
            get { return _checksum; }
            internal set
            {
                // String != compares by value, so an equal string from new view data raises
                // nothing.
                if (_checksum != value)
                {
                    _checksum = value;
                    FirePropertyChanged("Checksum");
                }
            }
        }

        /// <summary>
        /// Gets FileExtension.
        /// </summary>
        public string FileExtension
        {
            get { return _fileExtension; }
            internal set
            {
                if (_fileExtension != value)
                {
                    _fileExtension = value;
                    FirePropertyChanged("FileExtension");
                }
            }
        }

        /// <summary>
        /// Gets Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets StereoTypeName.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Gets StereoTypeIcon.
        /// </summary>
        public byte[] StereoTypeIcon
        {
            get { return _stereoTypeIcon; }
            internal set
            {
                // Byte arrays are compared by reference, so a new array holding the same bytes
                // still counts as a change and raises the notification.
                if (_stereoTypeIcon != value)
                {
                    _stereoTypeIcon = value;
                    FirePropertyChanged("StereoTypeIcon");
                }
            }
        }

        /// <summary>
        /// Gets CurrentStateIcon.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            internal set
            {
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

        /// <summary>
        /// Gets CurrentStateName.
        /// </summary>
        public string CurrentStateName
        {
            get { return _currentStateName; }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged("CurrentStateName");
                }
            }
        }

        /// <summary>
        /// Gets StereoTypeId.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The new id is stored before the comparison. A value that EqualsIgnoreVersion
                // treats as equal to the old one still replaces it, but no StereoTypeId
                // notification fires. Going from null to null also fires nothing.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (
                    (oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                )
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Gets CurrentStateId.
        /// </summary>
        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            internal set
            {
                // Same rule as StereoTypeId: the field always takes the new id, and the null
                // checks plus EqualsIgnoreVersion decide whether CurrentStateId is raised.
                EntityId oldValue = _currentStateId;
                _currentStateId = value;
                if (
                    (oldValue == null && _currentStateId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
                )
                {
                    FirePropertyChanged("CurrentStateId");
                }
            }
        }

        /// <summary>
        /// Gets or sets StereoTypeHierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Public setters like this one run Validate before raising their own notification,
                // so validation results are updated by the time listeners react.
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Runs every per-property check in turn; each check in this class passes a null error to
        /// SetValidationError under its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateFileModificationDate();
            ValidateChecksum();
            ValidateFileExtension();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeIcon();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateStereoTypeHierarchy();
            ValidateChanges();
            ValidateIsCreated();
            ValidateIsRemoved();
            ValidateCheckOutUserFullName();
            ValidateCheckOutUserId();
            ValidateCheckOutUserLogin();
            ValidateLockedByUser();
            ValidateIsLockedByCurrentUser();
            ValidateLocalModificationDate();
            ValidateLocalPath();
            ValidateIsLocalChangeOlder();
            ValidateExceedsFileSizeLimit();
            ValidateFileSize();
            ValidateMaxFileSize();
        }

        private void ValidateFileModificationDate()
        {
            string error = null;
            SetValidationError("FileModificationDate", error);
        }

        private void ValidateChecksum()
        {
            string error = null;
            SetValidationError("Checksum", error);
        }

        private void ValidateFileExtension()
        {
            string error = null;
            SetValidationError("FileExtension", error);
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateStereoTypeIcon()
        {
            string error = null;
            SetValidationError("StereoTypeIcon", error);
        }

        private void ValidateCurrentStateIcon()
        {
            string error = null;
            SetValidationError("CurrentStateIcon", error);
        }

        private void ValidateCurrentStateName()
        {
            string error = null;
            SetValidationError("CurrentStateName", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateCurrentStateId()
        {
            string error = null;
            SetValidationError("CurrentStateId", error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CompareFileViewData)viewData;
            // Values go through the property setters, so each one that differs raises its
            // notification, and the public setters among them also run Validate.
            this.FileModificationDate = data.FileModificationDate;
            this.Checksum = data.Checksum;
            this.FileExtension = data.FileExtension;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeIcon = data.StereoTypeIcon;
            this.CurrentStateIcon = data.CurrentStateIcon;
            this.CurrentStateName = data.CurrentStateName;
            // The id setters store the incoming id even when no notification fires.
            this.StereoTypeId = data.StereoTypeId;
            this.CurrentStateId = data.CurrentStateId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            // Changes is copied before IsLockedByCurrentUser, so the
            // NotModifiedCheckedOutByCurrentUser event may fire while the lock value is still the
            // old one; another event fires when the lock value changes.
            this.Changes = data.Changes;
            this.IsCreated = data.IsCreated;
            this.IsRemoved = data.IsRemoved;
            this.CheckOutUserFullName = data.CheckOutUserFullName;
            this.CheckOutUserId = data.CheckOutUserId;
            this.CheckOutUserLogin = data.CheckOutUserLogin;
            this.LockedByUser = data.LockedByUser;
            // Copied after Changes and CheckOutUserId, so when this flag changes, its IsLocked and
            // NotModifiedCheckedOutByCurrentUser notifications are raised with the new Changes and
            // check-out id already in place.
            this.IsLockedByCurrentUser = data.IsLockedByCurrentUser;
            this.LocalModificationDate = data.LocalModificationDate;
            this.LocalPath = data.LocalPath;
            this.ExceedsFileSizeLimit = data.ExceedsFileSizeLimit;
            this.FileSize = data.FileSize;
            this.MaxFileSize = data.MaxFileSize;
            // Computed only after both dates are copied, so it compares the incoming values. For
            // example, a local date of 10:00 and a file date of 11:00 on the same day give true,
            // and equal dates give false. Its setter raises a notification without running
            // Validate.
            this.IsLocalChangeOlder = LocalModificationDate < FileModificationDate;
        }

        /// <summary>
        /// Only LocalPath is written back; every other value here flows one way, from the view data
        /// into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((CompareFileViewData)viewData).LocalPath = LocalPath;
        }

        /// <summary>
        /// Yields this model's own id first, then the stereotype, state and check-out user ids,
        /// skipping any that are null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null) yield return this.EntityId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (CurrentStateId != null) yield return CurrentStateId;
            if (CheckOutUserId != null) yield return CheckOutUserId;
        }

        /// <summary>
        /// Gets or sets Changes.
        /// </summary>
        public FileProductChangeKind Changes
        {
            get { return _changes; }
            set
            {
                // After the new kind is stored, the two derived properties are notified first,
                // then Validate runs, and the Changes notification comes last.
                if (_changes != value)
                {
                    var oldValue = _changes;
                    _changes = value;
                    FirePropertyChanged("HasChanges");
                    FirePropertyChanged("NotModifiedCheckedOutByCurrentUser");
                    Validate();
                    FirePropertyChanged("Changes");
                }
            }
        }

        public bool HasChanges
        {
            get
            {
                // False for None and IndirectChange and true for any other kind, so an indirect
                // change alone does not count as a change.
                return Changes != FileProductChangeKind.None && Changes != FileProductChangeKind.IndirectChange;
            }
        }

        public bool NotModifiedCheckedOutByCurrentUser
        {
            // True for a file the current user has checked out but not modified; this updates
            // when Changes fires and when the lock flag changes.
            get { return !HasChanges && IsLockedByCurrentUser; }
        }

        private void ValidateChanges()
        {
            string error = null;
            SetValidationError("Changes", error);
        }

        /// <summary>
        /// Gets or sets IsCreated.
        /// </summary>
        public bool IsCreated
        {
            get { return _isCreated; }
            set
            {
                if (_isCreated != value)
                {
                    var oldValue = _isCreated;
                    _isCreated = value;
                    Validate();
                    FirePropertyChanged("IsCreated");
                }
            }
        }

        /// <summary>
        /// Gets or sets IsRemoved.
        /// </summary>
        public bool IsRemoved
        {
            get { return _isRemoved; }
            set
            {
                if (_isRemoved != value)
                {
                    var oldValue = _isRemoved;
                    _isRemoved = value;
                    Validate();
                    FirePropertyChanged("IsRemoved");
                }
            }
        }

        private void ValidateIsCreated()
        {
            string error = null;
            SetValidationError("IsCreated", error);
        }

        private void ValidateIsRemoved()
        {
            string error = null;
            SetValidationError("IsRemoved", error);
        }

        private void ValidateCheckOutUserFullName()
        {
            string error = null;
            SetValidationError("CheckOutUserFullName", error);
        }

        /// <summary>
        /// Gets CheckOutUserFullName.
        /// </summary>
        public string CheckOutUserFullName
        {
            get { return _checkOutUserFullName; }
            internal set
            {
                if (_checkOutUserFullName != value)
                {
                    _checkOutUserFullName = value;
                    FirePropertyChanged("CheckOutUserFullName");
                }
            }
        }

        private void ValidateCheckOutUserId()
        {
            string error = null;
            SetValidationError("CheckOutUserId", error);
        }

        /// <summary>
        /// Gets CheckOutUserId.
        /// </summary>
        public EntityId CheckOutUserId
        {
            get { return _checkOutUserId; }
            internal set
            {
                // Follows the same store-then-compare rule as StereoTypeId. IsLocked reads this
                // id, but its notification is raised by the IsLockedByCurrentUser setter rather
                // than here.
                EntityId oldValue = _checkOutUserId;
                _checkOutUserId = value;
                if (
                    (oldValue == null && _checkOutUserId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_checkOutUserId))
                )
                {
                    FirePropertyChanged("CheckOutUserId");
                }
            }
        }

        /// <summary>
        /// Gets CheckOutUserLogin.
        /// </summary>
        public string CheckOutUserLogin
        {
            get { return _checkOutUserLogin; }
            internal set
            {
                if (_checkOutUserLogin != value)
                {
                    _checkOutUserLogin = value;
                    FirePropertyChanged("CheckOutUserLogin");
                }
            }
        }

        private void ValidateCheckOutUserLogin()
        {
            string error = null;
            SetValidationError("CheckOutUserLogin", error);
        }

        private void ValidateLockedByUser()
        {
            string error = null;
            SetValidationError("LockedByUser", error);
        }

        /// <summary>
        /// Gets or sets LockedByUser.
        /// </summary>
        public string LockedByUser
        {
            get { return _lockedByUser; }
            set
            {
                // Copied before IsLockedByCurrentUser in CopyFromViewData; none of the computed
                // properties reads this value.
                if (_lockedByUser != value)
                {
                    var oldValue = _lockedByUser;
                    _lockedByUser = value;
                    Validate();
                    FirePropertyChanged("LockedByUser");
                }
            }
        }

        private void ValidateIsLockedByCurrentUser()
        {
            string error = null;
            SetValidationError("IsLockedByCurrentUser", error);
        }

        /// <summary>
        /// Gets or sets IsLockedByCurrentUser.
        /// </summary>
        public bool IsLockedByCurrentUser
        {
            get { return _isLockedByCurrentUser; }
            set
            {
                // Besides its own notification, this raises NotModifiedCheckedOutByCurrentUser and
                // IsLocked, which both read this flag. All three are raised after Validate.
                if (_isLockedByCurrentUser != value)
                {
                    var oldValue = _isLockedByCurrentUser;
                    _isLockedByCurrentUser = value;
                    Validate();
                    FirePropertyChanged("IsLockedByCurrentUser");
                    FirePropertyChanged("NotModifiedCheckedOutByCurrentUser");
                    FirePropertyChanged("IsLocked");
                }
            }
        }

        private void ValidateLocalModificationDate()
        {
            string error = null;
            SetValidationError("LocalModificationDate", error);
        }

        /// <summary>
        /// Gets or sets LocalModificationDate.
        /// </summary>
        public DateTime LocalModificationDate
        {
            get { return _localModificationDate; }
            set
            {
                if (_localModificationDate != value)
                {
                    var oldValue = _localModificationDate;
                    _localModificationDate = value;
                    Validate();
                    FirePropertyChanged("LocalModificationDate");
                }
            }
        }

        public bool IsLocked
        {
            get
            {
                // True only when a check-out user id is set and the current-user flag is false; a
                // null CheckOutUserId gives false whatever the flag holds.
                return CheckOutUserId != null && !IsLockedByCurrentUser;
            }
        }

        /// <summary>
        /// Gets or sets LocalPath.
        /// </summary>
        public string LocalPath
        {
            get { return _localPath; }
            set
            {
                if (_localPath != value)
                {
                    var oldValue = _localPath;
                    _localPath = value;
                    Validate();
                    FirePropertyChanged("LocalPath");
                }
            }
        }

        private void ValidateLocalPath()
        {
            string error = null;
            SetValidationError("LocalPath", error);
        }

        /// <summary>
        /// Gets or sets IsLocalChangeOlder.
        /// </summary>
        public bool IsLocalChangeOlder
        {
            get { return _isLocalChangeOlder; }
            set
            {
                // Unlike the other public setters, this one does not call Validate, and in
                // CopyFromViewData it is set from a comparison rather than copied.
                if (_isLocalChangeOlder != value)
                {
                    _isLocalChangeOlder = value;
                    FirePropertyChanged("IsLocalChangeOlder");
                }
            }
        }

        private void ValidateIsLocalChangeOlder()
        {
            string error = null;
            SetValidationError("IsLocalChangeOlder", error);
        }

        /// <summary>
        /// Gets or sets ExceedsFileSizeLimit.
        /// </summary>
        public bool ExceedsFileSizeLimit
        {
            get { return _exceedsFileSizeLimit; }
            set
            {
                if (_exceedsFileSizeLimit != value)
                {
                    var oldValue = _exceedsFileSizeLimit;
                    _exceedsFileSizeLimit = value;
                    Validate();
                    FirePropertyChanged("ExceedsFileSizeLimit");
                }
            }
        }

        private void ValidateExceedsFileSizeLimit()
        {
            string error = null;
            SetValidationError("ExceedsFileSizeLimit", error);
        }

        /// <summary>
        /// Gets or sets FileSize.
        /// </summary>
        public double FileSize
        {
            get { return _fileSize; }
            set
            {
                // Exact double comparison, as in MaxFileSize: any different value, however small
                // the difference, raises a notification and runs Validate again.
                if (_fileSize != value)
                {
                    var oldValue = _fileSize;
                    _fileSize = value;
                    Validate();
                    FirePropertyChanged("FileSize");
                }
            }
        }

        /// <summary>
        /// Gets or sets MaxFileSize.
        /// </summary>
        public double MaxFileSize
        {
            get { return _maxFileSize; }
            set
            {
                if (_maxFileSize != value)
                {
                    var oldValue = _maxFileSize;
                    _maxFileSize = value;
                    Validate();
                    FirePropertyChanged("MaxFileSize");
                }
            }
        }

        private void ValidateFileSize()
        {
            string error = null;
            SetValidationError("FileSize", error);
        }

        private void ValidateMaxFileSize()
        {
            string error = null;
            SetValidationError("MaxFileSize", error);
        }
    }
}
