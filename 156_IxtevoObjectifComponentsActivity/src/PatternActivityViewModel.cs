/*
 * Represents one activity node in a pattern activity tree built from PatternActivityViewData.
 * CopyFromViewData fills the node's fields through internal setters, rebuilds its child activities
 * from the nested view data, and gets or creates a CurrentElementStateViewModel for its state
 * view. Children are exposed read-only through ChildActivities and, wrapped in a composite list,
 * through SubElements. GetChildren and AddChild register the children with the framework and make
 * this node their parent. IsExpanded and SubElementsSortCriteria are view state that the view data
 * does not set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using ActivityKind = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(PatternActivityViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class PatternActivityViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
        public ReadOnlyObservableCollection<PatternActivityViewModel> ChildActivities { get; private set; }
        /// <summary>
        /// Mutable child list owned by this node; only the read-only wrapper ChildActivities is
        /// exposed.
        /// </summary>
        private readonly ViewModelCollection<PatternActivityViewModel> _childActivities = new ViewModelCollection<PatternActivityViewModel>();
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private ObservableCompositeList _subElements;
        private long _position;
        private bool _isExpanded;
        private CurrentElementStateViewModel _currentElementStateView;
        private ActivityKind _activityKind;
        /// <summary>
        /// The wrapper must exist before InitSubElements runs, because that method adds
        /// ChildActivities to the composite list and would otherwise receive null.
        /// </summary>
        public PatternActivityViewModel()
        {
            ChildActivities = new ReadOnlyObservableCollection<PatternActivityViewModel>(_childActivities);
            InitSubElements();
        }

        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// SubElements holds a single list, the child activities. It is built fully in a local
        /// before being stored in the field.
        /// </summary>
        private void InitSubElements()
        {
            var tmpSubElements = new ObservableCompositeList();
            tmpSubElements.AddList(ChildActivities);
            _subElements = tmpSubElements;
        }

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


        public string Name
        {
            get { return _name; }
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
            get { return _stereoTypeName; }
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
            get { return _stereoTypeId; }
            // Always stores the value but notifies only when the id changes ignoring version. For
            // example, a newer version of the same stereotype id is kept without an event.
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var activityViewData = (PatternActivityViewData)viewData;
            Name = activityViewData.Name;
            StereoTypeName = activityViewData.StereoTypeName;
            StereoTypeId = activityViewData.StereoTypeId;
            StereoTypeHierarchy = activityViewData.StereoTypeHierarchy;
            Position = activityViewData.Position;
            ActivityKind = activityViewData.ActivityKind;
            // Child nodes are built from the nested view data collection, with this node passed to
            // CopyFromViewDataCollection.
            _childActivities.CopyFromViewDataCollection(this, activityViewData.ChildActivities);
            // A null state view in the data clears the reference. Otherwise the factory returns an
            // existing or new model, and the setter makes this node its parent.
            CurrentElementStateView = activityViewData.CurrentElementStateView != null
                ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, activityViewData.CurrentElementStateView)
                : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Reports the base children first, then every child activity, then the current state view.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var childList = base.GetChildren();
            childList.AddRange(_childActivities.Cast<ViewModel>());
            childList.Add(_currentElementStateView);
            return childList;
        }

        /// <summary>
        /// Routes a child by the property it belongs to, so these strings must match the property
        /// names. A state view added here sets the field directly, so unlike the setter no
        /// CurrentElementStateView change is raised. Every child, including those passed to the
        /// base, gets this node as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ChildActivities")
            {
                _childActivities.Add((PatternActivityViewModel)childViewModel);
            }
            else if (propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        public long Position
        {
            get { return _position; }
            internal set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Expansion is view state only; it is neither read from nor written to the view data.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            private set
            {
                // Compares by reference, so a different instance with equal content still replaces
                // the old one and notifies.
                if (!ReferenceEquals(_currentElementStateView, value))
                {
                    _currentElementStateView = value;

                    _currentElementStateView?.SetParentViewModel(this);

                    FirePropertyChanged(nameof(CurrentElementStateView));
                }
            }
        }

        public ActivityKind ActivityKind
        {
            get { return _activityKind; }
            internal set
            {
                if (_activityKind != value)
                {
                    _activityKind = value;
                    FirePropertyChanged(nameof(ActivityKind));
                }
            }
        }
    }
}
