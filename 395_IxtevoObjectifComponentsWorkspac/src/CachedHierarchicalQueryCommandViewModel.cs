/*
 * Holds a cached copy of a user-defined hierarchical-query command and turns it into a
 * context-menu command on request. CopyFromViewData fills the properties from a
 * CachedHierarchicalQueryCommandViewData through internal setters that notify only on a real
 * change. GetObservedEntityIds reports the non-null entity, query and context stereotype ids.
 * CreateCommand maps the stored values onto a new UserDefinedShowHierarchicalQueryCommand.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// The attribute pairs this view model with CachedHierarchicalQueryCommandViewData, the type
    /// CopyFromViewData casts to.
    /// </summary>
    [ViewModel(typeof(CachedHierarchicalQueryCommandViewData))]
    public class CachedHierarchicalQueryCommandViewModel : ViewModel, ICachedUserDefinedCommandInfo
    {
        #region CommandContextId

        private long? _commandContextId;
        public long? CommandContextId
        {
            get
            {
                return _commandContextId;
            }
            internal set
            {
                // Nullable comparison counts two nulls as equal, so null to null raises nothing
                // and null to 3 raises CommandContextId.
                if (_commandContextId != value)
                {
                    _commandContextId = value;
                    FirePropertyChanged("CommandContextId");
                }
            }
        }

        #endregion

        #region CommandContextMenuGroupName

        private string _commandContextMenuGroupName;
        public string CommandContextMenuGroupName
        {
           get
           {
               return _commandContextMenuGroupName;
           }
           internal set
           {
               if (_commandContextMenuGroupName != value)
               {
                   _commandContextMenuGroupName = value;
                   FirePropertyChanged("CommandContextMenuGroupName");
               }
           }
        }

        #endregion

        #region CommandContextMenuWeight

        private long _commandContextMenuWeight;
        /// <summary>
        /// Copied to the command's Weight; assigning the same number raises no notification.
        /// </summary>
        public long CommandContextMenuWeight
        {
           get
           {
               return _commandContextMenuWeight;
           }
           internal set
           {
               if (_commandContextMenuWeight != value)
               {
                   _commandContextMenuWeight = value;
                   FirePropertyChanged("CommandContextMenuWeight");
               }
           }
        }

        #endregion

        #region CommandIcon

        private byte[] _commandIcon;
        public byte[] CommandIcon
        {
           get
           {
               return _commandIcon;
           }
           internal set
           {
               // Reference comparison: a new array with identical bytes still notifies, and edits
               // inside the current array do not.
               if (_commandIcon != value)
               {
                   _commandIcon = value;
                   FirePropertyChanged("CommandIcon");
               }
           }
        }

        #endregion

        #region CommandLocalizations

        private string _commandLocalizations;
        /// <summary>
        /// Stored serialized; CreateCommand parses it again through DeserializeCommandLocalizations
        /// on every call.
        /// </summary>
        public string CommandLocalizations
        {
           get
           {
               return _commandLocalizations;
           }
           internal set
           {
               if (_commandLocalizations != value)
               {
                   _commandLocalizations = value;
                   FirePropertyChanged("CommandLocalizations");
               }
           }
        }

        #endregion

        #region EntityOrWrapperType

        private string _entityOrWrapperType;
        /// <summary>
        /// Becomes the command's AvailableForEntityType.
        /// </summary>
        public string EntityOrWrapperType
        {
            get
            {
                return _entityOrWrapperType;
            }
            internal set
            {
                if (_entityOrWrapperType != value)
                {
                    _entityOrWrapperType = value;
                    FirePropertyChanged("EntityOrWrapperType");
                }
            }
        }

        #endregion

        #region HierarchicalQueryId

        private EntityId _hierarchicalQueryId;
        public EntityId HierarchicalQueryId
        {
            get
            {
                return _hierarchicalQueryId;
            }
            internal set
            {
                // The field is replaced before the check, so a value that differs only in version
                // is stored without raising HierarchicalQueryId.
                var oldValue = _hierarchicalQueryId;
                _hierarchicalQueryId = value;
                // Notifies on null to non-null, never on null to null, and from a non-null old
                // value whenever EqualsIgnoreVersion does not match.
                if (oldValue == null && _hierarchicalQueryId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_hierarchicalQueryId))
                {
                    FirePropertyChanged("HierarchicalQueryId");
                }
            }
        }

        #endregion

        #region HierarchicalQueryName

        private string _hierarchicalQueryName;
        public string HierarchicalQueryName
        {
           get
           {
               return _hierarchicalQueryName;
           }
           internal set
           {
               if (_hierarchicalQueryName != value)
               {
                   _hierarchicalQueryName = value;
                   FirePropertyChanged("HierarchicalQueryName");
               }
           }
        }

        #endregion

        #region ContextStereoTypeId

        private EntityId _contextStereoTypeId;
        public EntityId ContextStereoTypeId
        {
            get
            {
                return _contextStereoTypeId;
            }
            internal set
            {
                // Same id rule as HierarchicalQueryId: always stored, notified only on a change
                // EqualsIgnoreVersion does not treat as equal.
                var oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                if (oldValue == null && _contextStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        #endregion

        #region ContextStereoTypeName

        private string _contextStereoTypeName;
        /// <summary>
        /// Used as the command's AvailableForStereoType, while RequiredStereoTypeId comes from
        /// ContextStereoTypeId.
        /// </summary>
        public string ContextStereoTypeName
        {
           get
           {
               return _contextStereoTypeName;
           }
           internal set
           {
               if (_contextStereoTypeName != value)
               {
                   _contextStereoTypeName = value;
                   FirePropertyChanged("ContextStereoTypeName");
               }
           }
        }

        #endregion

        /// <summary>
        /// This constructor is used to instantiate the viewmodel by the containing workspace.
        /// </summary>
        public CachedHierarchicalQueryCommandViewModel()
        {
        }

        /// <summary>
        /// Returns all ids of observed entity.
        /// </summary>
        /// <returns>Enumeration of all queryied EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A lazy iterator that re-reads the properties on each enumeration. It yields the
            // non-null ids in the order entity, query, context stereotype, so with only EntityId
            // set it yields one id.
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(HierarchicalQueryId != null)
            {
                yield return HierarchicalQueryId;
            }

            if(ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
        }

        /// <summary>
        /// This method is used to copy properties from view data to viewmodel.
        /// </summary>
        /// <param name="viewData">viewdata to read from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The direct cast throws InvalidCastException for any other view data type.
            var cachedhierarchicalquerycommandViewData = (CachedHierarchicalQueryCommandViewData)viewData;
            // Every value goes through its internal setter, so only changed properties raise
            // notifications.
            CommandContextMenuGroupName = cachedhierarchicalquerycommandViewData.CommandContextMenuGroupName;
            CommandContextMenuWeight = cachedhierarchicalquerycommandViewData.CommandContextMenuWeight;
            CommandLocalizations = cachedhierarchicalquerycommandViewData.CommandLocalizations;
            CommandIcon = cachedhierarchicalquerycommandViewData.CommandIcon;
            HierarchicalQueryName = cachedhierarchicalquerycommandViewData.HierarchicalQueryName;
            HierarchicalQueryId = cachedhierarchicalquerycommandViewData.HierarchicalQueryId;
            ContextStereoTypeName = cachedhierarchicalquerycommandViewData.ContextStereoTypeName;
            ContextStereoTypeId = cachedhierarchicalquerycommandViewData.ContextStereoTypeId;
            CommandContextId = cachedhierarchicalquerycommandViewData.CommandContextId;
            EntityOrWrapperType = cachedhierarchicalquerycommandViewData.EntityOrWrapperType;
        }

        /// <summary>
        /// Builds a new command on every call from the current values; commands created earlier
        /// keep the values they were given.
        /// </summary>
        public IUserDefinedViewModelCommand CreateCommand()
        {
            // HierarchicalQueryId goes both to the constructor and to the initializer. The icon
            // array is shared by reference and FallbackIcon is explicitly null.
            return new UserDefinedShowHierarchicalQueryCommand(this.EntityId, this.HierarchicalQueryId)
            {
                HierarchicalQueryName = this.HierarchicalQueryName,
                HierarchicalQueryId = this.HierarchicalQueryId,
                IsTopLevelCommandInContextMenu = this.IsTopLevelCommandInContextMenu,
                ContextMenuGroupName = this.CommandContextMenuGroupName,
                Weight = this.CommandContextMenuWeight,
                Icon = this.CommandIcon,
                FallbackIcon = null,
                Localizations = UserDefinedCommandLocalizations.DeserializeCommandLocalizations(this.CommandLocalizations),
                AvailableForEntityType = this.EntityOrWrapperType,
                AvailableForStereoType = this.ContextStereoTypeName,
            };
        }

        /// <summary>
        /// Constant true, copied into every created command.
        /// </summary>
        public bool IsTopLevelCommandInContextMenu => true;

        /// <summary>
        /// Returns the Id string of ContextStereoTypeId.
        /// </summary>
        public string RequiredStereoTypeId => this.ContextStereoTypeId.Id;
    }
}
