/*
 * Mirrors a TestCaseViewData record as a bindable view model. CopyFromViewData copies the name,
 * stereotype fields, position and current-state child from the data, and each setter raises a
 * property-changed notification only when its value changes. Child view models arrive either in
 * bulk from CopyFromViewData or one at a time through AddChild, and both paths parent them to this
 * instance. GetChildren reports the current-state child and the additional children to the base
 * class. GetObservedEntityIds names the entity ids this model follows. SubElements exposes the
 * additional children through a composite list so a tree can bind to them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    /// <summary>
    /// The attributes link this model to TestCaseViewData and allow the three listed command kinds,
    /// combined as flags.
    /// </summary>
    [ViewModel(typeof(TestCaseViewData))]
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.GenericDynamic
        | SupportedExtendedViewModelCommandKind.Dynamic
        | SupportedExtendedViewModelCommandKind.Generic)]
    public class TestCaseViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        /// <summary>
        /// The writable backing list: outside code sees it only through the read-only
        /// AdditionalChildren wrapper, which is a live view over this list, so later adds show up
        /// there too.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private bool _isExpanded;
        /// <summary>
        /// Stays Unknown until a caller sets a sort criterion.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        private ObservableCompositeList _subElements;
        private string _stereoTypeHierarchy;
        private CurrentElementStateViewModel _currentElementStateView;
        private long _position;

        public TestCaseViewModel()
        {
            // AdditionalChildren must be assigned before InitSubElements runs, because
            // InitSubElements adds it to the composite list; in the reverse order the list would
            // receive null.
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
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
            internal set
            {
                // The new id is always stored, but a notification fires only when it goes from
                // null to non-null or when it differs from a non-null old id ignoring version, so
                // an id that changes only its version is replaced silently.
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldStereoTypeId == null && _stereoTypeId != null) ||
                    (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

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

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        private void InitSubElements()
        {
            ObservableCompositeList compositeList = new ObservableCompositeList();
            // The composite list holds the read-only view rather than a copy, so children added to
            // _additionalChildren later also appear in SubElements.
            compositeList.AddList(AdditionalChildren);
            _subElements = compositeList;
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast assumes the framework passes the TestCaseViewData named in the ViewModel
            // attribute; any other type throws InvalidCastException.
            var testCaseViewData = (TestCaseViewData)viewData;
            Name = testCaseViewData.Name;
            StereoTypeName = testCaseViewData.StereoTypeName;
            StereoTypeId = testCaseViewData.StereoTypeId;
            StereoTypeHierarchy = testCaseViewData.StereoTypeHierarchy;
            Position = testCaseViewData.Position;
            // The factory is given this model as parent, so the child may be reused or newly
            // created; data without a current state clears the property to null.
            CurrentElementStateView = testCaseViewData.CurrentElementStateView != null
                ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, testCaseViewData.CurrentElementStateView)
                : null;
            // Rebuilds the additional children from the data collection, each with this model as
            // parent.
            _additionalChildren.CopyFromViewDataCollection(this, testCaseViewData.AdditionalChildren);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids, skipping whichever of the entity id and the stereotype
            // id is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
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
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            private set
            {
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    // Only a non-null new child gets this model as its parent.
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }

                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }
        protected override List<ViewModel> GetChildren()
        {
            // Children are returned in a fixed order: base children, then the current-state child,
            // then the additional children.
            List<ViewModel> children = base.GetChildren();
            children.Add(_currentElementStateView);
            children.AddRange(_additionalChildren.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Assigns the field directly, bypassing the property setter, so no
            // CurrentElementStateView notification is raised on this path.
            if (propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else if (propertyName == "AdditionalChildren")
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for all three branches, so even children handled by the base class get this
            // model as parent.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Assigned once, in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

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
    }
}
