/*
 * Presents an enumeration element whose name, stereotype and position come from
 * EnumerationViewData, and owns a collection of EnumerationValueViewModel children. The
 * constructor wraps that collection in a read-only view and registers the view once in
 * SubElements. CopyFromViewData copies the scalar fields and then synchronises the child
 * collection from the view data's EnumerationValues. GetChildren and AddChild let the framework
 * list and add those children, and AddChild also sets each child's parent. Sort criteria and
 * expansion state have public setters and are left untouched by data copies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    [ViewModel(typeof (EnumerationViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class EnumerationViewModel : ViewModel
    {
        /// <summary>
        /// The field is readonly, so the composite list built in the constructor stays the same
        /// instance for the object's lifetime.
        /// </summary>
        private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        private TreeViewSortCriteria _subElementsSortCriteria;
        /// <summary>
        /// Public setter that notifies only when the criteria value differs; CopyFromViewData never
        /// sets it.
        /// </summary>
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

        private bool _isExpanded;
        /// <summary>
        /// Caller-controlled expansion state; reloading view data leaves it unchanged.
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

        private string _name;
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

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            internal set
            {
                // The field is overwritten on every assignment. A notification fires only when the
                // id changes ignoring version, or when it goes from null to an id.
                EntityId previousValue = _stereoTypeId;

                _stereoTypeId = value;
                if ((previousValue == null && _stereoTypeId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

	    #region protected methods

	    protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws for any other ViewData type. The scalar fields are set first through
            // change-checking setters.
            EnumerationViewData data = (EnumerationViewData) viewData;

            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            Position = data.Position;
            ElementPositionId = data.ElementPositionId;

            StereoTypeHierarchy = data.StereoTypeHierarchy;

            // Passes this view model and data.EnumerationValues so the child collection can be
            // brought in line with the view data's values.
            _enumerationValues.CopyFromViewDataCollection(this, data.EnumerationValues);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the non-null entity, stereotype and element position ids lazily. Ids of the
            // enumeration values are not included here.
            if (EntityId != null) yield return EntityId;

            if (StereoTypeId != null) yield return StereoTypeId;

            if (ElementPositionId != null) yield return ElementPositionId;
        }

	    #endregion

        /// <summary>
        /// ReadOnlyObservableCollection reflects the underlying collection and forwards its change
        /// events, so callers see additions and removals but cannot make them through this
        /// property.
        /// </summary>
        public ReadOnlyObservableCollection<EnumerationValueViewModel> EnumerationValues { get; private set; }

        /// <summary>
        /// Because ReadOnlyObservableCollection only accepts an ObservableCollection,
        /// ViewModelCollection must derive from one. Field initialisers run before the constructor
        /// body, so this list already exists when the constructor wraps it.
        /// </summary>
        private readonly ViewModelCollection<EnumerationValueViewModel> _enumerationValues = new ViewModelCollection<EnumerationValueViewModel>();

        public EnumerationViewModel()
        {
            // EnumerationValues has to be assigned before InitSubElements, which hands it to
            // AddList. Swapping the two lines would pass AddList a null reference.
            EnumerationValues = new ReadOnlyObservableCollection<EnumerationValueViewModel>(_enumerationValues);

            InitSubElements();
        }

        private void InitSubElements()
        {
            _subElements.AddList(EnumerationValues);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base children and appends every enumeration value after them. For
            // example, two base children and three values give a list of five.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_enumerationValues.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Matching is by exact string, so only the name EnumerationValues goes to the local
            // collection. Any other name, including one that differs only in case, goes to the
            // base class.
            if (propertyName == "EnumerationValues")
            {
                _enumerationValues.Add((EnumerationValueViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after both branches, so every child added here gets this view model as its
            // parent.
            childViewModel.SetParentViewModel(this);
        }


        private Int64 _position;
        /// <summary>
        /// An Int64 compared by value; copying the same position again raises nothing.
        /// </summary>
        public Int64 Position
        {
            get
            {
                return _position;
            }

            internal set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        private EntityId _elementPositionId;
        public EntityId ElementPositionId
        {
            get
            {
                return _elementPositionId;
            }

            internal set
            {
                // The field always takes the new value, and an id equal to the old one ignoring
                // version raises no notification.
                EntityId previousValue = _elementPositionId;

                _elementPositionId = value;
                if ((previousValue == null && _elementPositionId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_elementPositionId) == false)))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        private string _stereoTypeHierarchy;
        /// <summary>
        /// A plain string copied from the view data; it notifies only when the text differs.
        /// </summary>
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
    }
}
