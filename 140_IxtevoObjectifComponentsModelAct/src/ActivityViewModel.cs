/*
 * Represents an activity as a tree node that lists its activity diagrams and actions under it.
 * CopyFromViewData loads name, note, stereotype data and both child collections from
 * ActivityViewData, with the collections synchronised through the view model collection helpers.
 * The constructor wraps the private collections in read-only views and combines them into
 * SubElements for display. IsExpanded and SubElementsSortCriteria hold tree state set from
 * outside, not from view data. Observed ids are the activity's own id and its stereotype id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModelAttribute(typeof (ActivityViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ActivityViewModel : ViewModel
    {
        /// <summary>
        /// The read-only views must be created before InitSubElements, which adds them to the
        /// composite list; reversing the order would register null lists.
        /// </summary>
        public ActivityViewModel()
        {
          ActivityDiagrams = new ReadOnlyObservableCollection<ActivityDiagramViewModel>(_activityDiagrams);
          Actions = new ReadOnlyObservableCollection<ActivityElementViewModel>(_actions);
          InitSubElements();
        }
        /// <summary>
        /// SubElements lists diagrams first, then actions. It holds the read-only views, so later
        /// changes to either private collection appear there.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();
            subElements.AddList(ActivityDiagrams);
            subElements.AddList(Actions);
            _subElements = subElements;
        }
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }
        /// <summary>
        /// Public tree state: CopyFromViewData never touches it, and it fires only when the value
        /// changes. IsExpanded works the same way.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    this.FirePropertyChanged("SubElementsSortCriteria");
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
                    this.FirePropertyChanged("IsExpanded");
                }
            }
        }
        public string Note
        {
            get { return _note; }
            internal set
            {
                if (_note != value)
                {
                    string oldValue = _note;
                    _note = value;
                    this.FirePropertyChanged("Note");
                }
            }
        }
        public ReadOnlyObservableCollection<ActivityDiagramViewModel> ActivityDiagrams { get; private set; }
        /// <summary>
        /// Children come in order: base children, then diagrams, then actions.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_activityDiagrams.Cast<ViewModel>());
            children.AddRange(_actions.Cast<ViewModel>());
            return children;
        }
        /// <summary>
        /// Routes a child to the diagram or action collection by property name, or to the base
        /// class for any other name, then makes this activity its parent in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "ActivityDiagrams":
                    _activityDiagrams.Add((ActivityDiagramViewModel)childViewModel);
                break;
                case "Actions":
                    _actions.Add((ActivityElementViewModel)childViewModel);
                break;
                default:
                base.AddChild(childViewModel, propertyName);
                break;
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Scalars go through their internal setters and may each raise PropertyChanged. The two
        /// collections are synchronised against the view data lists with this activity as parent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ActivityViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            Note = data.Note;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            _activityDiagrams.CopyFromViewDataCollection<ActivityDiagramViewData>(this, data.ActivityDiagrams);
            _actions.CopyFromViewDataCollection<ActivityElementViewData>(this, data.Actions);
        }
        /// <summary>
        /// Yields zero, one or two ids, skipping nulls: the activity's own EntityId, then its
        /// stereotype's id.
        /// </summary>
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
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    this.FirePropertyChanged("Name");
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
                    string oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }
        /// <summary>
        /// The new id is always stored, but PropertyChanged fires only on an identity change. Two
        /// nulls count as equal; an id differing only in version does not fire.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                bool hasEqualIdentities = oldValue == null && _stereoTypeId == null || oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId);
                if (!(hasEqualIdentities))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }
        public ReadOnlyObservableCollection<ActivityElementViewModel> Actions { get; private set; }
        /// <summary>
        /// Set only from view data inside the assembly. Like the other string properties it
        /// compares by value, so assigning an equal string raises nothing.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        
        private string _note;
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria;
        private readonly ViewModelCollection<ActivityDiagramViewModel> _activityDiagrams = new ViewModelCollection<ActivityDiagramViewModel>();
        private readonly ViewModelCollection<ActivityElementViewModel> _actions = new ViewModelCollection<ActivityElementViewModel>();
        private bool _isExpanded;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
    }
}
