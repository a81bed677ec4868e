/*
 * Represents one node in a tree of workspace panes. Each pane holds child panes, pane contents and
 * an optional touch navigation settings model, and all of these are reported to the framework
 * through GetChildren and AddChild. Child panes carry a Position that CreateWorkspacePane assigns
 * and RemovePane renumbers, and each new child pane gets a splitter orientation opposite to its
 * parent's. CopyFromViewData and CopyToViewData move the pane kind, position, orientation, pinned
 * flag and all three child sets to and from WorkspacePaneViewData.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Constants = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(WorkspacePaneViewData))]
    public class WorkspacePaneViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Nested child panes. The public WorkspacePanes exposes this list read-only, so changes go
        /// through the Create/Remove methods, AddChild or the pane helpers below.
        /// </summary>
        private readonly ViewModelCollection<WorkspacePaneViewModel> _workspacePanes = new ViewModelCollection<WorkspacePaneViewModel>();
        
        public WorkspacePaneViewModel()
        {
            WorkspacePanes = new ReadOnlyObservableCollection<WorkspacePaneViewModel>(_workspacePanes);
            WorkspacePaneContents = new ReadOnlyObservableCollection<WorkspacePaneContentViewModel>(_workspacePaneContents);
        }

        public ReadOnlyObservableCollection<WorkspacePaneViewModel> WorkspacePanes { get; private set; }

        /// <summary>
        /// With local initialization, the pane is built here with this pane's EntityId and this
        /// pane as parent; otherwise ViewModelService creates it. Either way it is appended and
        /// returned without a chosen kind, position or orientation, which CreateWorkspacePane then
        /// sets.
        /// </summary>
        public WorkspacePaneViewModel CreateItemInWorkspacePanes(bool localInitialization)
        {
            WorkspacePaneViewModel item;
            if (localInitialization)
            {
                item = new WorkspacePaneViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<WorkspacePaneViewModel>(this);
            }

            _workspacePanes.Add(this, item);
            return item;
        }
        public void RemoveItemFromWorkspacePanes(WorkspacePaneViewModel item)
        {
            _workspacePanes.Remove(item);
        }

        private readonly ViewModelCollection<WorkspacePaneContentViewModel> _workspacePaneContents = new ViewModelCollection<WorkspacePaneContentViewModel>();
        
        public ReadOnlyObservableCollection<WorkspacePaneContentViewModel> WorkspacePaneContents { get; private set; }

        /// <summary>
        /// Same pattern as CreateItemInWorkspacePanes, but for pane contents. The returned entry
        /// has no Content until the caller sets it, as CreatePaneContent does.
        /// </summary>
        public WorkspacePaneContentViewModel CreateItemInWorkspacePaneContents(bool localInitialization)
        {
            WorkspacePaneContentViewModel item;
            if (localInitialization)
            {
                item = new WorkspacePaneContentViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<WorkspacePaneContentViewModel>(this);
            }

            _workspacePaneContents.Add(this, item);
            return item;
        }
        public void RemoveItemFromWorkspacePaneContents(WorkspacePaneContentViewModel item)
        {
            _workspacePaneContents.Remove(item);
        }

        #region Validation

        /// <summary>
        /// Every Validate* method here passes null as the error for its property, so a run records
        /// no error for any of the eight names. The setters for PaneKind, Position,
        /// SplitterOrientation, IsPinned and TouchNavigationPaneSettingsView call it on each real
        /// change.
        /// </summary>
        protected override void Validate()
        {
            ValidateWorkspacePanes();
            ValidateWorkspacePaneContents();
            ValidatePaneKind();
            ValidatePosition();
            ValidateSplitterOrientation();
            ValidateSettings();
            ValidateIsPinned();
            ValidateTouchNavigationPaneSettingsView();
        }

        /// <summary>
        /// Order: base children, then child panes, then contents, then the touch navigation
        /// settings model as it currently stands.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_workspacePanes);
            children.AddRange(_workspacePaneContents);
            children.Add(_touchNavigationPaneSettingsView);
            return children;
        }

        /// <summary>
        /// Dispatches on the property name the framework supplies. The touch navigation settings
        /// model is stored straight into the field, bypassing its setter, so no Validate or
        /// notification happens for it here. The child gets this pane as parent in every branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "WorkspacePanes")
            {
                _workspacePanes.Add((WorkspacePaneViewModel)(childViewModel));
            }
            else if (propertyName == "WorkspacePaneContents")
            {
                _workspacePaneContents.Add((WorkspacePaneContentViewModel)(childViewModel));
            }
            else if (propertyName == "TouchNavigationPaneSettingsView")
            {
                _touchNavigationPaneSettingsView = (TouchNavigationPaneSettingsViewModel)(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (WorkspacePaneViewData)viewData;
            // Scalars are assigned through their setters, so each changed value validates and
            // notifies before the child collections are refilled.
            PaneKind = data.PaneKind;
            Position = data.Position;
            SplitterOrientation = data.SplitterOrientation;
            IsPinned = data.IsPinned;
            _workspacePanes.CopyFromViewDataCollection(this, data.WorkspacePanes);
            _workspacePaneContents.CopyFromViewDataCollection(this, data.WorkspacePaneContents);
            // GetOrCreate supplies the settings model for this view data, and assigning it through
            // the setter makes this pane its parent. Null view data clears the model.
            TouchNavigationPaneSettingsView = data.TouchNavigationPaneSettingsView != null ? ViewModelFactory.GetOrCreate<TouchNavigationPaneSettingsViewModel>(this, data.TouchNavigationPaneSettingsView) : null;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (WorkspacePaneViewData)viewData;
            data.PaneKind = PaneKind;
            data.Position = Position;
            data.SplitterOrientation = SplitterOrientation;
            data.IsPinned = IsPinned;
            // Settings is not written to the view data here, and CopyFromViewData does not read it
            // back.
            data.WorkspacePanes = _workspacePanes.GetViewDataCollection<WorkspacePaneViewData>();
            data.WorkspacePaneContents = _workspacePaneContents.GetViewDataCollection<WorkspacePaneContentViewData>();
            data.TouchNavigationPaneSettingsView = TouchNavigationPaneSettingsView != null ? TouchNavigationPaneSettingsView.GetViewData<TouchNavigationPaneSettingsViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private Constants.WorkspacePaneKind _paneKind;
        public Constants.WorkspacePaneKind PaneKind
        {
            get
            {
                return _paneKind;
            }
            set
            {
                if (_paneKind != value)
                {
                    Constants.WorkspacePaneKind oldValue = _paneKind;
                    _paneKind = value;
                    Validate();
                    FirePropertyChanged("PaneKind");
                }
            }
        }
        private void ValidatePaneKind()
        {
            string errorString = null;
            SetValidationError("PaneKind", errorString);
        }

        /// <summary>
        /// Creates a locally initialized content entry and assigns the given model, which derives
        /// the entry's Name and StereoTypeHierarchy; with the default null content, both stay
        /// unset.
        /// </summary>
        public WorkspacePaneContentViewModel CreatePaneContent(ViewModel content = null)
        {
            var paneContent = CreateItemInWorkspacePaneContents(true);
            paneContent.Content = content;
            return paneContent;
        }

        private long _position;
        public long Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position != value)
                {
                    long oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }
        private void ValidatePosition()
        {
            string errorString = null;
            SetValidationError("Position", errorString);
        }

        public void MovePane(WorkspacePaneViewModel paneToMove, WorkspacePaneViewModel predecessorPane)
        {
            // Delegates to WorkspacePaneService.MovePane with this pane's child list and both
            // panes.
            Services.WorkspacePaneService.MovePane(WorkspacePanes, paneToMove, predecessorPane);
        }

        public void RemovePane(WorkspacePaneViewModel paneToRemove)
        {
            // Removes the pane first, then shifts every remaining sibling at or after its position
            // down by one. Example: with siblings at 0, 1, 2 and 3, removing the one at 1 turns 2
            // and 3 into 1 and 2. Each decrement goes through the Position setter, so it validates
            // and notifies.
            RemoveItemFromWorkspacePanes(paneToRemove);

            foreach (WorkspacePaneViewModel workspacePane in WorkspacePanes.Where(wp => wp != paneToRemove && wp.Position >= paneToRemove.Position))
            {
                workspacePane.Position--;
            }
        }

        public WorkspacePaneViewModel CreateWorkspacePane(Constants.WorkspacePaneKind paneKind)
        {
            WorkspacePaneViewModel newPane = CreateItemInWorkspacePanes(true);
            newPane.PaneKind = paneKind;
            // Nested panes alternate orientation: a Horizontal parent gives a Vertical child, and
            // any other parent orientation gives Horizontal.
            newPane.SplitterOrientation = (SplitterOrientation == Constants.WorkspacePaneSplitterOrientation.Horizontal) ? Constants.WorkspacePaneSplitterOrientation.Vertical : Constants.WorkspacePaneSplitterOrientation.Horizontal;

            if (WorkspacePanes.Count == 0)
            {
                newPane.Position = 0;
            }
            else
            {
                // Takes one past the highest Position in WorkspacePanes; for example, siblings at
                // 0 and 1 give 2.
                newPane.Position = WorkspacePanes.Max(pane => pane.Position) + 1;
            }
            return newPane;
        }

        /// <summary>
        /// Climbs ParentViewModel while the parent is itself a pane and stops below the first
        /// parent that is not. A pane with no pane above it returns itself.
        /// </summary>
        public WorkspacePaneViewModel GetTopLevelPane()
        {
            var topLevelPane = this;
            while (topLevelPane.ParentViewModel is WorkspacePaneViewModel)
            {
                topLevelPane = (WorkspacePaneViewModel)topLevelPane.ParentViewModel;
            }

            return topLevelPane;
        }

        private Constants.WorkspacePaneSplitterOrientation _splitterOrientation;
        public Constants.WorkspacePaneSplitterOrientation SplitterOrientation
        {
            get
            {
                return _splitterOrientation;
            }
            set
            {
                if (_splitterOrientation != value)
                {
                    Constants.WorkspacePaneSplitterOrientation oldValue = _splitterOrientation;
                    _splitterOrientation = value;
                    Validate();
                    FirePropertyChanged("SplitterOrientation");
                }
            }
        }

        /// <summary>
        /// Adopts an existing content model through AddChild, which appends it and sets this pane
        /// as its parent. Unlike CreateItemInWorkspacePaneContents, it does no initialization.
        /// </summary>
        public void AddPaneContentAsChild(WorkspacePaneContentViewModel paneContentViewModel)
        {
            this.AddChild(paneContentViewModel, "WorkspacePaneContents");
        }

        /// <summary>
        /// position may equal Count and must not be negative. Values outside that range, or content
        /// that is not in this pane, are ignored without error. ObservableCollection.Move treats
        /// position as the index after the item is removed, so position == Count moves to the end.
        /// </summary>
        public void MovePaneContent(WorkspacePaneContentViewModel paneContentViewModel, int position)
        {
            if (position < 0 || position > _workspacePaneContents.Count)
            {
                return;
            }
            int oldIndex = _workspacePaneContents.IndexOf(paneContentViewModel);
            if (oldIndex == -1)
            {
                return;
            }

            // With three contents, position 3 is clamped by Math.Min to index 2, the last slot,
            // while position 0 moves the content to the front.
            _workspacePaneContents.Move(oldIndex, Math.Min(position, _workspacePaneContents.Count - 1));
        }

        private void ValidateSplitterOrientation()
        {
            string errorString = null;
            SetValidationError("SplitterOrientation", errorString);
        }

        private Settings.WorkspacePaneSettings _settings;
        public Settings.WorkspacePaneSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                if (_settings != value)
                {
                    // Changing Settings notifies without running Validate.
                    _settings = value;
                    FirePropertyChanged("Settings");
                }
            }
        }
        private void ValidateSettings()
        {
            string errorString = null;
            SetValidationError("Settings", errorString);
        }

        private void ValidateWorkspacePanes()
        {
            string errorString = null;
            SetValidationError("WorkspacePanes", errorString);
        }

        private void ValidateWorkspacePaneContents()
        {
            string errorString = null;
            SetValidationError("WorkspacePaneContents", errorString);
        }

        private bool _isPinned;
        public bool IsPinned
        {
            get
            {
                return _isPinned;
            }
            set
            {
                if (_isPinned != value)
                {
                    bool oldValue = _isPinned;
                    _isPinned = value;
                    Validate();
                    FirePropertyChanged("IsPinned");
                }
            }
        }

        private TouchNavigationPaneSettingsViewModel _touchNavigationPaneSettingsView;
        public TouchNavigationPaneSettingsViewModel TouchNavigationPaneSettingsView
        {
            get
            {
                return _touchNavigationPaneSettingsView;
            }

            set
            {
                if (_touchNavigationPaneSettingsView != value)
                {
                    // Only the new model gets this pane as parent. Validation and notification
                    // follow on every real change, including a change to null.
                    _touchNavigationPaneSettingsView = value;
                    if (_touchNavigationPaneSettingsView != null)
                    {
                        _touchNavigationPaneSettingsView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("TouchNavigationPaneSettingsView");
                }
            }
        }
        private void ValidateIsPinned()
        {
            string errorString = null;
            SetValidationError("IsPinned", errorString);
        }
        private void ValidateTouchNavigationPaneSettingsView()
        {
            string errorString = null;
            SetValidationError("TouchNavigationPaneSettingsView", errorString);
        }

        #endregion
    }
}
