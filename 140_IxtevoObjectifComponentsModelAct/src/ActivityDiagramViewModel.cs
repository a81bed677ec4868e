/*
 * Presents an activity diagram as a tree node built from ActivityDiagramViewData. CopyFromViewData
 * fills the name and stereotype values, the optional current-element-state child and the
 * additional children from the view data. The additional children sit in a private list that is
 * exposed read-only through AdditionalChildren, and SubElements wraps that view in a composite
 * list. GetChildren and AddChild expose and accept the state view and the additional children
 * under their property names. GetObservedEntityIds reports the diagram's own id and its stereotype
 * id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ActivityDiagramViewData = Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramViewData;
using ObservableCompositeList = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList;
using TreeViewSortCriteria = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// The ViewModel attribute ties this type to ActivityDiagramViewData, the type CopyFromViewData
    /// casts its input to.
    /// </summary>
    [ViewModel(typeof(ActivityDiagramViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ActivityDiagramViewModel : ViewModel
    {
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.Core | CommandExtensionKind.Extension; }
        }

        private string _name;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        /// <summary>
        /// The list created here is replaced in the constructor by the one InitSubElements builds.
        /// </summary>
        private ObservableCompositeList _subElements = new ObservableCompositeList();

        private TreeViewSortCriteria _subElementsSortCriteria;

        private bool _isExpanded;

        private string _stereoTypeHierarchy;
        #region property additionalchildren


        /// <summary>
        /// Holds the additional children; CopyFromViewData and AddChild are what change it, and
        /// outside code sees it only through the read-only AdditionalChildren wrapper.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        public ActivityDiagramViewModel()
        {
            // Must run before InitSubElements, which adds AdditionalChildren to the composite
            // list; in the reverse order it would add a null list.
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
        }

        private void InitSubElements()
        {
            // The composite holds the read-only wrapper, and the wrapper shows every change made
            // to _additionalChildren.
            var subElements = new ObservableCompositeList();
            subElements.AddList(AdditionalChildren);
            _subElements = subElements;
        }

        public ObservableCompositeList SubElements { get { return _subElements; } }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // Raises no change event when the same criteria are assigned again.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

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

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Keeps the previous id so the comparison below can decide whether to raise a
                // change event.
                var old = _stereoTypeId;
                _stereoTypeId = value;

                // Ids are compared without their version. From null to a set id raises the event,
                // null to null does not, and a new version of the same entity does not.
                if (old == null && _stereoTypeId != null ||
                    old != null && !old.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityDiagramViewData data = (ActivityDiagramViewData)viewData;

            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // Null view data leaves no state view; otherwise the factory returns a view model for
            // that data under this parent.
            CurrentElementStateView = data.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView);
            // Brings the additional children in line with the view data collection.
            _additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing, one or two ids, depending on which of the two are set.
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        #region MyRegion children

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childrenList = base.GetChildren();
            // The state view comes first, then the additional children in list order.
            childrenList.Add(_currentElementStateView);
            childrenList.AddRange(_additionalChildren.Cast<ViewModel>());
            return childrenList;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Chooses the target by the property name the child belongs to; any other name goes to
            // the base class.
            if (propertyName == "CurrentElementStateView")
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            else if (propertyName == "AdditionalChildren")
                _additionalChildren.Add(childViewModel);
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base-class one.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        private CurrentElementStateViewModel _currentElementStateView;

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }
            // Only CopyFromViewData assigns this; a non-null view gets this as its parent, and
            // null just clears the field.
            private set
            {
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }
        #endregion
    }
}
