/*
 * A view model that caches one stereotype's data: names, form ids, icons, hierarchy and access
 * kind, plus child collections of form commands, text snippets, hierarchical query commands,
 * document template commands and pattern commands. CopyFromViewData fills the scalar properties
 * from a CachedStereoTypeViewData, then syncs the child collections and settings, and finally asks
 * a project or workspace organization parent to refresh icons. Property setters raise
 * PropertyChanged only on a real change, and EntityId properties compare ignoring version.
 * GetObservedEntityIds and InsertViewModelIntoAutoRefreshQueue decide whether modified entities
 * should cause a refresh, and the Get helpers choose form commands and default forms for create or
 * edit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
 using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// Binds this view model to CachedStereoTypeViewData, the type that CopyFromViewData casts its
    /// argument to.
    /// </summary>
    [ViewModel(typeof(CachedStereoTypeViewData))]
    public class CachedStereoTypeViewModel : ViewModel, ICachedStereoTypeViewModel
    {
        /// <summary>
        /// Field initializers run before this body, so every backing collection exists here; each
        /// ReadOnlyObservableCollection wraps its collection rather than copying it, so later Add
        /// and Remove calls on the private collections show through the public properties.
        /// </summary>
        public CachedStereoTypeViewModel()
        {
            CachedFormCommands = new ReadOnlyObservableCollection<CachedFormCommandsViewModel>(_cachedFormCommands);
            TextSnippets = new ReadOnlyObservableCollection<CachedStereoTypeTextSnippetViewModel>(_textSnippets);
            CachedHierarchicalQueryCommands = new ReadOnlyObservableCollection<CachedHierarchicalQueryCommandViewModel>(_cachedHierarchicalQueryCommands);
            CachedDocumentTemplateCommands = new ReadOnlyObservableCollection<CachedDocumentTemplateCommandViewModel>(_cachedDocumentTemplateCommands);
            CachedPatternCommands = new ReadOnlyObservableCollection<CachedPatternCommandModel>(_cachedPatternCommands);
        }

        public ReadOnlyObservableCollection<CachedDocumentTemplateCommandViewModel> CachedDocumentTemplateCommands { get; private set; }
        public ReadOnlyObservableCollection<CachedFormCommandsViewModel> CachedFormCommands { get; private set; }
        public ReadOnlyObservableCollection<CachedHierarchicalQueryCommandViewModel> CachedHierarchicalQueryCommands { get; private set; }
        public ReadOnlyObservableCollection<CachedPatternCommandModel> CachedPatternCommands { get; private set; }

        public EntityId ContextElementId
        {
            get { return _contextElementId; }
            internal set
            {
                // The new id is always stored, but a notification fires only when the id changed
                // ignoring version: an id that differs only in version is updated silently, and
                // null to null fires nothing.
                var before = _contextElementId;
                _contextElementId = value;
                if ((before == null && _contextElementId != null) || (before != null && !before.EqualsIgnoreVersion(_contextElementId)))
                    FirePropertyChanged(nameof(ContextElementId));
            }
        }

        public EntityId DefaultCreateFormEntityId
        {
            get { return _defaultCreateFormEntityId; }
            internal set
            {
                var before = _defaultCreateFormEntityId;
                _defaultCreateFormEntityId = value;
                if ((before == null && _defaultCreateFormEntityId != null) || (before != null && !before.EqualsIgnoreVersion(_defaultCreateFormEntityId)))
                    FirePropertyChanged(nameof(DefaultCreateFormEntityId));
            }
        }

        public string DefaultCreateFormName
        {
            get { return _defaultCreateFormName; }
            internal set
            {
                // String != is an ordinal value comparison, so a new but equal string neither
                // raises PropertyChanged nor counts as a change.
                if (_defaultCreateFormName != value)
                {
                    _defaultCreateFormName = value;
                    FirePropertyChanged(nameof(DefaultCreateFormName));
                }
            }
        }

        public string DefaultEditFormName
        {
            get { return _defaultEditFormName; }
            internal set
            {
                if (_defaultEditFormName != value)
                {
                    _defaultEditFormName = value;
                    FirePropertyChanged(nameof(DefaultEditFormName));
                }
            }
        }

        public EntityId DefaultEditFormEntityId
        {
            get { return _defaultEditFormEntityId; }
            internal set
            {
                var before = _defaultEditFormEntityId;
                _defaultEditFormEntityId = value;
                if ((before == null && _defaultEditFormEntityId != null) || (before != null && !before.EqualsIgnoreVersion(_defaultEditFormEntityId)))
                    FirePropertyChanged(nameof(DefaultEditFormEntityId));
            }
        }

        public EntityId DefaultFormEntityId
        {
            get { return _defaultFormEntityId; }
            internal set
            {
                var before = _defaultFormEntityId;
                _defaultFormEntityId = value;
                if ((before == null && _defaultFormEntityId != null) || (before != null && !before.EqualsIgnoreVersion(_defaultFormEntityId)))
                    FirePropertyChanged(nameof(DefaultFormEntityId));
            }
        }

        public string DefaultFormName
        {
            get { return _defaultFormName; }
            internal set
            {
                if (_defaultFormName != value)
                {
                    _defaultFormName = value;
                    FirePropertyChanged(nameof(DefaultFormName));
                }
            }
        }

        /// <summary>
        /// Fixed to false for this view model, so the base class is never told to disable
        /// property-change firing for it.
        /// </summary>
        protected override bool DisableFirePropertyChanged => false;

        public string HierarchicalSuperStereotypeId
        {
            get { return _hierarchicalSuperStereotypeId; }
            internal set
            {
                if (_hierarchicalSuperStereotypeId != value)
                {
                    _hierarchicalSuperStereotypeId = value;
                    FirePropertyChanged(nameof(HierarchicalSuperStereotypeId));
                }
            }
        }

        /// <summary>
        /// Unlike most properties here, this setter is public; arrays compare by reference, so
        /// assigning a new array with the same bytes still raises PropertyChanged.
        /// </summary>
        public byte[] Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    FirePropertyChanged(nameof(Icon));
                }
            }
        }

        /// <summary>
        /// Evaluated on every read: true when the session service says ContextElementId is not in
        /// the current session context, which makes InsertViewModelIntoAutoRefreshQueue return
        /// false at once.
        /// </summary>
        public override bool IsAutoRefreshDisabled => CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(ContextElementId, false) == false;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string ObjectiFType
        {
            get { return _objectiFType; }
            internal set
            {
                if (_objectiFType != value)
                {
                    _objectiFType = value;
                    FirePropertyChanged(nameof(ObjectiFType));
                }
            }
        }

        /// <summary>
        /// Falls back to EntityIdKind.Entity when this view model has no EntityId yet.
        /// </summary>
        public EntityIdKind StereoTypeEntityIdKind{ get {return EntityId != null ? EntityId.EntityIdKind : EntityIdKind.Entity; }}
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        public byte[] StereoTypeIcon
        {
            get { return _stereoTypeIcon; }
            internal set
            {
                // Compared by reference, like Icon, so a fresh array copied from view data counts
                // as a change even when its bytes are identical.
                if (_stereoTypeIcon != value)
                {
                    _stereoTypeIcon = value;
                    FirePropertyChanged(nameof(StereoTypeIcon));
                }
            }
        }

        /// <summary>
        /// To get the access kind of the containing stereotype
        /// </summary>
        public AccessKind StereoTypeAccessKind
        {
            get { return _stereoTypeAccessKind; }
            internal set
            {
                if (_stereoTypeAccessKind != value)
                {
                    _stereoTypeAccessKind = value;
                    FirePropertyChanged(nameof(StereoTypeAccessKind));
                }
            }
        }
        /// <summary>
        /// Compared by reference; a non-null new settings object gets this as its parent before
        /// PropertyChanged fires, so listeners see it already attached.
        /// </summary>
        public CachedStereotypeSettingsViewModel StereotypeSettings
        {
            get { return _stereotypeSettings; }
            set
            {
                if (!ReferenceEquals(_stereotypeSettings, value))
                {
                    _stereotypeSettings = value;
                    if (_stereotypeSettings != null)
                        _stereotypeSettings.SetParentViewModel(this);
                    FirePropertyChanged(nameof(StereotypeSettings));
                }
            }
        }

        public EntityId SuperStereoTypeId
        {
            get { return _superStereoTypeId; }
            internal set
            {
                var before = _superStereoTypeId;
                _superStereoTypeId = value;
                if ((before == null && _superStereoTypeId != null) || (before != null && !before.EqualsIgnoreVersion(_superStereoTypeId)))
                    FirePropertyChanged(nameof(SuperStereoTypeId));
            }
        }

        public ReadOnlyObservableCollection<CachedStereoTypeTextSnippetViewModel> TextSnippets { get; private set; }

        /// <summary>
        /// Routes a child by property name to the matching collection or, for StereotypeSettings,
        /// to the field directly with no PropertyChanged; unknown names go to the base class. A
        /// child of the wrong type throws InvalidCastException on the cast. In every branch the
        /// child then gets this as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(CachedFormCommands))
                _cachedFormCommands.Add((CachedFormCommandsViewModel)childViewModel);
            else if (propertyName == nameof(TextSnippets))
                _textSnippets.Add((CachedStereoTypeTextSnippetViewModel)childViewModel);
            else if (propertyName == nameof(StereotypeSettings))
                _stereotypeSettings = (CachedStereotypeSettingsViewModel)childViewModel;
            else if (propertyName == nameof(CachedHierarchicalQueryCommands))
                _cachedHierarchicalQueryCommands.Add((CachedHierarchicalQueryCommandViewModel)childViewModel);
            else if (propertyName == nameof(CachedDocumentTemplateCommands))
                _cachedDocumentTemplateCommands.Add((CachedDocumentTemplateCommandViewModel)childViewModel);
            else if (propertyName == nameof(CachedPatternCommands))
                _cachedPatternCommands.Add((CachedPatternCommandModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar properties are copied first, each setter firing only on change, then the child
        /// collections are synced and the settings are fetched or created through the factory, or
        /// cleared when the view data has none. UpdateDisplayIcon runs last so the parent refreshes
        /// icons from fully copied values.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var actualViewData = (CachedStereoTypeViewData)viewData;
            Name = actualViewData.Name;
            ObjectiFType = actualViewData.ObjectiFType;
            StereoTypeIcon = actualViewData.StereoTypeIcon;
            DefaultFormEntityId = actualViewData.DefaultFormEntityId;
            DefaultFormName = actualViewData.DefaultFormName;
            HierarchicalSuperStereotypeId = actualViewData.HierarchicalSuperStereotypeId;
            SuperStereoTypeId = actualViewData.SuperStereoTypeId;
            StereoTypeHierarchy = actualViewData.StereoTypeHierarchy;
            StereoTypeAccessKind = actualViewData.StereoTypeAccessKind;
            ContextElementId = actualViewData.ContextElementId;
            DefaultCreateFormEntityId = actualViewData.DefaultCreateFormEntityId;
            DefaultCreateFormName = actualViewData.DefaultCreateFormName;
            DefaultEditFormEntityId = actualViewData.DefaultEditFormEntityId;
            DefaultEditFormName = actualViewData.DefaultEditFormName;
            _cachedFormCommands.CopyFromViewDataCollection(this, actualViewData.CachedFormCommands);
            _textSnippets.CopyFromViewDataCollection(this, actualViewData.TextSnippets);
            StereotypeSettings = actualViewData.StereotypeSettings != null ? ViewModelFactory.GetOrCreate<CachedStereotypeSettingsViewModel>(this, actualViewData.StereotypeSettings) : null;
            _cachedHierarchicalQueryCommands.CopyFromViewDataCollection(this, actualViewData.CachedHierarchicalQueryCommands);
            _cachedDocumentTemplateCommands.CopyFromViewDataCollection(this, actualViewData.CachedDocumentTemplateCommands);
            _cachedPatternCommands.CopyFromViewDataCollection(this, actualViewData.CachedPatternCommands);
            UpdateDisplayIcon();
        }

        /// <summary>
        /// With localInitialization true the child is built here and initialized with this view
        /// model's EntityId and this parent; otherwise ViewModelService creates it. Either way it
        /// is added through Add(this, viewModel) and shows up in the read-only
        /// CachedDocumentTemplateCommands.
        /// </summary>
        public CachedDocumentTemplateCommandViewModel CreateItemInCachedDocumentTemplateCommands(bool localInitialization)
        {
            CachedDocumentTemplateCommandViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new CachedDocumentTemplateCommandViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
                viewModel = ViewModelService.InitViewModel<CachedDocumentTemplateCommandViewModel>(this);
            _cachedDocumentTemplateCommands.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Same two creation paths as CreateItemInCachedDocumentTemplateCommands, but for the
        /// hierarchical query command collection.
        /// </summary>
        public CachedHierarchicalQueryCommandViewModel CreateItemInCachedHierarchicalQueryCommands(bool localInitialization)
        {
            CachedHierarchicalQueryCommandViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new CachedHierarchicalQueryCommandViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
                viewModel = ViewModelService.InitViewModel<CachedHierarchicalQueryCommandViewModel>(this);
            _cachedHierarchicalQueryCommands.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Same two creation paths as the other CreateItem methods, for pattern commands.
        /// </summary>
        public CachedPatternCommandModel CreateItemInCachedPatternCommands(bool localInitialization)
        {
            CachedPatternCommandModel viewModel;
            if (localInitialization)
            {
                viewModel = new CachedPatternCommandModel();
                viewModel.InitNew(EntityId, this);
            }
            else
                viewModel = ViewModelService.InitViewModel<CachedPatternCommandModel>(this);
            _cachedPatternCommands.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Same two creation paths as the other CreateItem methods, for text snippets.
        /// </summary>
        public CachedStereoTypeTextSnippetViewModel CreateItemInTextSnippets(bool localInitialization)
        {
            CachedStereoTypeTextSnippetViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new CachedStereoTypeTextSnippetViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
                viewModel = ViewModelService.InitViewModel<CachedStereoTypeTextSnippetViewModel>(this);
            _textSnippets.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Base children come first, then the six child groups in fixed order; the settings entry
        /// is added as is, so it is null when no settings are assigned.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_cachedFormCommands);
            result.AddRange(_textSnippets);
            result.Add(_stereotypeSettings);
            result.AddRange(_cachedHierarchicalQueryCommands);
            result.AddRange(_cachedDocumentTemplateCommands);
            result.AddRange(_cachedPatternCommands);
            return result;
        }

        /// <summary>
        /// Lazily yields each non-null id in a fixed order; HierarchicalSuperStereotypeId is a
        /// string and is not observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (DefaultFormEntityId != null)
                yield return DefaultFormEntityId;
            if (SuperStereoTypeId != null)
                yield return SuperStereoTypeId;
            if (ContextElementId != null)
                yield return ContextElementId;
            if (DefaultCreateFormEntityId != null)
                yield return DefaultCreateFormEntityId;
            if (DefaultEditFormEntityId != null)
                yield return DefaultEditFormEntityId;
        }

        /// <summary>
        /// Returns true only when some observed id, other than ContextElementId, appears in the
        /// modified list with the same identity but a different version. Example: observing id X
        /// version 3, a modified list holding X version 4 returns true, while one holding exactly X
        /// version 3 returns false. modifiedEntityIds is enumerated more than once.
        /// </summary>
        public override bool InsertViewModelIntoAutoRefreshQueue(IEnumerable<EntityId> modifiedEntityIds)
        {
            if (IsAutoRefreshDisabled)
                return false;

            // The ContextElementId filter below is a lazy Where, so it applies while the foreach
            // enumerates.
            var observedEntities = GetObservedEntitiesFromList(modifiedEntityIds);

            // entityId of the projekt or orga hiearchy this object is included in must be filtered out from the changes list
            // because this relation could change on its own because 
            // e.g. StereptypeId of a Document could change from Organization/Document/Hard_Copy to Organization/Document/Document_Version
            // thus changing ProjektId in the stereotype hiearchy, which has no meaning for the optimization
            if (ContextElementId != null)
                observedEntities = observedEntities.Where(id => id.EqualsIgnoreVersion(ContextElementId) == false);

            // Only if a (version more) different ObjectId exists refresh. Note the condition "!EqualsIgnoreVersion" => "e.EqualsIgnoreVersion(Id) && !e.Equals(Id)"
            foreach (var id in observedEntities)
                if (modifiedEntityIds.Any(e => e.EqualsIgnoreVersion(id) && !e.Equals(id)))
                    return true;

            return false;
        }

        /// <summary>
        /// Removes only from the backing collection, which CachedDocumentTemplateCommands reflects
        /// at once; an item that is not present leaves the collection unchanged.
        /// </summary>
        public void RemoveItemFromCachedDocumentTemplateCommands(CachedDocumentTemplateCommandViewModel item)
        {
            _cachedDocumentTemplateCommands.Remove(item);
        }

        /// <summary>
        /// Same as RemoveItemFromCachedDocumentTemplateCommands, for hierarchical query commands.
        /// </summary>
        public void RemoveItemFromCachedHierarchicalQueryCommands(CachedHierarchicalQueryCommandViewModel item)
        {
            _cachedHierarchicalQueryCommands.Remove(item);
        }

        /// <summary>
        /// Same as RemoveItemFromCachedDocumentTemplateCommands, for pattern commands.
        /// </summary>
        public void RemoveItemFromCachedPatternCommands(CachedPatternCommandModel item)
        {
            _cachedPatternCommands.Remove(item);
        }

        /// <summary>
        /// Same as RemoveItemFromCachedDocumentTemplateCommands, for text snippets.
        /// </summary>
        public void RemoveItemFromTextSnippets(CachedStereoTypeTextSnippetViewModel item)
        {
            _textSnippets.Remove(item);
        }

        /// <summary>
        /// A ProjectViewModel parent is checked first, then a WorkspaceOrganizationViewModel; with
        /// any other parent or none, no icon refresh happens.
        /// </summary>
        private void UpdateDisplayIcon()
        {
            var projectViewModel = ParentViewModel as ProjectViewModel;
            if (projectViewModel != null)
                projectViewModel.RefreshIconInChildHierarchy(this);
            else
            {
                var workspaceOrganizationViewModel = ParentViewModel as WorkspaceOrganizationViewModel;
                if (workspaceOrganizationViewModel != null)
                    workspaceOrganizationViewModel.RefreshIconInChildHierarchy(this);
            }
        }
        /// <summary>
        /// Lazy filter, so the result reflects the form command collection at the time it is
        /// enumerated, not at call time.
        /// </summary>
        public IEnumerable<CachedFormCommandsViewModel> GetCommandsWithFormsConfiguredForCreate()
        {
            return _cachedFormCommands.Where(c => c.IsFormConfiguredForCreate);
        }

        /// <summary>
        /// Among commands that are default and configured for create, returns the first MicroClient
        /// one at once; otherwise the first matching command in collection order, or null if none
        /// match. Example: with A of another kind before B of kind MicroClient, B is returned; with
        /// A alone, A is returned.
        /// </summary>
        public CachedFormCommandsViewModel GetDefaultCommandsWithFormConfiguredForCreate()
        {
            CachedFormCommandsViewModel lastForm = null;
            foreach (var formCommand in _cachedFormCommands.Where(c => c.IsDefault && c.IsFormConfiguredForCreate))
            {
                if (formCommand.IsDefault) // workaround. at some places with tricky search, commands can get proper entityId, but still a bad external context. just get the default bit straight forward
                {
                    if (formCommand.FormExecutionKind == FormExecutionKind.MicroClient)
                    {
                        return formCommand; //Microclient command has a higher precedence over others
                    }
                    else
                    {
                        // The ?? keeps the earliest match, so a later non-MicroClient default
                        // cannot replace it.
                        lastForm = lastForm ?? formCommand;
                    }
                }
            }
            return lastForm;
        }

        /// <summary>
        /// Lazy filter like GetCommandsWithFormsConfiguredForCreate, but on
        /// IsFormConfiguredForEdit.
        /// </summary>
        public IEnumerable<CachedFormCommandsViewModel> GetCommandsWithFormsConfiguredForEdit()
        {
            return _cachedFormCommands.Where(c => c.IsFormConfiguredForEdit);
        }

        /// <summary>
        /// true selects DefaultCreateFormEntityId and false selects DefaultEditFormEntityId;
        /// DefaultFormEntityId is never returned here.
        /// </summary>
        public EntityId GetDefaultFormId(bool queryCreateFormId)
        {
            if (queryCreateFormId == false)
                return DefaultEditFormEntityId;
            return DefaultCreateFormEntityId;
        }

        /// <summary>
        /// Mirrors GetDefaultFormId: true gives the create form name, false the edit form name.
        /// </summary>
        public string GetDefaultFormName(bool queryCreateFormId)
        {
            if (queryCreateFormId == false)
                return DefaultEditFormName;
            return DefaultCreateFormName;
        }

        /// <summary>
        /// Backing stores for the read-only collection properties; the references are readonly, so
        /// the wrappers built in the constructor stay bound to these same instances.
        /// </summary>
        private readonly ViewModelCollection<CachedDocumentTemplateCommandViewModel> _cachedDocumentTemplateCommands = new ViewModelCollection<CachedDocumentTemplateCommandViewModel>();
        private readonly ViewModelCollection<CachedFormCommandsViewModel> _cachedFormCommands = new ViewModelCollection<CachedFormCommandsViewModel>();
        private readonly ViewModelCollection<CachedHierarchicalQueryCommandViewModel> _cachedHierarchicalQueryCommands = new ViewModelCollection<CachedHierarchicalQueryCommandViewModel>();
        private readonly ViewModelCollection<CachedPatternCommandModel> _cachedPatternCommands = new ViewModelCollection<CachedPatternCommandModel>();
        private readonly ViewModelCollection<CachedStereoTypeTextSnippetViewModel> _textSnippets = new ViewModelCollection<CachedStereoTypeTextSnippetViewModel>();
        /// <summary>
        /// Backing fields for the notifying properties above; they are set only through those
        /// setters, except _stereotypeSettings, which AddChild assigns directly.
        /// </summary>
        private EntityId _contextElementId;
        private EntityId _defaultCreateFormEntityId;
        private string _defaultCreateFormName;
        private EntityId _defaultEditFormEntityId;
        private string _defaultEditFormName;
        private EntityId _defaultFormEntityId;
        private string _defaultFormName;
        private string _hierarchicalSuperStereotypeId;
        private byte[] _icon;

        private string _name;
        private string _objectiFType;
        private AccessKind _stereoTypeAccessKind;
        private byte[] _stereoTypeIcon;
        private string _stereoTypeHierarchy;
        private CachedStereotypeSettingsViewModel _stereotypeSettings;
        private EntityId _superStereoTypeId;
    }
}
