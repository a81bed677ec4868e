using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// Cached view model for one user-defined extension command. It copies its values from
    /// CachedExtensionCommandViewData and builds a UserDefinedProductlineExtensionCommand from
    /// them.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.CachedExtensionCommandViewData))]
    public class CachedExtensionCommandViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel, ICachedUserDefinedCommandInfo
    {
        #region Fields

        /// <summary>
        /// Holds the backing field for <see cref="Name" /> </summary>
        private string _name;

        /// <summary>
        /// Holds the backing field for <see cref="IsTopLevelCommandInContextMenu" /> </summary>
        private bool _isTopLevelCommandInContextMenu;

        /// <summary>
        /// Holds the backing field for <see cref="ContextMenuGroupName" /> </summary>
        private string _contextMenuGroupName;

        /// <summary>
        /// Holds the backing field for <see cref="Icon" /> </summary>
        private byte[] _icon;

        /// <summary>
        /// Holds the backing field for <see cref="Localizations" /> </summary>
        private string _localizations;

        /// <summary>
        /// Holds the backing field for <see cref="Weight" /> </summary>
        private long _weight;

        /// <summary>
        /// Holds the backing field for <see cref="StereoTypeName" /> </summary>
        private string _stereoTypeName;

        /// <summary>
        /// Holds the backing field for <see cref="ExtensionEntityOrWrapperType" /> </summary>
        private string _extensionEntityOrWrapperType;

        /// <summary>
        /// Holds the backing field for <see cref="ExtensionName" /> </summary>
        private string _extensionName;

        /// <summary>
        /// Holds the backing field for <see cref="StereoTypeId" /> </summary>
        private EntityId _stereoTypeId;

        /// <summary>
        /// Holds the backing field for <see cref="ExtensionId" /> </summary>
        private EntityId _extensionId;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Gets the value indicating whether <see cref="ViewModel.FirePropertyChanged" /> should be triggered by the backing field
        /// accessors </summary>
        protected override bool DisableFirePropertyChanged
        {
            get
            {
                // This is true for every instance of this type. The base class reads it to decide
                // how notifications from the backing field accessors are handled.
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="Name" /> property </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Validation and notification run only when the value really changes. Assigning
                // the same string again has no effect.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="IsTopLevelCommandInContextMenu" /> property </summary>
        public bool IsTopLevelCommandInContextMenu
        {
            get
            {
                return _isTopLevelCommandInContextMenu;
            }
            set
            {
                if (_isTopLevelCommandInContextMenu != value)
                {
                    _isTopLevelCommandInContextMenu = value;
                    Validate();
                    FirePropertyChanged("IsTopLevelCommandInContextMenu");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="ContextMenuGroupName" /> property </summary>
        public string ContextMenuGroupName
        {
            get
            {
                return _contextMenuGroupName;
            }
            set
            {
                if (_contextMenuGroupName != value)
                {
                    _contextMenuGroupName = value;
                    Validate();
                    FirePropertyChanged("ContextMenuGroupName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="Icon" /> property </summary>
        public byte[] Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Arrays are compared by reference here. A new array with identical bytes still
                // counts as a change, so it triggers validation and a notification.
                if (_icon != value)
                {
                    _icon = value;
                    Validate();
                    FirePropertyChanged("Icon");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="Localizations" /> property </summary>
        public string Localizations
        {
            get
            {
                return _localizations;
            }
            set
            {
                if (_localizations != value)
                {
                    _localizations = value;
                    Validate();
                    FirePropertyChanged("Localizations");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="Weight" /> property </summary>
        public long Weight
        {
            get
            {
                return _weight;
            }
            set
            {
                if (_weight != value)
                {
                    _weight = value;
                    Validate();
                    FirePropertyChanged("Weight");
                }
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="StereoTypeName" /> property </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // The setter is internal and, unlike the public setters, does not call Validate. In
            // this type the value is only assigned from view data.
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
        /// Gets or sets the value of the <see cref="ExtensionEntityOrWrapperType" /> property </summary>
        public string ExtensionEntityOrWrapperType
        {
            get
            {
                return _extensionEntityOrWrapperType;
            }
            set
            {
                if (_extensionEntityOrWrapperType != value)
                {
                    _extensionEntityOrWrapperType = value;
                    Validate();
                    FirePropertyChanged("ExtensionEntityOrWrapperType");
                }
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="ExtensionName" /> property </summary>
        public string ExtensionName
        {
            get
            {
                return _extensionName;
            }
            // The setter is internal and does not call Validate. The value is only assigned from
            // view data.
            internal set
            {
                if (_extensionName != value)
                {
                    _extensionName = value;
                    FirePropertyChanged("ExtensionName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="StereoTypeId" /> property </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // The new id is always stored and validated. A notification is raised only when
                // the entity identity differs, ignoring version. An id that differs only in
                // version is therefore stored without a notification.
                EntityId before = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((before == null && _stereoTypeId != null) || (before != null && !before.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="ExtensionId" /> property </summary>
        public EntityId ExtensionId
        {
            get
            {
                return _extensionId;
            }
            set
            {
                // Same rule as StereoTypeId: always store and validate, and notify only when the
                // identity changes regardless of version.
                EntityId before = _extensionId;
                _extensionId = value;
                Validate();
                if ((before == null && _extensionId != null) || (before != null && !before.EqualsIgnoreVersion(_extensionId)))
                {
                    FirePropertyChanged("ExtensionId");
                }
            }
        }

        #endregion // Properties

        #region Contructors

        /// <summary>
        /// Creates a new <see cref="CachedExtensionCommandViewModel" /> instance </summary>
        public CachedExtensionCommandViewModel()
            : base()
        {
        }

        #endregion // Contructors

        #region Methods

        /// <summary>
        /// Validates the current values of this <see cref="ValidatingViewModel" /> </summary>
        protected override void Validate()
        {
            // Runs every property validator on each change, so each property's error state is
            // refreshed whichever property was set.
            ValidateName();
            ValidateIsTopLevelCommandInContextMenu();
            ValidateContextMenuGroupName();
            ValidateIcon();
            ValidateLocalizations();
            ValidateWeight();
            ValidateStereoTypeName();
            ValidateExtensionEntityOrWrapperType();
            ValidateExtensionName();
            ValidateStereoTypeId();
            ValidateExtensionId();
        }

        /// <summary>
        /// Validates the value of the <see cref="Name" /> property </summary>
        private void ValidateName()
        {
            // Every validator in this type sets a null error. This clears any error previously
            // recorded for the property, so this view model never reports a validation error.
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="IsTopLevelCommandInContextMenu" /> property </summary>
        private void ValidateIsTopLevelCommandInContextMenu()
        {
            string validationError = null;
            SetValidationError("IsTopLevelCommandInContextMenu", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="ContextMenuGroupName" /> property </summary>
        private void ValidateContextMenuGroupName()
        {
            string validationError = null;
            SetValidationError("ContextMenuGroupName", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="Icon" /> property </summary>
        private void ValidateIcon()
        {
            string validationError = null;
            SetValidationError("Icon", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="Localizations" /> property </summary>
        private void ValidateLocalizations()
        {
            string validationError = null;
            SetValidationError("Localizations", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="Weight" /> property </summary>
        private void ValidateWeight()
        {
            string validationError = null;
            SetValidationError("Weight", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="StereoTypeName" /> property </summary>
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="ExtensionEntityOrWrapperType" /> property </summary>
        private void ValidateExtensionEntityOrWrapperType()
        {
            string validationError = null;
            SetValidationError("ExtensionEntityOrWrapperType", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="ExtensionName" /> property </summary>
        private void ValidateExtensionName()
        {
            string validationError = null;
            SetValidationError("ExtensionName", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="StereoTypeId" /> property </summary>
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        /// <summary>
        /// Validates the value of the <see cref="ExtensionId" /> property </summary>
        private void ValidateExtensionId()
        {
            string validationError = null;
            SetValidationError("ExtensionId", validationError);
        }

        /// <summary>
        /// Copies the properties from the ViewData instance with the specified ID to this ViewModel instance </summary>
        /// <param name="viewData"> ViewData instance that holds the new values for this ViewModel instance </param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is of any other type. The
            // framework pairs this view model with CachedExtensionCommandViewData through the
            // ViewModel attribute.
            CachedExtensionCommandViewData CachedExtensionCommandViewData = (CachedExtensionCommandViewData)viewData;
            Name = CachedExtensionCommandViewData.Name;
            IsTopLevelCommandInContextMenu = CachedExtensionCommandViewData.IsTopLevelCommandInContextMenu;
            ContextMenuGroupName = CachedExtensionCommandViewData.ContextMenuGroupName;
            Icon = CachedExtensionCommandViewData.Icon;
            Localizations = CachedExtensionCommandViewData.Localizations;
            Weight = CachedExtensionCommandViewData.Weight;
            StereoTypeName = CachedExtensionCommandViewData.StereoTypeName;
            ExtensionEntityOrWrapperType = CachedExtensionCommandViewData.ExtensionEntityOrWrapperType;
            ExtensionName = CachedExtensionCommandViewData.ExtensionName;
            // The ids are assigned last. Each assignment goes through the setter, so a
            // version-only change is stored without a notification.
            StereoTypeId = CachedExtensionCommandViewData.StereoTypeId;
            ExtensionId = CachedExtensionCommandViewData.ExtensionId;
        }

        /// <summary>
        /// Copies the properties of this ViewModel instance to the specified ViewData instance </summary>
        /// <param name="viewData"> ViewData instance that will receive the current property values of this ViewModel instance
        /// </param>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // Only the publicly settable values are written back. StereoTypeName and ExtensionName
            // are not assigned here.
            CachedExtensionCommandViewData CachedExtensionCommandViewData = (CachedExtensionCommandViewData)viewData;
            CachedExtensionCommandViewData.Name = Name;
            CachedExtensionCommandViewData.IsTopLevelCommandInContextMenu = IsTopLevelCommandInContextMenu;
            CachedExtensionCommandViewData.ContextMenuGroupName = ContextMenuGroupName;
            CachedExtensionCommandViewData.Icon = Icon;
            CachedExtensionCommandViewData.Localizations = Localizations;
            CachedExtensionCommandViewData.Weight = Weight;
            CachedExtensionCommandViewData.ExtensionEntityOrWrapperType = ExtensionEntityOrWrapperType;
            CachedExtensionCommandViewData.StereoTypeId = StereoTypeId;
            CachedExtensionCommandViewData.ExtensionId = ExtensionId;
        }

        /// <summary>
        /// Gets the <see cref="EntityId" /> instances that determine the entities this <see cref="ViewModel" /> observes </summary>
        /// <returns> <see cref="EntityId" /> instances that determine the entities this <see cref="ViewModel" /> observes </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This is an iterator, so the ids are produced lazily each time it is enumerated. The
            // order is own id, stereotype, extension, and null ids are skipped, so the sequence
            // may be empty.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (ExtensionId != null)
            {
                yield return ExtensionId;
            }
        }

        #endregion // Methods

        #region ICachedUserDefinedCommandInfo Members

        /// <summary>
        /// Returns null when StereoTypeId is null, that is, for a command without a stereotype.
        /// </summary>
        public string RequiredStereoTypeId
        {
            get
            {
                return this.StereoTypeId?.Id;
            }
        }

        /// <summary>
        /// Builds a new command object on every call. The localization XML is parsed again each
        /// time. The command is bound to this entity and its extension, and is offered for the
        /// extension's entity or wrapper type and stereotype name.
        /// </summary>
        public IUserDefinedViewModelCommand CreateCommand()
        {
            return new UserDefinedProductlineExtensionCommand(this.EntityId, this.ExtensionId)
            {
                CommandName = this.Name,
                IsTopLevelCommandInContextMenu = this.IsTopLevelCommandInContextMenu,
                ContextMenuGroupName = this.ContextMenuGroupName,
                Weight = this.Weight,
                Icon = this.Icon,
                Localizations = DeserializeLocalizations(this.Localizations),
                AvailableForEntityType = this.ExtensionEntityOrWrapperType,
                AvailableForStereoType = this.StereoTypeName
            };
        }

        /// <summary>
        /// Turns the localization XML into a culture-to-label map. For example, a German label
        /// "Prüfen" and an English label "Check" give { "de-DE": "Prüfen", "en-US": "Check" }. Null
        /// or empty input, unparseable XML and a null parse result all give an empty map and never
        /// an exception.
        /// </summary>
        private Dictionary<string, string> DeserializeLocalizations(string localizationsXml)
        {
            var result = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(localizationsXml))
            {
                return result;
            }

            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings.UserDefinedCommandLocalizations deserialized = null;
            // Any exception from parsing is swallowed. Malformed XML then yields no labels instead
            // of failing command creation.
            try
            {
                deserialized = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings.UserDefinedCommandLocalizations.FromXml(localizationsXml);
            }
            catch
            {
            }

            if (deserialized == null)
            {
                return result;
            }

            // Blank or whitespace-only labels are left out, so callers see the key only when there
            // is text to show.
            if (!string.IsNullOrWhiteSpace(deserialized.GermanLocalization))
            {
                result["de-DE"] = deserialized.GermanLocalization;
            }

            if (!string.IsNullOrWhiteSpace(deserialized.EnglishLocalization))
            {
                result["en-US"] = deserialized.EnglishLocalization;
            }

            return result;
        }

        /// <summary>
        /// Null when no extension is set. Otherwise this is the extension id's context id.
        /// </summary>
        public long? CommandContextId => ExtensionId == null ? null : ExtensionId.ContextId;

        #endregion
    }
}
