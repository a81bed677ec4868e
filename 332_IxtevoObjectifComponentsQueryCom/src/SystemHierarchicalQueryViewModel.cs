/*
 * A validating view model for a hierarchical system query that also implements ITreeViewModel. It
 * carries a name, a stereotype id, name and hierarchy, and an icon held as raw bytes. Its
 * attributes register it for SystemHierarchicalQueryViewData with the Generic extended-command
 * setting, and it reports GridTreeField as its command extension kind. Setters validate and notify
 * on change, comparing ids while ignoring version and comparing the icon by reference. Every
 * validation check records a null error.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(SystemHierarchicalQueryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]   
    public class SystemHierarchicalQueryViewModel : ValidatingViewModel, ITreeViewModel
    {
        #region CTR

        public SystemHierarchicalQueryViewModel()
        {
        }

        #endregion

        #region Extensions
        /// <summary>
        /// Returns GridTreeField regardless of the instance's state.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                return CommandExtensionKind.GridTreeField;
            }
        }

        #endregion

        #region Properties

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // This internal setter only notifies and does not validate. The value is loaded from
            // the view data but not written back.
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
            // Stored and validated on every assignment, but notified only when the id changes
            // identity. A version-only change produces no event.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Runs five checks, each passing a null error under its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateIcon();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }
        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        #endregion

        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Every value passes through its setter, so changed values validate and notify.
            // StereoTypeName is set here through its internal setter.
            var data = (SystemHierarchicalQueryViewData)viewData;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            this.Icon = data.Icon;
        }

        /// <summary>
        /// StereoTypeName and StereoTypeHierarchy stay on the view model; only the name, stereotype
        /// id and icon are written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SystemHierarchicalQueryViewData)viewData;
            data.Name = this.Name;
            data.StereoTypeId = StereoTypeId;
            data.Icon = this.Icon;

        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (this.StereoTypeId != null)
                yield return this.StereoTypeId;
        }
        #endregion
        private byte[] _icon;
        public byte[] Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Arrays compare by reference, so a new array holding the same bytes still counts
                // as a change and fires the event. Changing bytes inside the current array does
                // not fire it.
                if (_icon != value)
                {
                    var oldValue = _icon;
                    _icon = value;
                    Validate();
                    FirePropertyChanged("Icon");
                }

            }
        }
        private void ValidateIcon()
        {
            string validationError = null;
            SetValidationError("Icon", validationError);
        }
    }
}
