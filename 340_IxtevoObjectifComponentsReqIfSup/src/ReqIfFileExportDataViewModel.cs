/*
 * Backs the dialog that exports to a ReqIF file. It holds the target path, title, comment and the
 * chosen mapping, exchange and package, copies them to and from ReqIfFileExportDataViewData, and
 * keeps validation errors current. Every setter that changes a value reruns the full Validate pass
 * before raising its change notification, so bindings see fresh errors. Errors are only produced
 * for an empty file path, an empty title and a package that is null or lacks create access; the
 * package error is recorded on both the package id and the package name. GetObservedEntityIds
 * lists every non-null id so that changes to those entities are tracked.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    [ViewModel(typeof (ReqIfFileExportDataViewData))]
    public class ReqIfFileExportDataViewModel : ValidatingViewModel
    {
        private string _filePath;
        private EntityId _selectedMappingId;
        private EntityId _selectedReqIfExchangeId;
        private EntityId _reqIfExchangePackageId;
        private string _reqIfExchangePackageName;
        private string _newMappingName;
        private string _title;
        private string _comment;
        private string _lastDirectory;

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;

                    // Remembering the directory of each new path lets it be reused later. For
                    // example, a path of C:\exports\spec.reqif gives C:\exports, and a null or
                    // empty path gives an empty string. The LastDirectory setter validates and
                    // notifies first, so its change event comes before the one for FilePath.
                    LastDirectory = !string.IsNullOrEmpty(value) 
                        ? System.IO.Path.GetDirectoryName(value) 
                        : string.Empty;

                    Validate();
                    FirePropertyChanged("FilePath");
                }
            }
        }

        public EntityId SelectedMappingId
        {
            get { return _selectedMappingId; }
            set
            {
                var oldValue = _selectedMappingId;
                _selectedMappingId = value;
                // Validate runs before the version-insensitive comparison. The new id is stored
                // even when no notification fires, for example when only the version part changed.
                Validate();
                if ((oldValue == null && _selectedMappingId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedMappingId)))
                {
                    FirePropertyChanged("SelectedMappingId");
                }
            }
        }

        public EntityId SelectedReqIfExchangeId
        {
            get { return _selectedReqIfExchangeId; }
            set
            {
                var oldValue = _selectedReqIfExchangeId;
                _selectedReqIfExchangeId = value;
                
                // An exchange the user cannot read is replaced by null before validation and
                // notification, so the getter never returns a non-null id that lacks read access.
                if (_selectedReqIfExchangeId != null && 
                    !_selectedReqIfExchangeId.HasReadAccessKind())
                {
                    _selectedReqIfExchangeId = null;
                }

                Validate();
                if ((oldValue == null && _selectedReqIfExchangeId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedReqIfExchangeId)))
                {
                    FirePropertyChanged("SelectedReqIfExchangeId");
                }
                
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    Validate();
                    FirePropertyChanged("Title");
                }
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    Validate();
                    FirePropertyChanged("Comment");
                }
            }
        }

        public EntityId ReqIfExchangePackageId
        {
            get { return _reqIfExchangePackageId; }
            set
            {
                var oldValue = _reqIfExchangePackageId;
                _reqIfExchangePackageId = value;
                Validate();
                if ((oldValue == null && _reqIfExchangePackageId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_reqIfExchangePackageId)))
                {
                    FirePropertyChanged("ReqIfExchangePackageId");
                }
            }
        }

        public string ReqIfExchangePackageName
        {
            get { return _reqIfExchangePackageName; }
            set
            {
                if (_reqIfExchangePackageName != value)
                {
                    _reqIfExchangePackageName = value;
                    Validate();
                    FirePropertyChanged("ReqIfExchangePackageName");
                }
            }
        }

        public string NewMappingName
        {
            get { return _newMappingName; }
            set
            {
                if (_newMappingName != value)
                {
                    _newMappingName = value;
                    Validate();
                    FirePropertyChanged("NewMappingName");
                }
            }
        }

        public ReqIfFileExportDataViewModel()
        {
            // Validating at construction records the empty-path, empty-title and forbidden-package
            // errors before any data arrives.
            Validate();
        }

        /// <summary>
        /// Each pass recomputes every property's error from the current field values, so the order
        /// of the calls below does not change the outcome.
        /// </summary>
        protected override void Validate()
        {
            ValidateFilePath();
            ValidateSelectedMappingId();
            ValidateSelectedReqIfExchangeId();
            ValidateTitle();
            ValidateComment();
            ValidateReqIfExchangePackageId();
            ValidateReqIfExchangePackageName();
            ValidateNewMappingName();
            ValidateLastDirectory();
        }

        private void ValidateFilePath()
        {
            string error = null;

            // IsNullOrEmpty lets a path made only of whitespace pass.
            if (string.IsNullOrEmpty(_filePath))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_FilePathIsEmpty");
            }

            SetValidationError("FilePath", error);
        }

        private void ValidateSelectedMappingId()
        {
            string error = null;

            SetValidationError("SelectedMappingId", error);
        }

        private void ValidateSelectedReqIfExchangeId()
        {
            string error = null;

            SetValidationError("SelectedReqIfExchangeId", error);
        }

        private void ValidateTitle()
        {
            string error = null;

            if (string.IsNullOrEmpty(_title))
            {
                error = LocalizationService.Localize("ReqIfFileExportDataView_Validation_TitleIsEmpty");
            }

            SetValidationError("Title", error);
        }

        private void ValidateComment()
        {
            string error = null;
            
            SetValidationError("Comment", error);
        }

        private void ValidateReqIfExchangePackageId()
        {
            string error = null;

            if (_reqIfExchangePackageId == null)
            {
                error = "<ReqIfExchangePackageId> must not be null.";
            }

            // The stored error comes from OnReqIfExchangePackageHasNoRights, which also covers the
            // null case: a null package or one without create access yields the localized
            // forbidden message, and otherwise the result is an empty string.
            error = OnReqIfExchangePackageHasNoRights();
            
            SetValidationError("ReqIfExchangePackageId", error);
        }

        /// <summary>
        /// Returns the localized forbidden message when the package is null or lacks create access,
        /// and string.Empty otherwise. Both package validations store this result.
        /// </summary>
        private string OnReqIfExchangePackageHasNoRights()
        {
            string validationError = string.Empty;
            if ((_reqIfExchangePackageId == null) || (!_reqIfExchangePackageId.HasCreateAccessKind()))
            {
                validationError = LocalizationService.Localize("ReqIfFileExportDataView_Validation_PackageIsForbidden");
            }
            return validationError;
        }

        private void ValidateReqIfExchangePackageName()
        {
            string error = null;

            // The name shares the package's rights check, so the name field shows the same error
            // as the package id.
            error = OnReqIfExchangePackageHasNoRights();

            SetValidationError("ReqIfExchangePackageName", error);
        }

        private void ValidateNewMappingName()
        {
            string error = null;

            SetValidationError("NewMappingName", error);
        }

        /// <summary>
        /// Setters run one at a time, and each changed value triggers Validate, so intermediate
        /// passes see a mix of old and new values. LastDirectory is assigned after FilePath, so the
        /// directory from the view data replaces the one derived from the path. An incoming
        /// exchange id without read access ends up as null.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (ReqIfFileExportDataViewData) viewData;
            FilePath = vd.FilePath;
            SelectedMappingId = vd.SelectedMappingId;
            SelectedReqIfExchangeId = vd.SelectedReqIfExchangeId;
            ReqIfExchangePackageId = vd.ReqIfExchangePackageId;
            ReqIfExchangePackageName = vd.ReqIfExchangePackageName;
            NewMappingName = vd.NewMappingName;
            Title = vd.Title;
            Comment = vd.Comment;
            LastDirectory = vd.LastDirectory;
        }

        /// <summary>
        /// Values are written back through the getters, so an exchange id that was cleared for
        /// lacking read access is exported as null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (ReqIfFileExportDataViewData) viewData;
            vd.FilePath = FilePath;
            vd.SelectedMappingId = SelectedMappingId;
            vd.SelectedReqIfExchangeId = SelectedReqIfExchangeId;
            vd.ReqIfExchangePackageId = ReqIfExchangePackageId;
            vd.ReqIfExchangePackageName = ReqIfExchangePackageName;
            vd.NewMappingName = NewMappingName;
            vd.Title = Title;
            vd.Comment = Comment;
            vd.LastDirectory = LastDirectory;
        }

        /// <summary>
        /// Yields non-null ids only, in this order: own entity, mapping, exchange, package.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            
            if (SelectedMappingId != null)
            {
                yield return SelectedMappingId;
            }
            
            if (SelectedReqIfExchangeId != null)
            {
                yield return SelectedReqIfExchangeId;
            }

            if (ReqIfExchangePackageId != null)
            {
                yield return ReqIfExchangePackageId;
            }
        }

        public string LastDirectory
        {
            get { return _lastDirectory; }
            set
            {
                // Any change, including the one made from the FilePath setter, reruns validation
                // even though LastDirectory itself never gets an error.
                if (_lastDirectory != value)
                {
                    _lastDirectory = value;
                    Validate();
                    FirePropertyChanged("LastDirectory");
                }
            }
        }

        private void ValidateLastDirectory()
        {
            string error = null;

            SetValidationError("LastDirectory", error);
        }
    }
}
