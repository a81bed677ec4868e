/*
 * Holds a cached copy of a user-defined document-template command and turns it into a context-menu
 * command on request. CopyFromViewData fills every property from a
 * CachedDocumentTemplateCommandViewData through internal setters. Each setter raises a change
 * notification only when the stored value really changes. GetObservedEntityIds hands the base
 * class the non-null entity, template, stereotype and target-product ids. CreateCommand maps the
 * stored values onto a new UserDefinedShowDocumentCommand, with IsTopLevelCommandInContextMenu and
 * RequiredStereoTypeId supplying the fixed and derived parts that ICachedUserDefinedCommandInfo
 * asks for.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// The attribute pairs this view model with CachedDocumentTemplateCommandViewData, which is the
    /// type CopyFromViewData casts its argument to.
    /// </summary>
    [ViewModel(typeof(CachedDocumentTemplateCommandViewData))]
    public class CachedDocumentTemplateCommandViewModel : ViewModel, ICachedUserDefinedCommandInfo
    {
        #region CommandContextMenuGroupName

        private string _commandContextMenuGroupName;
        /// <summary>
        /// Outside the assembly this is read-only; CreateCommand copies it to the command's
        /// ContextMenuGroupName. String comparison in the setter is by value, so assigning an equal
        /// string raises no notification.
        /// </summary>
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
        /// Passed unchanged to the command's Weight by CreateCommand; equal numbers raise no
        /// notification.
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

        #region CommandLocalizations

        private string _commandLocalizations;
        /// <summary>
        /// Kept as the stored serialized text. It is only parsed when CreateCommand hands it to
        /// UserDefinedCommandLocalizations.DeserializeCommandLocalizations, so every call parses it
        /// again.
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
               // Arrays compare by reference here. A new array holding the same bytes still raises
               // CommandIcon, while changing bytes inside the current array raises nothing.
               if (_commandIcon != value)
               {
                   _commandIcon = value;
                   FirePropertyChanged("CommandIcon");
               }
           }
        }

        #endregion

        #region ExportFormatExtension

        private FileExtensionKind _exportFormatExtension;
        public FileExtensionKind ExportFormatExtension
        {
           get
           {
               return _exportFormatExtension;
           }
           internal set
           {
               if (_exportFormatExtension != value)
               {
                   _exportFormatExtension = value;
                   FirePropertyChanged("ExportFormatExtension");
               }
           }
        }

        #endregion

        #region DocumentTemplateName

        private string _documentTemplateName;
        public string DocumentTemplateName
        {
           get
           {
               return _documentTemplateName;
           }
           internal set
           {
               if (_documentTemplateName != value)
               {
                   _documentTemplateName = value;
                   FirePropertyChanged("DocumentTemplateName");
               }
           }
        }

        #endregion

        #region StereoTypeName

        private string _stereoTypeName;
        public string StereoTypeName
        {
           get
           {
               return _stereoTypeName;
           }
           internal set
           {
               if (_stereoTypeName != value)
               {
                   _stereoTypeName = value;
                   FirePropertyChanged("StereoTypeName");
               }
           }
        }

        #endregion

        #region DocumentTemplateId

        private EntityId _documentTemplateId;
        public EntityId DocumentTemplateId
        {
            get
            {
                return _documentTemplateId;
            }
            internal set
            {
                // The field is replaced before the notification is decided, so the new instance is
                // stored even when no event follows.
                var oldValue = _documentTemplateId;
                _documentTemplateId = value;
                // The event fires on null to non-null and never on null to null. From a non-null
                // old value it fires unless EqualsIgnoreVersion reports a match, so an id
                // differing only in version is stored silently.
                if (oldValue == null && _documentTemplateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_documentTemplateId))
                {
                    FirePropertyChanged("DocumentTemplateId");
                }
            }
        }

        #endregion

        #region StereoTypeId

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Same rule as DocumentTemplateId: replace first, then notify only on a change
                // that EqualsIgnoreVersion does not treat as the same entity.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #endregion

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
                // Nullable comparison treats two nulls as equal, so null to null raises nothing,
                // while null to 5 or 5 to 6 raises CommandContextId.
                if (_commandContextId != value)
                {
                    _commandContextId = value;
                    FirePropertyChanged("CommandContextId");
                }
            }
        }

        #endregion

        #region EntityOrWrapperType

        private string _entityOrWrapperType;
        public string EntityOrWrapperType
        {
            get
            {
                return _entityOrWrapperType;
            }
            internal set
            {
                // Copied to AvailableForEntityType when CreateCommand builds the command.
                if (_entityOrWrapperType != value)
                {
                    _entityOrWrapperType = value;
                    FirePropertyChanged("EntityOrWrapperType");
                }
            }
        }

        #endregion

        /// <summary>
        /// This constructor is used to instantiate the viewmodel by the containing workspace.
        /// </summary>
        public CachedDocumentTemplateCommandViewModel()
        {
        }

        /// <summary>
        /// This method is used to copy properties from view data to viewmodel.
        /// </summary>
        /// <param name="viewData">viewdata to read from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The direct cast throws InvalidCastException if the base class passes another view
            // data type.
            var cacheddocumenttemplatecommandViewData = (CachedDocumentTemplateCommandViewData)viewData;
            // Each assignment goes through the internal setter, so only properties whose values
            // differ from the current ones raise notifications.
            CommandContextMenuGroupName = cacheddocumenttemplatecommandViewData.CommandContextMenuGroupName;
            CommandContextMenuWeight = cacheddocumenttemplatecommandViewData.CommandContextMenuWeight;
            CommandLocalizations = cacheddocumenttemplatecommandViewData.CommandLocalizations;
            CommandIcon = cacheddocumenttemplatecommandViewData.CommandIcon;
            ExportFormatExtension = cacheddocumenttemplatecommandViewData.ExportFormatExtension;
            DocumentTemplateName = cacheddocumenttemplatecommandViewData.DocumentTemplateName;
            StereoTypeName = cacheddocumenttemplatecommandViewData.StereoTypeName;
            DocumentTemplateId = cacheddocumenttemplatecommandViewData.DocumentTemplateId;
            StereoTypeId = cacheddocumenttemplatecommandViewData.StereoTypeId;
            CommandContextId = cacheddocumenttemplatecommandViewData.CommandContextId;
            EntityOrWrapperType = cacheddocumenttemplatecommandViewData.EntityOrWrapperType;
           // The target product name and id are copied last; their setters follow the same change
           // rules as the other name and id properties.
           TargetDirectoryProductName = cacheddocumenttemplatecommandViewData.TargetDirectoryProductName;
           TargetDirectoryProductId = cacheddocumenttemplatecommandViewData.TargetDirectoryProductId;
        }

        /// <summary>
        /// Returns all ids of observed entity.
        /// </summary>
        /// <returns>Enumeration of all queryied EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // As an iterator this runs anew on each enumeration and reads the current property
            // values. It skips nulls and keeps the order entity, template, stereotype, target
            // product; with only EntityId and DocumentTemplateId set it yields two ids.
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(DocumentTemplateId != null)
            {
                yield return DocumentTemplateId;
            }

            if(StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if(TargetDirectoryProductId != null)
            {
                yield return TargetDirectoryProductId;
            }
        }

        #region TargetDirectoryProductName

        private string _targetDirectoryProductName;
        public string TargetDirectoryProductName
        {
           get
           {
               return _targetDirectoryProductName;
           }
           internal set
           {
               if (_targetDirectoryProductName != value)
               {
                   _targetDirectoryProductName = value;
                   FirePropertyChanged("TargetDirectoryProductName");
               }
           }
        }

        #endregion

        #region TargetDirectoryProductId

        private EntityId _targetDirectoryProductId;
        public EntityId TargetDirectoryProductId
        {
            get
            {
                return _targetDirectoryProductId;
            }
            internal set
            {
                // Id rule as for DocumentTemplateId: the field is always replaced, and the event
                // fires unless both are null or EqualsIgnoreVersion matches.
                var oldValue = _targetDirectoryProductId;
                _targetDirectoryProductId = value;
                if (oldValue == null && _targetDirectoryProductId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetDirectoryProductId))
                {
                    FirePropertyChanged("TargetDirectoryProductId");
                }
            }
        }

        #endregion
        /// <summary>
        /// Each call builds a fresh command from the current property values, so later changes here
        /// do not reach commands created earlier.
        /// </summary>
        public IUserDefinedViewModelCommand CreateCommand()
        {
            // DocumentTemplateId goes both to the constructor and to the initializer. The icon is
            // taken as the same array reference, FallbackIcon is set to null, and the stereotype
            // filter uses StereoTypeName rather than the id.
            return new UserDefinedShowDocumentCommand(this.EntityId, this.DocumentTemplateId)
            {
                DocumentTemplateName = this.DocumentTemplateName,
                DocumentTemplateId = this.DocumentTemplateId,
                IsTopLevelCommandInContextMenu = this.IsTopLevelCommandInContextMenu,
                ContextMenuGroupName = this.CommandContextMenuGroupName,
                Weight = this.CommandContextMenuWeight,
                Icon = this.CommandIcon,
                FallbackIcon = null,
                Localizations = UserDefinedCommandLocalizations.DeserializeCommandLocalizations(this.CommandLocalizations),
                AvailableForEntityType = this.EntityOrWrapperType,
                AvailableForStereoType = this.StereoTypeName,
            };
        }

        /// <summary>
        /// Fixed at true, and CreateCommand copies it into every command it builds.
        /// </summary>
        public bool IsTopLevelCommandInContextMenu => true;

        /// <summary>
        /// This returns null when StereoTypeId is null, that is, when the cached view data
        /// supplies no stereotype.
        /// </summary>
        public string RequiredStereoTypeId => this.StereoTypeId?.Id;
    }
}
