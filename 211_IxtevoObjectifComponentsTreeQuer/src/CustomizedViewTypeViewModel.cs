/*
 * Holds the editable state of one customized view type shown in a tree and keeps it in step with a
 * CustomizedViewTypeViewData. CopyFromViewData loads every field through the property setters, and
 * CopyToViewData writes a subset of them back. Most setters act only on a real change, then rerun
 * the whole Validate pass before raising PropertyChanged. GetObservedEntityIds yields the model's
 * own EntityId and the stereotype's id, skipping either while it is null.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    [ViewModel(typeof(CustomizedViewTypeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class CustomizedViewTypeViewModel : ValidatingViewModel, ITreeViewModel
    {
        /// <summary>
        /// Returns CommentValidator alone as the command extension kind this view model accepts;
        /// the Generic command setting comes from the class attribute instead.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.CommentValidator; }
        }

        public CustomizedViewTypeViewModel()
        {
        }

        private Guid _viewUuid;
        public Guid ViewUuid
        {
            get { return _viewUuid; }
            set
            {
                // Because of this inequality check, assigning the Guid the property already holds
                // does nothing: it causes no validation pass and no PropertyChanged event.
                if (_viewUuid != value)
                {
                    Guid oldValue = _viewUuid;
                    _viewUuid = value;
                    // Validate runs before FirePropertyChanged, so handlers of the change see
                    // validation errors already computed for the new value. The same order holds
                    // in every validating setter here.
                    Validate();
                    FirePropertyChanged("ViewUuid");
                }
            }
        }

        private Guid _customizedViewUuid;
        public Guid CustomizedViewUuid
        {
            get { return _customizedViewUuid; }
            set
            {
                if (_customizedViewUuid != value)
                {
                    Guid oldValue = _customizedViewUuid;
                    _customizedViewUuid = value;
                    Validate();
                    FirePropertyChanged("CustomizedViewUuid");
                }
            }
        }

        private String _name;
        public String Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    String oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private String _stereoTypeName;
        public String StereoTypeName
        {
            get { return _stereoTypeName; }
            // This setter is internal and, unlike its neighbours, skips Validate. It only stores
            // the name and notifies when the value differs.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // Unlike the other setters, this one always stores the value and reruns Validate,
                // even when nothing changed; only the notification depends on a comparison.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // && binds tighter than ||, so the event fires in two cases: the id goes from null
                // to non-null, or a non-null old id is not EqualsIgnoreVersion to the new one.
                // Example: old X at version 1 and new X at version 2 compare equal, so no event
                // fires. Null to null fires nothing, and X to null leaves the decision to
                // EqualsIgnoreVersion called with null.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private String _viewDataTypeId;
        public String ViewDataTypeId
        {
            get { return _viewDataTypeId; }
            set
            {
                if (_viewDataTypeId != value)
                {
                    String oldValue = _viewDataTypeId;
                    _viewDataTypeId = value;
                    Validate();
                    FirePropertyChanged("ViewDataTypeId");
                }
            }
        }

        /// <summary>
        /// Runs every per-property check in a fixed order. A setter that calls this therefore
        /// revalidates the whole model, not just the property it changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateViewUuid();
            ValidateCustomizedViewUuid();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateViewDataTypeId();
            ValidateStereoTypeHierarchy();
            ValidateIcon();
        }

        /// <summary>
        /// Each Validate method pairs its property name with an error message and passes both to
        /// SetValidationError; here the message is null.
        /// </summary>
        private void ValidateViewUuid()
        {
            String propertyName = "ViewUuid";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateCustomizedViewUuid()
        {
            String propertyName = "CustomizedViewUuid";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateName()
        {
            String propertyName = "Name";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            String propertyName = "StereoTypeName";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            String propertyName = "StereoTypeId";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateViewDataTypeId()
        {
            String propertyName = "ViewDataTypeId";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other ViewData type is passed in.
            var source = (CustomizedViewTypeViewData)viewData;
            // Assigning through the setters means each field that differs from its current value
            // triggers Validate and a notification, so one load can run Validate up to eight
            // times.
            ViewUuid = source.ViewUuid;
            CustomizedViewUuid = source.CustomizedViewUuid;
            Name = source.Name;
            StereoTypeName = source.StereoTypeName;
            StereoTypeId = source.StereoTypeId;
            ViewDataTypeId = source.ViewDataTypeId;
            StereoTypeHierarchy = source.StereoTypeHierarchy;
            Icon = source.Icon;
        }

        /// <summary>
        /// Writes back only ViewUuid, CustomizedViewUuid, Name, StereoTypeId and Icon.
        /// StereoTypeName, ViewDataTypeId and StereoTypeHierarchy are read in by CopyFromViewData
        /// but not written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var target = (CustomizedViewTypeViewData)viewData;
            target.ViewUuid = ViewUuid;
            target.CustomizedViewUuid = CustomizedViewUuid;
            target.Name = Name;
            target.StereoTypeId = StereoTypeId;
            target.Icon = Icon;
        }

        /// <summary>
        /// As an iterator, this body runs only when the result is enumerated, so the null checks
        /// see the ids as they are at that moment. With both ids set it yields EntityId and then
        /// StereoTypeId; with neither set it yields an empty sequence.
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
        }

        private String _stereoTypeHierarchy;
        public String StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    String oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            String propertyName = "StereoTypeHierarchy";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }

        private byte[] _icon;
        public byte[] Icon
        {
            get { return _icon; }
            set
            {
                // Compares array references, not contents. A new array with identical bytes still
                // triggers Validate and a notification, while editing the current array in place
                // triggers neither.
                if (_icon != value)
                {
                    byte[] oldValue = _icon;
                    _icon = value;
                    Validate();
                    FirePropertyChanged("Icon");
                }
            }
        }

        private void ValidateIcon()
        {
            String propertyName = "Icon";
            String errorMessage = null;

            SetValidationError(propertyName, errorMessage);
        }
    }
}
