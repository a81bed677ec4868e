/*
 * Holds the cached settings of a pattern's apply command, syncs them with a
 * CachedPatternCommandData and builds a UserDefinedApplyPatternCommand from them. Setters validate
 * and notify on change, and CopyFromViewData and CopyToViewData move the six stored values between
 * the view data and the view model. The stereotype a command needs is not stored here.
 * RequiredStereoTypeId and RequiredStereoTypeName read it from the parent view model when that
 * parent is a CachedStereoTypeViewModel. CreateCommand then uses the id to look up the entity type
 * from the workspace menu cache.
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
    /// The CachedPatternCommandModel is a ViewModel for CachedPatternCommandData.
    /// </summary>
    [ViewModelAttribute(typeof(CachedPatternCommandData))]
    public class CachedPatternCommandModel : ValidatingViewModel, Services.ICachedUserDefinedCommandInfo
    {
        /// <summary>
        /// Only these six fields are stored and copied; the interface members further down are
        /// derived from them, from EntityId or from the parent view model.
        /// </summary>
        private Boolean _applyCommandIsTopLevelCommandInContextMenu;
        private String _applyCommandContextMenuGroupName;
        private Int64 _applyCommandContextMenuWeight;
        private String _applyCommandLocalizations;
        private byte[] _applyCommandIcon;
        private String _name;
        
        public Boolean ApplyCommandIsTopLevelCommandInContextMenu
        {
            get { return _applyCommandIsTopLevelCommandInContextMenu;}
            set
            {
                if (_applyCommandIsTopLevelCommandInContextMenu != value)
                {
                
                    _applyCommandIsTopLevelCommandInContextMenu = value;
                    // IsTopLevelCommandInContextMenu is a read-only alias of this property, so its
                    // change is announced too, before validation and before this property's own
                    // notification. Without this call, bindings to the alias would keep the old
                    // value.
                    FirePropertyChanged("IsTopLevelCommandInContextMenu");
                    
                    Validate();
                    FirePropertyChanged("ApplyCommandIsTopLevelCommandInContextMenu");
                }
            }
        }
        
        public String ApplyCommandContextMenuGroupName
        {
            get { return _applyCommandContextMenuGroupName;}
            set
            {
                if (_applyCommandContextMenuGroupName != value)
                {
                
                    _applyCommandContextMenuGroupName = value;
                    
                    Validate();
                    FirePropertyChanged("ApplyCommandContextMenuGroupName");
                }
            }
        }
        
        /// <summary>
        /// CreateCommand maps this value to the command's Weight.
        /// </summary>
        public Int64 ApplyCommandContextMenuWeight
        {
            get { return _applyCommandContextMenuWeight;}
            set
            {
                if (_applyCommandContextMenuWeight != value)
                {
                
                    _applyCommandContextMenuWeight = value;
                    
                    Validate();
                    FirePropertyChanged("ApplyCommandContextMenuWeight");
                }
            }
        }
        
        public String ApplyCommandLocalizations
        {
            get { return _applyCommandLocalizations;}
            set
            {
                if (_applyCommandLocalizations != value)
                {
                
                    _applyCommandLocalizations = value;
                    
                    Validate();
                    FirePropertyChanged("ApplyCommandLocalizations");
                }
            }
        }
        
        public byte[] ApplyCommandIcon
        {
            get { return _applyCommandIcon;}
            set
            {
                // This is a reference comparison, so a new array with the same bytes still counts
                // as a change.
                if (_applyCommandIcon != value)
                {
                
                    _applyCommandIcon = value;
                    
                    Validate();
                    FirePropertyChanged("ApplyCommandIcon");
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
        
        #region Initialization
        public CachedPatternCommandModel()
        {
        }
        
        /// <summary>
        /// Every setter calls this, so any single change re-runs all six checks, and each check
        /// records a null error for its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateApplyCommandIsTopLevelCommandInContextMenu();
            ValidateApplyCommandContextMenuGroupName();
            ValidateApplyCommandContextMenuWeight();
            ValidateApplyCommandLocalizations();
            ValidateApplyCommandIcon();
            ValidateName();
        }
        
        private void ValidateApplyCommandIsTopLevelCommandInContextMenu()
        {
            String error = null;
            SetValidationError("ApplyCommandIsTopLevelCommandInContextMenu", error);
        }
        
        private void ValidateApplyCommandContextMenuGroupName()
        {
            String error = null;
            SetValidationError("ApplyCommandContextMenuGroupName", error);
        }
        
        private void ValidateApplyCommandContextMenuWeight()
        {
            String error = null;
            SetValidationError("ApplyCommandContextMenuWeight", error);
        }
        
        private void ValidateApplyCommandLocalizations()
        {
            String error = null;
            SetValidationError("ApplyCommandLocalizations", error);
        }
        
        private void ValidateApplyCommandIcon()
        {
            String error = null;
            SetValidationError("ApplyCommandIcon", error);
        }
        
        private void ValidateName()
        {
            String error = null;
            SetValidationError("Name", error);
        }
        #endregion Initialization
        
        #region ViewData handling
        /// <summary>
        /// Values go through the setters, so each value that differs validates and notifies.
        /// Setting ApplyCommandIsTopLevelCommandInContextMenu also notifies the alias. The cast
        /// throws if a different ViewData type is passed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CachedPatternCommandData cachedPatternCommandData = (CachedPatternCommandData) viewData;
            ApplyCommandIsTopLevelCommandInContextMenu = cachedPatternCommandData.ApplyCommandIsTopLevelCommandInContextMenu;
            ApplyCommandContextMenuGroupName = cachedPatternCommandData.ApplyCommandContextMenuGroupName;
            ApplyCommandContextMenuWeight = cachedPatternCommandData.ApplyCommandContextMenuWeight;
            ApplyCommandLocalizations = cachedPatternCommandData.ApplyCommandLocalizations;
            ApplyCommandIcon = cachedPatternCommandData.ApplyCommandIcon;
            Name = cachedPatternCommandData.Name;
        }
        
        /// <summary>
        /// Writes the six stored values back; the derived interface properties are not part of the
        /// view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CachedPatternCommandData cachedPatternCommandData = (CachedPatternCommandData) viewData;
            cachedPatternCommandData.ApplyCommandIsTopLevelCommandInContextMenu = ApplyCommandIsTopLevelCommandInContextMenu;
            cachedPatternCommandData.ApplyCommandContextMenuGroupName = ApplyCommandContextMenuGroupName;
            cachedPatternCommandData.ApplyCommandContextMenuWeight = ApplyCommandContextMenuWeight;
            cachedPatternCommandData.ApplyCommandLocalizations = ApplyCommandLocalizations;
            cachedPatternCommandData.ApplyCommandIcon = ApplyCommandIcon;
            cachedPatternCommandData.Name = Name;
        }
        
        /// <summary>
        /// Only the item's own id is observed, because this view model stores no other id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion ViewData handling

        #region Implementation of properties of 'ICachedUserDefinedCommandInfo'
        public bool IsTopLevelCommandInContextMenu => ApplyCommandIsTopLevelCommandInContextMenu;

        /// <summary>
        /// Pattern matching on the parent: any other parent, or no parent, gives an empty string.
        /// If the parent is a CachedStereoTypeViewModel whose EntityId is null, the
        /// null-conditional yields null rather than an empty string.
        /// </summary>
        public string RequiredStereoTypeId => ParentViewModel is CachedStereoTypeViewModel cachedStereoTypeViewModel ? cachedStereoTypeViewModel.EntityId?.Id : string.Empty;
        /// <summary>
        /// Uses the same parent test; a matching parent supplies its Name, which may itself be
        /// null.
        /// </summary>
        public string RequiredStereoTypeName => ParentViewModel is CachedStereoTypeViewModel cachedStereoTypeViewModel ? cachedStereoTypeViewModel.Name : string.Empty;
        /// <summary>
        /// Null when the item has no EntityId; otherwise the context of that id.
        /// </summary>
        public long? CommandContextId => EntityId != null ? EntityId.ContextId : null;

        #endregion Implementation of properties of 'ICachedUserDefinedCommandInfo'

        /// <summary>
        /// Resolves the required stereotype first, then fills a new command from the stored values.
        /// Example: under a CachedStereoTypeViewModel parent with id S, the cache lookup receives S
        /// and the parent's name becomes AvailableForStereoType. Under any other parent, both the
        /// lookup and the stereotype name get empty strings.
        /// </summary>
        public IUserDefinedViewModelCommand CreateCommand()
        {
            // The cache lookup runs on every call with whatever RequiredStereoTypeId yields,
            // including an empty or null id.
            var requiredStereoTypeObjectifType = CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache(RequiredStereoTypeId);
            var requiredStereoTypeName = RequiredStereoTypeName;
            // EntityId is the only constructor argument. Name becomes PatternName, the values
            // prefixed with ApplyCommand map to the matching command properties, FallbackIcon is
            // left null and the localizations string is deserialized here.
            var command = new Commands.UserDefinedApplyPatternCommand(EntityId)
                          {
                              PatternName = Name,
                              IsTopLevelCommandInContextMenu = ApplyCommandIsTopLevelCommandInContextMenu,
                              ContextMenuGroupName = ApplyCommandContextMenuGroupName,
                              Weight = ApplyCommandContextMenuWeight,
                              Icon = ApplyCommandIcon,
                              FallbackIcon = null,
                              Localizations = CoreComponent.CoreViewDatas.Settings.UserDefinedCommandLocalizations.DeserializeCommandLocalizations(ApplyCommandLocalizations),
                              AvailableForEntityType = requiredStereoTypeObjectifType,
                              AvailableForStereoType = requiredStereoTypeName,
                          };

            return command;
        }
    }
}
