/*
 * Presents one activity of a tree as a bindable view model. CopyFromViewData fills the name,
 * stereotype, position, visibility and kind from the view data and syncs the nested child
 * activities. The read-only ChildActivities and the SubElements composite expose those children to
 * the view, and AddChild files a child under ChildActivities and sets this instance as its parent.
 * The three-state marking methods walk this parent/child tree: MarkChildHierarchy pushes a mark
 * down, MarkParentHierarchy recomputes the ancestors' indeterminate state, and GetMarkedHierarchy
 * collects the result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(CoreActivityViewData))]
    public class CoreActivityViewModel : ViewModel
    {   
        public CoreActivityViewModel()
        {
            // The wrapper is built over _childActivities, which its field initializer has already
            // created. It must exist before InitSubElements runs, because that method adds
            // ChildActivities to the composite list.
            ChildActivities = new ReadOnlyObservableCollection<CoreActivityViewModel>(_childActivities);
            InitSubElements();
        }

        #region Properties

        string _name;

        public string Name
        {
            get { 
                return _name; 
            }
            internal set {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        string _stereoTypeName;

        public string StereoTypeName
        {
            get { 
                return _stereoTypeName; 
            }
            internal set {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get { 
                return _stereoTypeId; 
            }
            internal set {
                // The new id is always stored, but the change is announced only when it differs
                // ignoring version. Null to an id fires, null to null does not, and another
                // version of the same entity is kept silently.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get { 
                return _stereoTypeHierarchy; 
            }
            internal set {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        #endregion
        #region ViewModel

        protected override void CopyFromViewData(ViewData viewData)
        {
            CoreActivityViewData data = (CoreActivityViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            Position = data.Position;
            IsPublic = data.IsPublic;
            ActivityKind = data.ActivityKind;
            // Brings the child activity collection in line with the view data's children, passing
            // this instance along to the collection.
            _childActivities.CopyFromViewDataCollection(this, data.ChildActivities);

            // An activity copied in under a marked activity takes over the mark, so children
            // loaded under a marked parent start out marked. An unmarked parent leaves IsMarked
            // untouched.
            if (ParentViewModel != null && ParentViewModel is CoreActivityViewModel && ParentViewModel.IsMarked)
            {
                IsMarked = ParentViewModel.IsMarked;
            }
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Skips whichever id is null, so the stereotype entity is observed alongside the
            // activity itself.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #region Child activities

        /// <summary>
        /// Returns the read-only collection of child activity view models.
        /// </summary>
        public ReadOnlyObservableCollection<CoreActivityViewModel> ChildActivities { get; private set; }

        /// <summary>
        /// Returns the child view models.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_childActivities);
            return children;
        }

        /// <summary>
        /// Adds the given view model as a child by using the given property name.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the ChildActivities name is routed here, and the cast throws
            // InvalidCastException for any other view model type. Other names go to the base
            // class.
            if (propertyName == "ChildActivities")
            {
                _childActivities.Add((CoreActivityViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set in both branches, and the marking methods rely on it when
            // they walk upward through ParentViewModel.
            childViewModel.SetParentViewModel(this);
        }

        readonly ViewModelCollection<CoreActivityViewModel> _childActivities = new ViewModelCollection<CoreActivityViewModel>();

        #endregion

        #endregion

        #region Additional methods

        bool _isExpanded;

        public bool IsExpanded
        {
            get {
                return _isExpanded;
            }
            set {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        long _position;

        public long Position
        {
            get {
                return _position;
            }
            internal set {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        #region IsPublic

        bool _isPublic;

        public bool IsPublic
        {
            get { 
                return _isPublic; 
            }
            internal set {
                if (_isPublic != value)
                {
                    _isPublic = value;
                    FirePropertyChanged("IsPublic");
                }
            }
        }

        #endregion
        #region ActivityKind

        ActivityKind _activityKind;

        public ActivityKind ActivityKind
        {
            get { 
                return _activityKind; 
            }
            internal set {
                if (_activityKind != value)
                {
                    _activityKind = value;
                    FirePropertyChanged("ActivityKind");
                }
            }
        }

        #endregion
        #region Sorting

        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        #endregion

        #region SubElements

        private ObservableCompositeList _subElements;
        /// <summary>
        /// ChildActivities is the only list added to the composite here.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(ChildActivities);
            _subElements = subElements;
        }

        public ObservableCompositeList SubElements { get { return _subElements; } }

        #endregion

        #endregion

        #region Three state marking

        /// <summary>
        /// Marks all child elements recursively with the given value.
        /// </summary>
        public void MarkChildHierarchy(bool isMarked)
        {
            // Children that are not loaded yet are left alone. When they are loaded later,
            // CopyFromViewData copies a marked parent's mark onto them.
            if (!AreLazyChildrenLoaded)
            {
                return;
            }
            // Depth-first: each activity child is marked before its own children, and non-activity
            // children are skipped.
            foreach (ViewModel viewModel in GetAllChildren().Where(v => v is CoreActivityViewModel))
            {
                viewModel.IsMarked = isMarked;
                (viewModel as CoreActivityViewModel).MarkChildHierarchy(isMarked);
            }
        }

        /// <summary>
        /// Updates the three state marking of the parents recursively.
        /// </summary>
        public void MarkParentHierarchy(bool areAnyParentsMarked)
        {
            if (ParentViewModel != null && ParentViewModel is CoreActivityViewModel)
            {
                CoreActivityViewModel parentViewModel = ParentViewModel as CoreActivityViewModel;

                // True when the parent is marked or indeterminate (null three state). Below, it
                // lets a parent with no marked children become indeterminate.
                bool hierarchyWasUnmarked = parentViewModel.IsMarked || !parentViewModel.IsMarkedThreeState.HasValue;
                bool? previousThreeState = parentViewModel.IsMarkedThreeState;
                // Stops when no ancestor is marked and the parent is unmarked with a definite
                // three state.
                if (!areAnyParentsMarked && parentViewModel.IsMarkedThreeState.HasValue && !parentViewModel.IsMarked)
                {
                    return;
                }
                // Example: if one of two children is marked, Any is true and All is false, so the
                // parent becomes null; if both are marked, it becomes true. If none is marked, it
                // becomes null only when hierarchyWasUnmarked is true, and otherwise it stays as
                // it was.
                bool areSomeChildrenMarked = parentViewModel.GetAllChildren().Any(v => v.IsMarked);
                if (parentViewModel.GetAllChildren().All(v => v.IsMarked))
                {
                    parentViewModel.IsMarkedThreeState = true;
                }
                else if ((areSomeChildrenMarked || (hierarchyWasUnmarked && !areSomeChildrenMarked)))
                {
                    parentViewModel.IsMarkedThreeState = null;
                }
                // The walk continues upward only while a three state actually changes.
                if (previousThreeState != parentViewModel.IsMarkedThreeState)
                {
                    parentViewModel.MarkParentHierarchy(parentViewModel.AreAnyParentsMarked());
                }
            }
        }

        /// <summary>
        /// Returns true if one of the parents is marked.
        /// </summary>
        public bool AreAnyParentsMarked()
        {
            if (ParentViewModel != null && ParentViewModel is CoreActivityViewModel)
            {
                // Walks up while each parent is unmarked with a definite three state, and the
                // first marked or indeterminate parent yields true. Example: in root (marked) > A
                // (unmarked, false) > this, A is passed and root returns true.
                return !ParentViewModel.IsMarked && ParentViewModel.IsMarkedThreeState != null ? (ParentViewModel as CoreActivityViewModel).AreAnyParentsMarked() : true;
            }

            return false;
        }

        /// <summary>
        /// Returns the view models of the marked hierarchy.
        /// </summary>
        public IEnumerable<ViewModel> GetMarkedHierarchy()
        {
            List<ViewModel> markedViewModels = new List<ViewModel>();
            // An indeterminate activity is included itself, so partly marked ancestors come back
            // along with the marked nodes.
            if (IsMarked || IsMarkedThreeState == null)
            {
                markedViewModels.Add(this);
            }
            if (IsMarked)
            {
                // A marked activity loads its children so its whole subtree can be collected.
                // Unmarked ones are searched only as far as they are already loaded.
                ViewModelService.LoadChildViewModels(this, 0, false);
            }
            if (!AreLazyChildrenLoaded)
            {
                return markedViewModels;
            }
            // Builds the list in pre-order, each activity before its descendants, as a new list on
            // every call.
            foreach (ViewModel viewModel in GetAllChildren().Where(v => v is CoreActivityViewModel))
            {
                markedViewModels.AddRange((viewModel as CoreActivityViewModel).GetMarkedHierarchy());
            }

            return markedViewModels;
        }

        #endregion
    }
}
