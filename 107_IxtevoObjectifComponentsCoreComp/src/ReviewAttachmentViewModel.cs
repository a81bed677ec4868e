/*
 * Holds a review attachment's display state for binding. CopyFromViewData fills ten properties
 * from a ReviewAttachmentViewData, and each setter raises a change notification only when the
 * value really changes. FileProductId is the only property with a public setter and the only value
 * CopyToViewData writes back, so the others serve as display data filled from the view data. Each
 * per-property validator clears its error, so Validate, which the FileProductId setter runs,
 * leaves the model without validation errors. GetObservedEntityIds yields the model's own id and
 * each non-null referenced id, and GetDevianceCommandContextEntityIds yields only the file product
 * id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Links this model to ReviewAttachmentViewData; CopyFromViewData and CopyToViewData cast to
    /// that type, so passing any other view data throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ReviewAttachmentViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class ReviewAttachmentViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields are assigned only inside the property setters below, which is what keeps
        /// the change notifications in step with the stored values.
        /// </summary>
        private String _fileProductName;

        private EntityId _fileProductId;

        private String _fileProductFileExtension;

        private String _checkOutUserFullName;

        private String _stereoTypeName;

        /// <summary>
        /// Arrays are compared by reference in the setter, so a new array holding the same bytes
        /// still counts as a change and fires a notification.
        /// </summary>
        private Byte[] _currentStateIcon;

        private String _currentStateName;

        private EntityId _checkOutUserId;

        private EntityId _stereoTypeId;

        private EntityId _currentStateId;

        public String FileProductName
        {
            get => _fileProductName;
            internal set
            {
                // String == compares contents, so assigning an equal string fires nothing; the
                // internal setter leaves CopyFromViewData as the route shown for filling it.
                if (_fileProductName == value)
                {
                    return;
                }

                _fileProductName = value;
                this.FirePropertyChanged();
            }
        }

        public EntityId FileProductId
        {
            get => _fileProductId;
            // Publicly settable, unlike the other properties of this model, and the one value
            // CopyToViewData sends back.
            set
            {
                EntityId oldFileProductId = _fileProductId;
                _fileProductId = value;
                // Validate runs before the change test, so it runs on every assignment, even one
                // that keeps the same id.
                Validate();
                // Ids are compared with EqualsIgnoreVersion, so replacing an id with the same
                // entity at another version raises no notification; null to null fires nothing,
                // and null to an id always fires.
                if (oldFileProductId == null && _fileProductId != null || oldFileProductId != null && !oldFileProductId.EqualsIgnoreVersion(_fileProductId))
                {
                    this.FirePropertyChanged();
                }
            }
        }

        public String FileProductFileExtension
        {
            get => _fileProductFileExtension;
            internal set
            {
                if (_fileProductFileExtension == value)
                {
                    return;
                }

                _fileProductFileExtension = value;
                this.FirePropertyChanged();
            }
        }

        public String CheckOutUserFullName
        {
            get => _checkOutUserFullName;
            internal set
            {
                if (_checkOutUserFullName == value)
                {
                    return;
                }

                _checkOutUserFullName = value;
                this.FirePropertyChanged();
            }
        }

        public String StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName == value)
                {
                    return;
                }

                _stereoTypeName = value;
                this.FirePropertyChanged();
            }
        }

        public Byte[] CurrentStateIcon
        {
            get => _currentStateIcon;
            internal set
            {
                if (_currentStateIcon == value)
                {
                    return;
                }

                _currentStateIcon = value;
                this.FirePropertyChanged();
            }
        }

        public String CurrentStateName
        {
            get => _currentStateName;
            internal set
            {
                if (_currentStateName == value)
                {
                    return;
                }

                _currentStateName = value;
                this.FirePropertyChanged();
            }
        }

        public EntityId CheckOutUserId
        {
            get => _checkOutUserId;
            // Same change test as FileProductId, but this setter does not call Validate.
            internal set
            {
                EntityId oldCheckOutUserId = _checkOutUserId;
                _checkOutUserId = value;
                if (oldCheckOutUserId == null && _checkOutUserId != null || oldCheckOutUserId != null && !oldCheckOutUserId.EqualsIgnoreVersion(_checkOutUserId))
                {
                    this.FirePropertyChanged();
                }
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            // Same version-insensitive change test; a version-only difference fires nothing.
            internal set
            {
                EntityId oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                if (oldStereoTypeId == null && _stereoTypeId != null || oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                {
                    this.FirePropertyChanged();
                }
            }
        }

        public EntityId CurrentStateId
        {
            get => _currentStateId;
            // Same version-insensitive change test; a version-only difference fires nothing.
            internal set
            {
                EntityId oldCurrentStateId = _currentStateId;
                _currentStateId = value;
                if (oldCurrentStateId == null && _currentStateId != null || oldCurrentStateId != null && !oldCurrentStateId.EqualsIgnoreVersion(_currentStateId))
                {
                    this.FirePropertyChanged();
                }
            }
        }

        public ReviewAttachmentViewModel()
        {
        }

        /// <summary>
        /// Runs the per-property checks in declaration order; each passes a null message to
        /// SetValidationError under its property's name, so after a run no property here carries an
        /// error.
        /// </summary>
        protected override void Validate()
        {
            ValidateFileProductName();
            ValidateFileProductId();
            ValidateFileProductFileExtension();
            ValidateCheckOutUserFullName();
            ValidateStereoTypeName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCheckOutUserId();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
        }

        /// <summary>
        /// A null message clears whatever error was stored under this property name; the same
        /// pattern repeats for every validator below.
        /// </summary>
        private void ValidateFileProductName()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("FileProductName", errorMessage);
        }

        private void ValidateFileProductId()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("FileProductId", errorMessage);
        }

        private void ValidateFileProductFileExtension()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("FileProductFileExtension", errorMessage);
        }

        private void ValidateCheckOutUserFullName()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("CheckOutUserFullName", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateCurrentStateIcon()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("CurrentStateIcon", errorMessage);
        }

        private void ValidateCurrentStateName()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("CurrentStateName", errorMessage);
        }

        private void ValidateCheckOutUserId()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("CheckOutUserId", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateCurrentStateId()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("CurrentStateId", errorMessage);
        }

        /// <summary>
        /// Assigns through the properties rather than the fields so that bindings hear about each
        /// changed value; FileProductId is set second, so its Validate call runs while the later
        /// values are still the previous ones.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ReviewAttachmentViewData)viewData;

            this.FileProductName = data.FileProductName;
            this.FileProductId = data.FileProductId;
            this.FileProductFileExtension = data.FileProductFileExtension;
            this.CheckOutUserFullName = data.CheckOutUserFullName;
            this.StereoTypeName = data.StereoTypeName;
            this.CurrentStateIcon = data.CurrentStateIcon;
            this.CurrentStateName = data.CurrentStateName;
            this.CheckOutUserId = data.CheckOutUserId;
            this.StereoTypeId = data.StereoTypeId;
            this.CurrentStateId = data.CurrentStateId;
        }

        /// <summary>
        /// Writes back only FileProductId; the other nine values come from the view data and are
        /// never returned to it.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ReviewAttachmentViewData)viewData;

            data.FileProductId = this.FileProductId;
        }

        /// <summary>
        /// Lazily yields the model's own EntityId followed by each non-null referenced id in a
        /// fixed order; when every id is null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.FileProductId != null)
            {
                yield return this.FileProductId;
            }
            if (this.CheckOutUserId != null)
            {
                yield return this.CheckOutUserId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
            if (this.CurrentStateId != null)
            {
                yield return this.CurrentStateId;
            }
        }

        /// <summary>
        /// Yields at most one id, the file product id, and nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (this.FileProductId != null)
            {
                yield return this.FileProductId;
            }
        }
    }
}
