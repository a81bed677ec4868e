using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// Cached view model for one form. It carries the menu settings for both the form's edit
    /// command and its create command, plus the parent stereotypes under which the create command
    /// is offered.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.CachedFormCommandsViewData))]
    public class CachedFormCommandsViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel, ICachedUserDefinedCommandInfo
    {
        #region Fields

        /// <summary>
        /// Holds the backing field for <see cref="ContextQueryInstanceId" /> </summary>
        private EntityId _contextQueryInstanceId;

        /// <summary>
        /// Holds the backing field for <see cref="ContextQueryInstanceName" /> </summary>
        private string _contextQueryInstanceName;

        /// <summary>
        /// Holds the backing field for <see cref="ContextStereoTypeId" /> </summary>
        private EntityId _contextStereoTypeId;

        /// <summary>
        /// Holds the backing field for <see cref="ContextStereoTypeName" /> </summary>
        private string _contextStereoTypeName;

        /// <summary>
        /// Holds the backing field for <see cref="CreateCommandContextMenuWeight" /> </summary>
        private long _createCommandContextMenuWeight;

        /// <summary>
        /// Holds the backing field for <see cref="CreateCommandContextMenuGroupName" /> </summary>
        private string _createCommandContextMenuGroupName;

        /// <summary>
        /// Holds the backing field for <see cref="CreateCommandIcon" /> </summary>
        private byte[] _createCommandIcon;

        /// <summary>
        /// Holds the backing field for <see cref="CreateCommandIsTopLevelCommandInContextMenu" /> </summary>
        private bool _createCommandIsTopLevelCommandInContextMenu;

        /// <summary>
        /// Holds the backing field for <see cref="CreateCommandLocalizations" /> </summary>
        private string _createCommandLocalizations;

        /// <summary>
        /// Holds the backing field for <see cref="EditCommandContextMenuGroupName" /> </summary>
        private string _editCommandContextMenuGroupName;

        /// <summary>
        /// Holds the backing field for <see cref="EditCommandContextMenuWeight" /> </summary>
        private long _editCommandContextMenuWeight;

        /// <summary>
        /// Holds the backing field for <see cref="EditCommandIcon" /> </summary>
        private byte[] _editCommandIcon;

        /// <summary>
        /// Holds the backing field for <see cref="EditCommandIsTopLevelCommandInContextMenu" /> </summary>
        private bool _editCommandIsTopLevelCommandInContextMenu;

        /// <summary>
        /// Holds the backing field for <see cref="EditCommandLocalizations" /> </summary>
        private string _editCommandLocalizations;

        /// <summary>
        /// Holds the backing field for <see cref="EntityOrWrapperType" /> </summary>
        private string _entityOrWrapperType;

        /// <summary>
        /// Holds the backing field for <see cref="FormExecutionKind" /> </summary>
        private FormExecutionKind _formExecutionKind;

        /// <summary>
        /// Holds the backing field for <see cref="FormName" /> </summary>
        private string _formName;

        /// <summary>
        /// Holds the backing field for <see cref="IsDefault" /> </summary>
        private bool _isDefault;

        /// <summary>
        /// Holds the backing field for <see cref="UsageKind" /> </summary>
        private FormUsageKind _usageKind;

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
        /// Gets the context ID of the <see cref="EntityId" />, if any. </summary>
        public long? CommandContextId
        {
            get
            {
                if (this.EntityId == null)
                {
                    return null;
                }

                // Null when this view model has no entity id.
                return this.EntityId.ContextId;
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="ContextQueryInstanceId" /> property </summary>
        public EntityId ContextQueryInstanceId
        {
            get
            {
                return _contextQueryInstanceId;
            }
            internal set
            {
                // The new id is always stored. A notification is raised only when the identity
                // changes ignoring version, so a version-only change is stored silently.
                EntityId before = _contextQueryInstanceId;
                _contextQueryInstanceId = value;
                if ((before == null && _contextQueryInstanceId != null) || (before != null && !before.EqualsIgnoreVersion(_contextQueryInstanceId)))
                {
                    FirePropertyChanged("ContextQueryInstanceId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="ContextQueryInstanceName" /> property </summary>
        public string ContextQueryInstanceName
        {
            get
            {
                return _contextQueryInstanceName;
            }
            internal set
            {
                if (_contextQueryInstanceName != value)
                {
                    _contextQueryInstanceName = value;
                    FirePropertyChanged("ContextQueryInstanceName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="ContextStereoTypeId" /> property </summary>
        public EntityId ContextStereoTypeId
        {
            get
            {
                return _contextStereoTypeId;
            }
            internal set
            {
                EntityId before = _contextStereoTypeId;
                _contextStereoTypeId = value;
                if ((before == null && _contextStereoTypeId != null) || (before != null && !before.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="ContextStereoTypeName" /> property </summary>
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

        /// <summary>
        /// Gets or sets the value of the <see cref="CreateCommandContextMenuGroupName" /> property </summary>
        public string CreateCommandContextMenuGroupName
        {
            get
            {
                return _createCommandContextMenuGroupName;
            }
            internal set
            {
                if (_createCommandContextMenuGroupName != value)
                {
                    _createCommandContextMenuGroupName = value;
                    FirePropertyChanged("CreateCommandContextMenuGroupName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="CreateCommandContextMenuWeight" /> property </summary>
        public long CreateCommandContextMenuWeight
        {
            get
            {
                return _createCommandContextMenuWeight;
            }
            internal set
            {
                if (_createCommandContextMenuWeight != value)
                {
                    _createCommandContextMenuWeight = value;
                    FirePropertyChanged("CreateCommandContextMenuWeight");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="CreateCommandIsTopLevelCommandInContextMenu" /> property </summary>
        public bool CreateCommandIsTopLevelCommandInContextMenu
        {
            get
            {
                return _createCommandIsTopLevelCommandInContextMenu;
            }
            internal set
            {
                if (_createCommandIsTopLevelCommandInContextMenu != value)
                {
                    _createCommandIsTopLevelCommandInContextMenu = value;
                    FirePropertyChanged("CreateCommandIsTopLevelCommandInContextMenu");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="CreateCommandIcon" /> property </summary>
        public byte[] CreateCommandIcon
        {
            get
            {
                return _createCommandIcon;
            }
            internal set
            {
                // Arrays are compared by reference. A new array with equal bytes still raises a
                // notification.
                if (_createCommandIcon != value)
                {
                    _createCommandIcon = value;
                    FirePropertyChanged("CreateCommandIcon");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="CreateCommandLocalizations" /> property </summary>
        public string CreateCommandLocalizations
        {
            get
            {
                return _createCommandLocalizations;
            }
            internal set
            {
                if (_createCommandLocalizations != value)
                {
                    _createCommandLocalizations = value;
                    FirePropertyChanged("CreateCommandLocalizations");
                }
            }
        }

        /// <summary>
        /// An observable collection of CachedCreateWithFormParentStereotypeModel instances. </summary>
        private readonly ViewModelCollection<CachedCreateWithFormParentStereotypeModel> _createWithFormParentStereotypes = new ViewModelCollection<CachedCreateWithFormParentStereotypeModel>();

        /// <summary>
        /// A list of all  CreateWithFormParentStereotype's. This property is automatically updated when the CreateWithFormParentStereotypes
        /// collection changes. </summary>
        public ReadOnlyObservableCollection<CachedCreateWithFormParentStereotypeModel> CreateWithFormParentStereotypes { get ; private set; }

        /// <summary>
        /// Gets or sets the value of the <see cref="EditCommandContextMenuGroupName" /> property </summary>
        public string EditCommandContextMenuGroupName
        {
            get
            {
                return _editCommandContextMenuGroupName;
            }
            internal set
            {
                if (_editCommandContextMenuGroupName != value)
                {
                    _editCommandContextMenuGroupName = value;
                    FirePropertyChanged("EditCommandContextMenuGroupName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="EditCommandContextMenuWeight" /> property </summary>
        public long EditCommandContextMenuWeight
        {
            get
            {
                return _editCommandContextMenuWeight;
            }
            internal set
            {
                if (_editCommandContextMenuWeight != value)
                {
                    _editCommandContextMenuWeight = value;
                    FirePropertyChanged("EditCommandContextMenuWeight");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="EditCommandIcon" /> property </summary>
        public byte[] EditCommandIcon
        {
            get
            {
                return _editCommandIcon;
            }
            internal set
            {
                if (_editCommandIcon != value)
                {
                    _editCommandIcon = value;
                    FirePropertyChanged("EditCommandIcon");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="EditCommandIsTopLevelCommandInContextMenu" /> property </summary>
        public bool EditCommandIsTopLevelCommandInContextMenu
        {
            get
            {
                return _editCommandIsTopLevelCommandInContextMenu;
            }
            internal set
            {
                if (_editCommandIsTopLevelCommandInContextMenu != value)
                {
                    _editCommandIsTopLevelCommandInContextMenu = value;
                    FirePropertyChanged("EditCommandIsTopLevelCommandInContextMenu");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="EditCommandLocalizations" /> property </summary>
        public string EditCommandLocalizations
        {
            get
            {
                return _editCommandLocalizations;
            }
            internal set
            {
                if (_editCommandLocalizations != value)
                {
                    _editCommandLocalizations = value;
                    FirePropertyChanged("EditCommandLocalizations");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="EntityOrWrapperType" /> property </summary>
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

        /// <summary>
        /// Gets or sets the value of the <see cref="FormExecutionKind" /> property </summary>
        public FormExecutionKind FormExecutionKind
        {
            get
            {
                return _formExecutionKind;
            }
            internal set
            {
                if (_formExecutionKind != value)
                {
                    _formExecutionKind = value;
                    FirePropertyChanged("FormExecutionKind");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="FormName" /> property </summary>
        public string FormName
        {
            get
            {
                return _formName;
            }
            internal set
            {
                if (_formName != value)
                {
                    _formName = value;
                    FirePropertyChanged("FormName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="IsDefault" /> property </summary>
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            internal set
            {
                if (_isDefault != value)
                {
                    _isDefault = value;
                    FirePropertyChanged("IsDefault");
                }
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="IsFormConfiguredForCreate" /> property </summary>
        public bool IsFormConfiguredForCreate
        {
            get
            {
                // True for CREATE and BOTH. BOTH counts for both create and edit. A MicroClient
                // form creates too: the default create lookup prefers it.
                return this.FormExecutionKind == FormExecutionKind.Create || this.FormExecutionKind == FormExecutionKind.CreateAndEdit
                    || this.FormExecutionKind == FormExecutionKind.MicroClient;
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="IsFormConfiguredForEdit" /> property </summary>
        public bool IsFormConfiguredForEdit
        {
            get
            {
                // True for EDIT and BOTH.
                return this.FormExecutionKind == FormExecutionKind.Edit || this.FormExecutionKind == FormExecutionKind.CreateAndEdit;
            }
        }

        /// <summary>
        /// On this type the interface's top-level flag refers to the edit command. The create
        /// command's flag is exposed to the children through
        /// CreateCommandIsTopLevelCommandInContextMenu.
        /// </summary>
        public bool IsTopLevelCommandInContextMenu => this.EditCommandIsTopLevelCommandInContextMenu;

        public string RequiredStereoTypeId
        {
            get
            {
                // Reads ContextStereoTypeId.Id directly, so ContextStereoTypeId must be set before
                // this is read.
                return this.ContextStereoTypeId.Id;
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="UsageKind" /> property </summary>
        public FormUsageKind UsageKind
        {
            get
            {
                return _usageKind;
            }
            internal set
            {
                if (_usageKind != value)
                {
                    _usageKind = value;
                    FirePropertyChanged("UsageKind");
                }
            }
        }

        #endregion // Properties

        #region Contructors

        /// <summary>
        /// Creates a new <see cref="CachedFormCommandsViewModel" /> instance </summary>
        public CachedFormCommandsViewModel()
            : base()
        {
            // The wrapper is a live view over the private list. Later additions and removals show
            // through it without replacing the property value.
            this.CreateWithFormParentStereotypes = new ReadOnlyObservableCollection<CachedCreateWithFormParentStereotypeModel>(this._createWithFormParentStereotypes);
        }

        #endregion // Contructors

        #region Methods

        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            // Children for CreateWithFormParentStereotypes go to the private list. All other
            // properties are handled by the base class.
            if (propertyName == nameof(CreateWithFormParentStereotypes))
            {
                this._createWithFormParentStereotypes.Add((CachedCreateWithFormParentStereotypeModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Sets the parent for every child whichever branch ran. The parent-stereotype children
            // read their create-command settings and context through ParentViewModel, so without
            // this they return null commands and a false flag.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the properties from the ViewData instance with the specified ID to this ViewModel instance </summary>
        /// <param name="viewData"> ViewData instance that holds the new values for this ViewModel instance </param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type.
            CachedFormCommandsViewData CachedFormCommandsViewData = (CachedFormCommandsViewData)viewData;
            IsDefault = CachedFormCommandsViewData.IsDefault;
            EditCommandIsTopLevelCommandInContextMenu = CachedFormCommandsViewData.EditCommandIsTopLevelCommandInContextMenu;
            EditCommandContextMenuGroupName = CachedFormCommandsViewData.EditCommandContextMenuGroupName;
            EditCommandContextMenuWeight = CachedFormCommandsViewData.EditCommandContextMenuWeight;
            EditCommandLocalizations = CachedFormCommandsViewData.EditCommandLocalizations;
            EditCommandIcon = CachedFormCommandsViewData.EditCommandIcon;
            FormName = CachedFormCommandsViewData.FormName;
            EntityOrWrapperType = CachedFormCommandsViewData.EntityOrWrapperType;
            CreateCommandIsTopLevelCommandInContextMenu = CachedFormCommandsViewData.CreateCommandIsTopLevelCommandInContextMenu;
            CreateCommandContextMenuGroupName = CachedFormCommandsViewData.CreateCommandContextMenuGroupName;
            CreateCommandContextMenuWeight = CachedFormCommandsViewData.CreateCommandContextMenuWeight;
            CreateCommandLocalizations = CachedFormCommandsViewData.CreateCommandLocalizations;
            CreateCommandIcon = CachedFormCommandsViewData.CreateCommandIcon;
            ContextStereoTypeName = CachedFormCommandsViewData.ContextStereoTypeName;
            // Assigned through the setter, so a version-only change of the stereotype id is stored
            // without a notification.
            ContextStereoTypeId = CachedFormCommandsViewData.ContextStereoTypeId;
            UsageKind = CachedFormCommandsViewData.UsageKind;
            ContextQueryInstanceName = CachedFormCommandsViewData.ContextQueryInstanceName;
            ContextQueryInstanceId = CachedFormCommandsViewData.ContextQueryInstanceId;
            FormExecutionKind = CachedFormCommandsViewData.FormExecutionKind;
            // The child collection is synchronized after all scalar values. Children that read
            // parent settings then see the updated values.
            _createWithFormParentStereotypes.CopyFromViewDataCollection(this, CachedFormCommandsViewData.CreateWithFormParentStereotypes);
        }

        /// <summary>
        /// Builds a new edit command on every call from the edit settings. It is offered for this
        /// form's entity type and context stereotype name.
        /// </summary>
        public IUserDefinedViewModelCommand CreateCommand()
        {
            // The hierarchy string is split on '|'. For example, "A|B" becomes ["A", "B"]. Without
            // a stereotype parent the list is empty.
            var stereoTypeParent = this.ParentViewModel as CachedStereoTypeViewModel;
            List<string> parentStereotypeChain = stereoTypeParent == null
                ? new List<string>()
                : stereoTypeParent.StereoTypeHierarchy.Split(new[] { '|' }).ToList();

            byte[] fallbackIcon = null;

            var cmd = new UserDefinedEditWithFormCommand(this.EntityId)
            {
                FormName = this.FormName,
                IsTopLevelCommandInContextMenu = this.EditCommandIsTopLevelCommandInContextMenu,
                ContextMenuGroupName = this.EditCommandContextMenuGroupName,
                Weight = this.EditCommandContextMenuWeight,
                Icon = this.EditCommandIcon,
                FallbackIcon = fallbackIcon,
                Localizations = UserDefinedCommandLocalizations.DeserializeCommandLocalizations(this.EditCommandLocalizations),
                AvailableForEntityType = this.EntityOrWrapperType,
                AvailableForStereoType = this.ContextStereoTypeName
            };

            return cmd;
        }

        /// <summary>
        /// With localInitialization the child is created and initialized here with this entity's id
        /// and this instance as parent. Otherwise the framework service creates it. Either way it
        /// is appended to the child list and returned.
        /// </summary>
        public CachedCreateWithFormParentStereotypeModel CreateItemInCreateWithFormParentStereotypes(bool localInitialization)
        {
            CachedCreateWithFormParentStereotypeModel viewModel;
            if (localInitialization)
            {
                viewModel = new CachedCreateWithFormParentStereotypeModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<CachedCreateWithFormParentStereotypeModel>(this, 0);
            }

            this._createWithFormParentStereotypes.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Gets the collection of the child view models </summary>
        protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            // Children from the base class come first, followed by the parent-stereotype items in
            // list order.
            List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> result = base.GetChildren();
            result.AddRange(from item in this._createWithFormParentStereotypes select item);
            return result;
        }

        /// <summary>
        /// Gets the <see cref="EntityId" /> instances that determine the entities this <see cref="ViewModel" /> observes </summary>
        /// <returns> <see cref="EntityId" /> instances that determine the entities this <see cref="ViewModel" /> observes </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This is an iterator producing own id, context stereotype id and context query
            // instance id in that order. Null ids are skipped, and the sequence is re-evaluated on
            // each enumeration.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
            if (ContextQueryInstanceId != null)
            {
                yield return ContextQueryInstanceId;
            }
        }

        public void RemoveItemFromCreateWithFormParentStereotypes(CachedCreateWithFormParentStereotypeModel item)
        {
            // Removes the item from the list that backs CreateWithFormParentStereotypes.
            this._createWithFormParentStereotypes.Remove(item);
        }

        #endregion // Methods
    }
}
