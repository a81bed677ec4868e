/*
 * Holds the cached settings of one user-defined command that opens an AI assistant, mirrors them
 * to and from a CachedAiAssistantCommandViewData, and turns them into a runnable command.
 * CopyFromViewData pushes each view-data field through the property setters, so every changed
 * value runs Validate and then raises a change notification, while CopyToViewData writes the same
 * eleven values back. GetObservedEntityIds reports this item's own id plus the assistant and
 * stereotype ids that are set. CreateCommand packages the current values into a
 * UserDefinedShowAiAssistantCommand. Validation is wired for every property, but each per-property
 * check records a null error.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    
    // NOTE: Do not change anything in this code as it is generated!
    /// <summary>
    /// The CachedAiAssistantCommandViewModel is a ViewModel for CachedAiAssistantCommandViewData.
    /// </summary>
    [ViewModelAttribute(typeof(CachedAiAssistantCommandViewData))]
    public class CachedAiAssistantCommandViewModel : ValidatingViewModel, Services.ICachedUserDefinedCommandInfo
    {
        private String _configurableAiAssistantContextEntityOrWrapperTypeFullName;
        /// <summary>
        /// The assistant and stereotype ids are compared in their setters with EqualsIgnoreVersion,
        /// not with !=, so a difference in version alone does not count as a change for
        /// notifications.
        /// </summary>
        private EntityId _configurableAiAssistantId;
        private String _configurableAiAssistantName;
        private String _contextMenuGroupName;
        private byte[] _icon;
        private Boolean _isTopLevelCommandInContextMenu;
        private String _localizations;
        private String _name;
        private EntityId _stereoTypeId;
        private String _stereoTypeName;
        private Int64 _weight;
        
        /// <summary>
        /// CreateCommand hands this full type name to the command as AvailableForEntityType. Like
        /// the other string setters it compares by value, so assigning an equal string neither
        /// validates nor notifies.
        /// </summary>
        public String ConfigurableAiAssistantContextEntityOrWrapperTypeFullName
        {
            get { return _configurableAiAssistantContextEntityOrWrapperTypeFullName;}
            set
            {
                if (_configurableAiAssistantContextEntityOrWrapperTypeFullName != value)
                {
                
                    _configurableAiAssistantContextEntityOrWrapperTypeFullName = value;
                    
                    Validate();
                    FirePropertyChanged("ConfigurableAiAssistantContextEntityOrWrapperTypeFullName");
                }
            }
        }
        
        public EntityId ConfigurableAiAssistantId
        {
            get { return _configurableAiAssistantId;}
            set
            {
                // Unlike the plain setters, this one always stores the value and runs Validate,
                // even when the id is equal; only the notification is guarded. Example: replacing
                // an id with one that has the same id but a newer version updates the field
                // silently, while going from null to any id fires the event.
                var oldValue = _configurableAiAssistantId;
                _configurableAiAssistantId = value;
                Validate();
                if (oldValue == null && _configurableAiAssistantId != null 
                || oldValue != null && !oldValue.EqualsIgnoreVersion(_configurableAiAssistantId))
                {
                    FirePropertyChanged("ConfigurableAiAssistantId");
                }
            }
        }
        /// <summary>
        /// Gives the context of the assistant's id, or null whenever ConfigurableAiAssistantId is
        /// null, because of the null-conditional access.
        /// </summary>
        public long? CommandContextId => ConfigurableAiAssistantId?.ContextId;
        
        public String ConfigurableAiAssistantName
        {
            get { return _configurableAiAssistantName;}
            set
            {
                if (_configurableAiAssistantName != value)
                {
                
                    _configurableAiAssistantName = value;
                    
                    Validate();
                    FirePropertyChanged("ConfigurableAiAssistantName");
                }
            }
        }
        
        public String ContextMenuGroupName
        {
            get { return _contextMenuGroupName;}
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
        
        public byte[] Icon
        {
            get { return _icon;}
            set
            {
                // Arrays compare by reference here. Assigning a new array with identical bytes
                // still counts as a change and raises the notification, while editing the current
                // array in place raises nothing.
                if (_icon != value)
                {
                
                    _icon = value;
                    
                    Validate();
                    FirePropertyChanged("Icon");
                }
            }
        }
        
        /// <summary>
        /// The flag compares by value, so setting the same flag twice raises nothing the second
        /// time.
        /// </summary>
        public Boolean IsTopLevelCommandInContextMenu
        {
            get { return _isTopLevelCommandInContextMenu;}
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
        /// The localizations stay a serialized string here; CreateCommand deserializes them through
        /// UserDefinedCommandLocalizations each time it builds a command.
        /// </summary>
        public String Localizations
        {
            get { return _localizations;}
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
        
        public String Name
        {
            get { return _name;}
            set
            {
                if (_name != value)
                {
                
                    _name = value;
                    
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Returns an empty string when StereoTypeId is null, like the pattern command.
        /// </summary>
        public string RequiredStereoTypeId => StereoTypeId?.Id ?? string.Empty;

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId;}
            set
            {
                // This follows the same guarded pattern as ConfigurableAiAssistantId: the value
                // and the validation are always applied, and the notification fires only on a real
                // change, ignoring version.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null 
                || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        public String StereoTypeName
        {
            get { return _stereoTypeName;}
            set
            {
                if (_stereoTypeName != value)
                {
                
                    _stereoTypeName = value;
                    
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        /// <summary>
        /// CreateCommand passes this value unchanged to the command's Weight.
        /// </summary>
        public Int64 Weight
        {
            get { return _weight;}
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
        
        #region Initialization
        public CachedAiAssistantCommandViewModel()
        {
        }

        #region ViewData handling
        /// <summary>
        /// Values are assigned through the public setters rather than the fields, so each value
        /// that differs from the current one runs Validate and raises its own notification. The
        /// guards skip values that are already equal, except the two ids, which always revalidate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // This is a direct cast, so any other ViewData type throws InvalidCastException here.
            CachedAiAssistantCommandViewData cachedAiAssistantCommandViewData = (CachedAiAssistantCommandViewData) viewData;
            Name = cachedAiAssistantCommandViewData.Name;
            IsTopLevelCommandInContextMenu = cachedAiAssistantCommandViewData.IsTopLevelCommandInContextMenu;
            ContextMenuGroupName = cachedAiAssistantCommandViewData.ContextMenuGroupName;
            Icon = cachedAiAssistantCommandViewData.Icon;
            Localizations = cachedAiAssistantCommandViewData.Localizations;
            Weight = cachedAiAssistantCommandViewData.Weight;
            ConfigurableAiAssistantContextEntityOrWrapperTypeFullName = cachedAiAssistantCommandViewData.ConfigurableAiAssistantContextEntityOrWrapperTypeFullName;
            ConfigurableAiAssistantName = cachedAiAssistantCommandViewData.ConfigurableAiAssistantName;
            StereoTypeName = cachedAiAssistantCommandViewData.StereoTypeName;
            // The ids are assigned last, so their notifications come after all the plain values
            // are already in place.
            ConfigurableAiAssistantId = cachedAiAssistantCommandViewData.ConfigurableAiAssistantId;
            StereoTypeId = cachedAiAssistantCommandViewData.StereoTypeId;
        }
        
        /// <summary>
        /// This mirrors CopyFromViewData for the same eleven values and writes each property
        /// straight onto the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CachedAiAssistantCommandViewData cachedAiAssistantCommandViewData = (CachedAiAssistantCommandViewData) viewData;
            cachedAiAssistantCommandViewData.Name = Name;
            cachedAiAssistantCommandViewData.IsTopLevelCommandInContextMenu = IsTopLevelCommandInContextMenu;
            cachedAiAssistantCommandViewData.ContextMenuGroupName = ContextMenuGroupName;
            cachedAiAssistantCommandViewData.Icon = Icon;
            cachedAiAssistantCommandViewData.Localizations = Localizations;
            cachedAiAssistantCommandViewData.Weight = Weight;
            cachedAiAssistantCommandViewData.ConfigurableAiAssistantContextEntityOrWrapperTypeFullName = ConfigurableAiAssistantContextEntityOrWrapperTypeFullName;
            cachedAiAssistantCommandViewData.ConfigurableAiAssistantName = ConfigurableAiAssistantName;
            cachedAiAssistantCommandViewData.StereoTypeName = StereoTypeName;
            cachedAiAssistantCommandViewData.ConfigurableAiAssistantId = ConfigurableAiAssistantId;
            cachedAiAssistantCommandViewData.StereoTypeId = StereoTypeId;
        }
        
        /// <summary>
        /// A lazy iterator yields up to three ids in a fixed order: the item's own EntityId, then
        /// the assistant id, then the stereotype id, skipping any that are null. Example: with only
        /// EntityId and StereoTypeId set, it yields those two.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ConfigurableAiAssistantId != null)
            {
                yield return ConfigurableAiAssistantId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        #endregion ViewData handling
        
        /// <summary>
        /// The per-property checks run in the same order that CopyFromViewData assigns the
        /// properties. Because each setter calls this whole method, one property change re-checks
        /// all eleven.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateIsTopLevelCommandInContextMenu();
            ValidateContextMenuGroupName();
            ValidateIcon();
            ValidateLocalizations();
            ValidateWeight();
            ValidateConfigurableAiAssistantContextEntityOrWrapperTypeFullName();
            ValidateConfigurableAiAssistantName();
            ValidateStereoTypeName();
            ValidateConfigurableAiAssistantId();
            ValidateStereoTypeId();
        }
        
        /// <summary>
        /// Each Validate method below has the same shape: it sets a null error for its own property
        /// name. A real rule would assign a message to error before the call.
        /// </summary>
        private void ValidateConfigurableAiAssistantContextEntityOrWrapperTypeFullName()
        {
            String error = null;
            SetValidationError("ConfigurableAiAssistantContextEntityOrWrapperTypeFullName", error);
        }
        
        private void ValidateConfigurableAiAssistantId()
        {
            String error = null;
            SetValidationError("ConfigurableAiAssistantId", error);
        }
        
        private void ValidateConfigurableAiAssistantName()
        {
            String error = null;
            SetValidationError("ConfigurableAiAssistantName", error);
        }
        
        private void ValidateContextMenuGroupName()
        {
            String error = null;
            SetValidationError("ContextMenuGroupName", error);
        }
        
        private void ValidateIcon()
        {
            String error = null;
            SetValidationError("Icon", error);
        }
        
        private void ValidateIsTopLevelCommandInContextMenu()
        {
            String error = null;
            SetValidationError("IsTopLevelCommandInContextMenu", error);
        }
        
        private void ValidateLocalizations()
        {
            String error = null;
            SetValidationError("Localizations", error);
        }
        
        private void ValidateName()
        {
            String error = null;
            SetValidationError("Name", error);
        }
        
        private void ValidateStereoTypeId()
        {
            String error = null;
            SetValidationError("StereoTypeId", error);
        }
        
        private void ValidateStereoTypeName()
        {
            String error = null;
            SetValidationError("StereoTypeName", error);
        }
        
        private void ValidateWeight()
        {
            String error = null;
            SetValidationError("Weight", error);
        }
        #endregion Initialization

        /// <summary>
        /// A fresh command is built on every call from the current property values, so later setter
        /// calls do not update commands that were already created.
        /// </summary>
        public IUserDefinedViewModelCommand CreateCommand()
        {
            // The item's own EntityId and the assistant id go to the constructor. The other values
            // map one to one onto initializer properties: Name becomes CommandName, the type full
            // name becomes AvailableForEntityType and StereoTypeName becomes
            // AvailableForStereoType.
            var command = new Commands.UserDefinedShowAiAssistantCommand(EntityId, ConfigurableAiAssistantId)
                          {
                              CommandName = Name,
                              IsTopLevelCommandInContextMenu = IsTopLevelCommandInContextMenu,
                              ContextMenuGroupName = ContextMenuGroupName,
                              Weight = Weight,
                              Icon = Icon,
                              Localizations = CoreComponent.CoreViewDatas.Settings.UserDefinedCommandLocalizations.DeserializeCommandLocalizations(Localizations),
                              AvailableForEntityType = ConfigurableAiAssistantContextEntityOrWrapperTypeFullName,
                              AvailableForStereoType = StereoTypeName
                          };

            return command;
        }
    }
}
