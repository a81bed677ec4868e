/*
 * Carries one attach relationship between a test case and a file product. The two ends,
 * ClientTestCaseId and ServerFileProductId, have public setters, while the file product's name,
 * stereotype, current state, icon and check-out user are internal, display-only values.
 * CopyFromViewData loads all ten values through their setters, but CopyToViewData writes back only
 * the two ends, so changes to anything else never reach the view data. Setting either end runs
 * Validate, which walks all ten per-property validators.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels {
    [ViewModel( typeof( TestCaseAttachRshipViewData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.Dynamic )]
    public class TestCaseAttachRshipViewModel : ValidatingViewModel {

        private string _fileProductCheckOutUserFullName;
        public string FileProductCheckOutUserFullName { 
            get {
                return _fileProductCheckOutUserFullName;
            }
            internal set {
                // String != compares contents, so repeated loads of the same name stay silent,
                // while a change to or from null fires.
                if (_fileProductCheckOutUserFullName != value) {
                    _fileProductCheckOutUserFullName = value;
                    FirePropertyChanged("FileProductCheckOutUserFullName");
                }
            }
        }

        private string _fileProductName;
        public string FileProductName { 
            get {
                return _fileProductName;
            }
            internal set {
                if (_fileProductName != value) {
                    _fileProductName = value;
                    FirePropertyChanged("FileProductName");
                }
            }
        }

        private string _fileProductStereoTypeName;
        public string FileProductStereoTypeName { 
            get {
                return _fileProductStereoTypeName;
            }
            internal set {
                if (_fileProductStereoTypeName != value) {
                    _fileProductStereoTypeName = value;
                    FirePropertyChanged("FileProductStereoTypeName");
                }
            }
        }

        private byte[] _fileProductCurrentStateIcon;
        public byte[] FileProductCurrentStateIcon { 
            get {
                return _fileProductCurrentStateIcon;
            }
            internal set {
                // Reference comparison: a fresh array with identical bytes still fires, and
                // in-place byte edits do not.
                if (_fileProductCurrentStateIcon != value) {
                    _fileProductCurrentStateIcon = value;
                    FirePropertyChanged("FileProductCurrentStateIcon");
                }
            }
        }

        private string _fileProductCurrentStateName;
        public string FileProductCurrentStateName { 
            get {
                return _fileProductCurrentStateName;
            }
            internal set {
                if (_fileProductCurrentStateName != value) {
                    _fileProductCurrentStateName = value;
                    FirePropertyChanged("FileProductCurrentStateName");
                }
            }
        }

        private EntityId _clientTestCaseId;
        public EntityId ClientTestCaseId { 
            get {
                return _clientTestCaseId;
            }
            set {
                // Order matters: the field is stored, Validate runs against the new value, and
                // only then is the change checked, so validation for the new id is done before
                // FirePropertyChanged is called. Validate runs on every assignment, even when the
                // id is unchanged.
                var currentValue = _clientTestCaseId;
                _clientTestCaseId = value;
                Validate();
                // Null to null stays silent and null to an id always fires. From a non-null id the
                // result depends on EqualsIgnoreVersion, including when the new value is null.
                if (((currentValue == null) && (_clientTestCaseId != null)) ||
                    ((currentValue != null) && (!currentValue.EqualsIgnoreVersion(_clientTestCaseId)))) {
                    FirePropertyChanged("ClientTestCaseId");
                }
            }
        }

        private EntityId _serverFileProductId;
        public EntityId ServerFileProductId { 
            get {
                return _serverFileProductId;
            }
            set {
                var currentValue = _serverFileProductId;
                _serverFileProductId = value;
                Validate();
                if (((currentValue == null) && (_serverFileProductId != null)) ||
                    ((currentValue != null) && (!currentValue.EqualsIgnoreVersion(_serverFileProductId)))) {
                    FirePropertyChanged("ServerFileProductId");
                }
            }
        }

        private EntityId _fileProductCheckOutUserId;
        public EntityId FileProductCheckOutUserId { 
            get {
                return _fileProductCheckOutUserId;
            }
            internal set {
                // Unlike the two ends, this internal setter never calls Validate. It stores the
                // value and calls FirePropertyChanged only on a change found by the null checks
                // and EqualsIgnoreVersion.
                var currentValue = _fileProductCheckOutUserId;
                _fileProductCheckOutUserId = value;
                if (((currentValue == null) && (_fileProductCheckOutUserId != null)) ||
                    ((currentValue != null) && (!currentValue.EqualsIgnoreVersion(_fileProductCheckOutUserId)))) {
                    FirePropertyChanged("FileProductCheckOutUserId");
                }
            }
        }

        private EntityId _fileProductStereoTypeId;
        public EntityId FileProductStereoTypeId { 
            get {
                return _fileProductStereoTypeId;
            }
            internal set {
                var currentValue = _fileProductStereoTypeId;
                _fileProductStereoTypeId = value;
                if (((currentValue == null) && (_fileProductStereoTypeId != null)) ||
                    ((currentValue != null) && (!currentValue.EqualsIgnoreVersion(_fileProductStereoTypeId)))) {
                    FirePropertyChanged("FileProductStereoTypeId");
                }
            }
        }

        private EntityId _fileProductCurrentStateId;
        public EntityId FileProductCurrentStateId { 
            get {
                return _fileProductCurrentStateId;
            }
            internal set {
                var currentValue = _fileProductCurrentStateId;
                _fileProductCurrentStateId = value;
                if (((currentValue == null) && (_fileProductCurrentStateId != null)) ||
                    ((currentValue != null) && (!currentValue.EqualsIgnoreVersion(_fileProductCurrentStateId)))) {
                    FirePropertyChanged("FileProductCurrentStateId");
                }
            }
        }

        /// <summary>
        /// Runs all ten validators in declaration order. Each passes a null message for its own
        /// property to SetValidationError, so none of them reports a non-null error, and one
        /// Validate call makes ten SetValidationError calls.
        /// </summary>
        protected override void Validate() {
            ValidateFileProductCheckOutUserFullName();
            ValidateFileProductName();
            ValidateFileProductStereoTypeName();
            ValidateFileProductCurrentStateIcon();
            ValidateFileProductCurrentStateName();
            ValidateClientTestCaseId();
            ValidateServerFileProductId();
            ValidateFileProductCheckOutUserId();
            ValidateFileProductStereoTypeId();
            ValidateFileProductCurrentStateId();
        }

        /// <summary>
        /// The const matches the name passed to FirePropertyChanged, so the validation key and the
        /// change notification refer to the same property.
        /// </summary>
        private void ValidateFileProductCheckOutUserFullName() {
            const string propertyName = "FileProductCheckOutUserFullName";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateFileProductName() {
            const string propertyName = "FileProductName";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateFileProductStereoTypeName() {
            const string propertyName = "FileProductStereoTypeName";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateFileProductCurrentStateIcon() {
            const string propertyName = "FileProductCurrentStateIcon";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateFileProductCurrentStateName() {
            const string propertyName = "FileProductCurrentStateName";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateClientTestCaseId() {
            const string propertyName = "ClientTestCaseId";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateServerFileProductId() {
            const string propertyName = "ServerFileProductId";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateFileProductCheckOutUserId() {
            const string propertyName = "FileProductCheckOutUserId";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateFileProductStereoTypeId() {
            const string propertyName = "FileProductStereoTypeId";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateFileProductCurrentStateId() {
            const string propertyName = "FileProductCurrentStateId";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData) {
            // A ViewData of another type makes the cast throw. ClientTestCaseId and
            // ServerFileProductId are assigned through their public setters, so one load runs
            // Validate twice, once per end, even when both ids are unchanged.
            var typedViewData = (TestCaseAttachRshipViewData)viewData;
            FileProductCheckOutUserFullName = typedViewData.FileProductCheckOutUserFullName;
            FileProductName = typedViewData.FileProductName;
            FileProductStereoTypeName = typedViewData.FileProductStereoTypeName;
            FileProductCurrentStateIcon = typedViewData.FileProductCurrentStateIcon;
            FileProductCurrentStateName = typedViewData.FileProductCurrentStateName;
            ClientTestCaseId = typedViewData.ClientTestCaseId;
            ServerFileProductId = typedViewData.ServerFileProductId;
            FileProductCheckOutUserId = typedViewData.FileProductCheckOutUserId;
            FileProductStereoTypeId = typedViewData.FileProductStereoTypeId;
            FileProductCurrentStateId = typedViewData.FileProductCurrentStateId;
        }

        protected override void CopyToViewData(ViewData viewData) {
            // Leaves every FileProduct display field of the view data as it was.
            var typedViewData = (TestCaseAttachRshipViewData)viewData;
            typedViewData.ClientTestCaseId = ClientTestCaseId;
            typedViewData.ServerFileProductId = ServerFileProductId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Lazy, so values are read at enumeration time. Order is EntityId, client test case,
            // server file product, check-out user, stereotype and current state, with each null
            // skipped; when all of them are null the sequence yields nothing.
            if (EntityId != null) {
                yield return EntityId;
            }
            if (ClientTestCaseId != null) {
                yield return ClientTestCaseId;
            }
            if (ServerFileProductId != null) {
                yield return ServerFileProductId;
            }
            if (FileProductCheckOutUserId != null) {
                yield return FileProductCheckOutUserId;
            }
            if (FileProductStereoTypeId != null) {
                yield return FileProductStereoTypeId;
            }
            if (FileProductCurrentStateId != null) {
                yield return FileProductCurrentStateId;
            }
        }

        /// <summary>
        /// Goes through the internal setter, so the unchanged-value check and FirePropertyChanged
        /// apply, but Validate is not run.
        /// </summary>
        internal void SetFileProductName( String name ) {
            FileProductName = name;
        }

        /// <summary>
        /// Same route as SetFileProductName: an equal string fires nothing, and Validate is not
        /// run.
        /// </summary>
        internal void SetFileProductStereoTypeName( String stereoTypeName ) {
            FileProductStereoTypeName = stereoTypeName;
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
            // Always yields exactly one element, ServerFileProductId, with no null check, so that
            // element is null until a server end is set.
            yield return ServerFileProductId;
        }

    }
}
