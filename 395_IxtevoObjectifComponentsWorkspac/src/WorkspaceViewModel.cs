using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(WorkspaceViewData))]
    public class WorkspaceViewModel : ValidatingViewModel, IWorkspace
    {
        #region WorkspacePanes
        /// <summary>
        /// Contains view models of type WorkspacePaneViewModel. Access the By IdProperty via viewModel.WorkspacePanesById or the By IndexProperty via viewModel.WorkspacePanesByIndex.
        /// </summary>
        public ReadOnlyObservableCollection<WorkspacePaneViewModel> WorkspacePanes { get; private set; }

        /// <summary>
        /// Private member to hold the contents of the corresponding collection
        /// </summary>
        private readonly ViewModelCollection<WorkspacePaneViewModel> _workspacePanes = new ViewModelCollection<WorkspacePaneViewModel>();

        public WorkspacePaneViewModel CreateItemInWorkspacePanes(bool localInitialization)
        {
            WorkspacePaneViewModel newItem;

            if (localInitialization)
            {
                newItem = new WorkspacePaneViewModel();

                newItem.InitNew(EntityId, this);
            }
            else
            {
                // Without local initialization, the pane is built by the view model service with
                // index 0 and no conversation data instead of being initialized with this
                // workspace's EntityId.
                newItem = ViewModelService.InitViewModel<WorkspacePaneViewModel>(this, 0, null);
            }

            // The pane is added through the owner-taking overload. AddChild instead sets the
            // parent afterwards through SetParentViewModel.
            _workspacePanes.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// api method to remove existing item of collection WorkspacePanes
        /// </summary>
        public void RemoveItemFromWorkspacePanes(WorkspacePaneViewModel item)
        {
            _ = _workspacePanes.Remove(item);
        }

        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateWorkspacePanes();
            ValidateContextEntityId();
            ValidateContextViewModel();
            ValidateProfile();
            ValidateInitialLayoutLoaded();
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_workspacePanes.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "WorkspacePanes":
                    _workspacePanes.Add((WorkspacePaneViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent is set for every child, including those handled by the base class.
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Copy Methods
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (WorkspaceViewData)viewData;
            ContextEntityId = typedViewData.ContextEntityId;
            // Panes are rebuilt from the stored view data with this workspace as owner.
            // ContextViewModel, Profile and InitialLayoutLoaded are not part of the view data.
            _workspacePanes.CopyFromViewDataCollection(this, typedViewData.WorkspacePanes);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (WorkspaceViewData)viewData;
            typedViewData.ContextEntityId = ContextEntityId;
            typedViewData.WorkspacePanes = _workspacePanes.GetViewDataCollection<WorkspacePaneViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Either id may be null. Only non-null ids are observed, so a new workspace with no
            // context observes nothing extra.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextEntityId != null)
            {
                yield return ContextEntityId;
            }
        }

        #endregion
        #region ContextEntityId

        /// <summary>
        ///  Holds the property value for <see cref="ContextEntityId" />.
        /// </summary>
        private EntityId _contextEntityId;

        /// <summary>
        /// The EntityId of the Context object (Project or WorkspaceOrganization ) the Workspace is created for
        /// </summary>
        public EntityId ContextEntityId
        {
            get
            {
                return _contextEntityId;
            }
            set
            {
                var oldValue = _contextEntityId;
                // The field is assigned before Validate runs, so validation sees the new value.
                _contextEntityId = value;
                // import need to validate AT THE END of a write action
                Validate();
                //-------- PropertyChanged event will only be raised if value was actually modified
                if ((oldValue == null && _contextEntityId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextEntityId)))
                {
                    this.FirePropertyChanged("ContextEntityId");
                }
            }
        }

        /// <summary>
        /// used for validation
        /// </summary>
        private void ValidateContextEntityId()
        {
            string errorMessage = null;
            SetValidationError("ContextEntityId", errorMessage);
        }
        #endregion


        #region GetOrCreate pane functions
        /// <summary>
        /// always returns the leftmost pane childmost pane of the panes with a given kind of the workspace
        /// </summary>
        public WorkspacePaneViewModel GetOrCreateWorkspacePane(WorkspacePaneKind paneKind)
        {
            // Only top-level panes are searched, and the first one in collection order is taken,
            // not necessarily the one with the lowest Position.
            var workspacePaneViewModel = WorkspacePanes.FirstOrDefault(p => p.PaneKind == paneKind);

            if (workspacePaneViewModel == null)
            {
                workspacePaneViewModel = CreateWorkspacePane(paneKind);
            }

            // Descends through first children until a leaf is reached, because views are shown in
            // leaf panes. If the pane has no children, the top-level pane itself is returned.
            while (workspacePaneViewModel.WorkspacePanes.Count() > 0)
            {
                workspacePaneViewModel = workspacePaneViewModel.WorkspacePanes.FirstOrDefault();
            }

            return workspacePaneViewModel;
        }

        /// <summary>
        /// always returns the rightmost pane childmost pane of the panes with a given kind of the workspace
        /// </summary>
        public WorkspacePaneViewModel GetOrCreateLastWorkspacePane(WorkspacePaneKind paneKind)
        {
            var workspacePaneViewModel = WorkspacePanes.FirstOrDefault(p => p.PaneKind == paneKind);

            if (workspacePaneViewModel == null)
            {
                workspacePaneViewModel = CreateWorkspacePane(paneKind);
            }

            while (workspacePaneViewModel.WorkspacePanes.Count() > 0)
            {
                // At each level the child with the highest Position is taken, which gives the
                // rightmost leaf.
                workspacePaneViewModel = workspacePaneViewModel.WorkspacePanes.OrderByDescending(p => p.Position).FirstOrDefault();
            }

            return workspacePaneViewModel;
        }

        /// <summary>
        /// always returns the leftmost pane childmost pane of the panes with a given kind of the workspace; 
        /// returns null if no pane with the specified kind exists
        /// </summary>
        public WorkspacePaneViewModel GetExistingWorkspacePane(WorkspacePaneKind paneKind)
        {
            // Unlike the GetOrCreate methods, this does not descend to a leaf. It returns the
            // top-level pane itself, or null.
            var workspacePaneViewModel = WorkspacePanes.FirstOrDefault(p => p.PaneKind == paneKind);
            return workspacePaneViewModel;
        }

        /// <summary>
        /// This method orders new created container pane as first pane if the content pane was not created before create otherwise
        /// </summary>
        public WorkspacePaneViewModel GetOrCreateContentContainerPane()
        {
            // There can only be one parent pane with kind Content Container
            // So take the first one we find. If it does not exist, create it
            var workspacePaneViewModel = WorkspacePanes.FirstOrDefault(p => p.PaneKind == WorkspacePaneKind.ContentContainer);

            if (workspacePaneViewModel == null)
            {
                workspacePaneViewModel = CreateWorkspacePane(WorkspacePaneKind.ContentContainer);
                // The new container is put in the view model cache so that later lookups by
                // instance id can find it. RemovePaneFromCacheAndFactory removes it from that
                // cache again.
                ViewModelCache.CacheViewModel(workspacePaneViewModel);
            }

            // There can only be one pane with kind content for each container so, take the first one we find
            // or create it if it does not exist
            var contentPaneViewModel = workspacePaneViewModel.WorkspacePanes.FirstOrDefault(p => p.PaneKind == WorkspacePaneKind.Content);

            if (contentPaneViewModel == null)
            {
                // A new content pane goes to the left of its siblings: every existing sibling
                // moves right by one and the new pane takes position 0. With siblings at 0 and 1,
                // for example, they become 1 and 2.
                contentPaneViewModel = workspacePaneViewModel.CreateWorkspacePane(WorkspacePaneKind.Content);
                ViewModelCache.CacheViewModel(contentPaneViewModel);

                // all content panes should be positioned to "left"
                foreach (var pane in workspacePaneViewModel.WorkspacePanes)
                {
                    if (pane != contentPaneViewModel)
                    {
                        pane.Position += 1;
                    }
                }

                contentPaneViewModel.Position = 0;
            }

            return workspacePaneViewModel;
        }

        /// <summary>
        /// Get or create a content pane and returns the leftmost pane childmost pane of this content pane container
        /// </summary>
        public WorkspacePaneViewModel GetOrCreateContentPane()
        {
            // Both the container and its content pane are created on demand by the call in this
            // condition, so the exception is thrown only if that call leaves the container without
            // a content pane.
            if (GetOrCreateContentContainerPane().WorkspacePanes.FirstOrDefault(p => p.PaneKind == WorkspacePaneKind.Content) is not { } workspacePaneViewModel)
            {
                throw new Exception($"content pane not initialized");
            }

            while (workspacePaneViewModel.WorkspacePanes.Count() > 0)
            {
                workspacePaneViewModel = workspacePaneViewModel.WorkspacePanes.FirstOrDefault();
            }

            return workspacePaneViewModel;
        }

        /// <summary>
        /// Creates a Workspace pane for many views
        /// </summary>
        public WorkspacePaneViewModel CreateWorkspacePane(WorkspacePaneKind paneKind)
        {
            var pane = CreateItemInWorkspacePanes(true);
            pane.PaneKind = paneKind;
            pane.SplitterOrientation = WorkspacePaneSplitterOrientation.Vertical;

            if (WorkspacePanes.Count == 0)
            {
                pane.Position = 0;
            }
            else
            {
                // The new pane first gets a position one past the current highest, for example 3
                // when positions 0 to 2 exist. MovePane below then places it behind its default
                // predecessor.
                pane.Position = WorkspacePanes.Max(pane => pane.Position) + 1;
            }

            // The predecessor is the last pane, in position order, whose kind is less than or
            // equal to the new pane's kind, so panes stay grouped by ascending kind. It is null
            // when no such pane exists.
            var defaultPredecessorPane = GetDefaultPredecessorPane(pane);
            WorkspacePaneService.MovePane(WorkspacePanes, pane, defaultPredecessorPane);

            return pane;
        }

        private WorkspacePaneViewModel GetDefaultPredecessorPane(WorkspacePaneViewModel createdPane)
        {
            var sortedWorkspacePanes = WorkspacePanes.OrderBy(pane => pane.Position).ToList();

            WorkspacePaneViewModel lastPane = null;
            foreach (var workspacePane in sortedWorkspacePanes)
            {
                // The new pane is already in the collection, so it is skipped here or it would
                // become its own predecessor.
                if (workspacePane == createdPane)
                {
                    continue;
                }

                if (workspacePane.PaneKind <= createdPane.PaneKind)
                {
                    lastPane = workspacePane;
                }
            }

            return lastPane;
        }


        public void MovePane(WorkspacePaneViewModel paneToMove, WorkspacePaneViewModel predecessorPane)
        {
            WorkspacePaneService.MovePane(WorkspacePanes, paneToMove, predecessorPane);
        }

        public void RemovePane(WorkspacePaneViewModel paneToRemove)
        {
            // The cache and factory entries are removed first, depth first through child panes and
            // their contents, while the pane tree can still be walked.
            RemovePaneFromCacheAndFactory(paneToRemove);
            RemoveItemFromWorkspacePanes(paneToRemove);

            // Update Position Indexes
            foreach (var workspacePaneViewModel in WorkspacePanes.Where(
                workspacePane => workspacePane != paneToRemove && !(workspacePane.Position < paneToRemove.Position)))
            {
                workspacePaneViewModel.Position--;
            }
        }

        private void RemovePaneFromCacheAndFactory(WorkspacePaneViewModel workspacePaneViewModel)
        {
            foreach (var childPane in workspacePaneViewModel.WorkspacePanes)
            {
                RemovePaneFromCacheAndFactory(childPane);
            }

            foreach (var paneContent in workspacePaneViewModel.WorkspacePaneContents)
            {
                if (paneContent.Content != null)
                {
                    RemoveViewModelFromCacheAndFactory(paneContent.Content);
                }
                // The content view model is removed before its wrapper. A wrapper with no Content
                // removes only itself.
                RemoveViewModelFromCacheAndFactory(paneContent);
            }

            RemoveViewModelFromCacheAndFactory(workspacePaneViewModel);
        }

        private void RemoveViewModelFromCacheAndFactory(ViewModel viewModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
            ViewModelCache.RemoveViewModelInstanceFromCache(viewModel.InstanceId);
        }

        /// <summary>
        /// Gets a <see cref="WorkspacePaneContentViewModel"/> by its content ViewModel
        /// </summary>
        /// <param name="contentViewModel">The ViewModel of one juist deactivated workspace pane</param>
        public WorkspacePaneContentViewModel GetWorkspacePaneContentByContentViewModel(ViewModel contentViewModel)
        {
            // The search covers panes at every depth and matches on InstanceId rather than on the
            // reference. It returns null when nothing matches.
            return GetAllWorkspacePanes()
                .SelectMany(pane => pane.WorkspacePaneContents)
                .FirstOrDefault(content => content.Content != null && content.Content.InstanceId == contentViewModel.InstanceId);
        }

        /// <summary>
        /// Gets all workspace panes including child panes
        /// </summary>
        public IEnumerable<WorkspacePaneViewModel> GetAllWorkspacePanes()
        {
            // ToList takes a snapshot, so callers may add or remove panes while iterating over the
            // result.
            return WorkspacePanes.WithChildren(pane => pane.WorkspacePanes).ToList();
        }

        /// <summary>
        /// Gets all workspace pane contents of all workspace panes
        /// </summary>
        public IEnumerable<WorkspacePaneContentViewModel> GetAllWorkspacePaneContents()
        {
            return WorkspacePanes.WithChildren(pane => pane.WorkspacePanes).SelectMany(pane => pane.WorkspacePaneContents).ToList();
        }
        #endregion

        #region ContextViewModel
        private void ValidateContextViewModel()
        {
            string errorMessage = null;
            SetValidationError("ContextViewModel", errorMessage);
        }

        /// <summary>
        /// Holds the property value for <see cref="ContextViewModel" />.
        /// </summary>
        private ViewModel _contextViewModel;

        public ViewModel ContextViewModel
        {
            get { return _contextViewModel; }
            set
            {
                // Only reference changes count. Assigning the same instance again skips both
                // validation and the event.
                if (!ReferenceEquals(_contextViewModel, value))
                {
                    //No deletion logic in place because Deletion will only occur for WorkspaceViewModel and not for the ContextViewModel. --> decision for GUI
                    _contextViewModel = value;
                    Validate();
                    this.FirePropertyChanged("ContextViewModel");
                }
            }
        }

        /// <summary>
        /// Returns the Name of the Context ViewModel 
        /// </summary>
        public string Name
        {
            get
            {
                // Only project and workspace organization contexts have a name. Any other context,
                // or none, gives an empty string.
                if (ContextViewModel is ProjectViewModel)
                {
                    return (ContextViewModel as ProjectViewModel).Name;
                }
                if (ContextViewModel is WorkspaceOrganizationViewModel)
                {
                    return (ContextViewModel as WorkspaceOrganizationViewModel).Name;
                }
                return string.Empty;
            }
        }

        #endregion

        #region current Profile
        private IProfile _profile;

        public IProfile Profile
        {
            get { return _profile; }
            set
            {
                if (!ReferenceEquals(_profile, value))
                {
                    //No deletion logic in place because Deletion will only occur for WorkspaceViewModel and not for the ContextViewModel.
                    _profile = value;
                    Validate();
                    this.FirePropertyChanged("Profile");
                }
            }
        }

        private void ValidateProfile()
        {
            string errorMessage = null;
            SetValidationError("Profile", errorMessage);
        }

        #endregion

        #region Methods

        public WorkspaceViewModel()
        {
            //Initialize visible collection objects
            WorkspacePanes = new ReadOnlyObservableCollection<WorkspacePaneViewModel>(_workspacePanes);
        }

        /// <summary>
        /// The default layout is a single content container that holds one content pane.
        /// </summary>
        public void CreateDefaultPanes()
        {
            GetOrCreateContentContainerPane();
        }

        #endregion

        public bool InitialLayoutLoaded { get; set; }

        private void ValidateInitialLayoutLoaded()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialLayoutLoaded), errorMessage);
        }

        private void ValidateWorkspacePanes()
        {
            string errorMessage = null;
            SetValidationError("WorkspacePanes", errorMessage);
        }

        public IEnumerable<ViewModel> GetRelationshipBrowsers()
        {
            // This reads the application's active workspace rather than this instance, so the
            // result can differ from this workspace's own panes.
            return ApplicationService.ActiveWorkspace.ToWorkspaceViewModel().GetAllWorkspacePaneContents()
                .Select(pane => pane.Content)
                .OfType<RelationshipBrowserViewModel>();
        }

        /// <summary>
        /// These are explicit interface implementations that expose the inherited ids through
        /// IWorkspace.
        /// </summary>
        EntityId IWorkspace.EntityId => EntityId;
        long IWorkspace.InstanceId => InstanceId;
    }
}
