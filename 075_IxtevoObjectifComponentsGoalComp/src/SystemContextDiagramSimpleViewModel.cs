/*
 * Turns a SystemContextDiagramSimpleViewData into a bindable diagram. It has scalar properties for
 * the name and stereotype, plus seven child collections: three node kinds, three link kinds and
 * extra children. The child lists are private ViewModelCollection fields that only AddChild and
 * CopyFromViewData modify. The constructor publishes each list through a read-only observable
 * wrapper, and Elements joins those wrappers into one composite sequence for binding. GetChildren
 * reports the same children to the base class, GetObservedEntityIds names the entities this view
 * model watches, and the stereotype id setter judges change with EqualsIgnoreVersion.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.ObjectModel;

    ///<summary>
    ///This is the view model of systemContextDiagramSimpleViewData.
    ///</summary>
    [ViewModel(typeof(SystemContextDiagramSimpleViewData))]
    public partial class SystemContextDiagramSimpleViewModel
        : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        /// <summary>
        /// Backing lists for the six typed child collections; readonly so the wrappers created in
        /// the constructor stay tied to these exact instances for the object's lifetime.
        /// </summary>
        private readonly ViewModelCollection<SystemContextPlannedSystemNodeSimpleViewModel> _plannedSystemNodes = new ViewModelCollection<SystemContextPlannedSystemNodeSimpleViewModel>();
        private readonly ViewModelCollection<SystemContextElementNodeSimpleViewModel> _systemContextElementNodes = new ViewModelCollection<SystemContextElementNodeSimpleViewModel>();
        private readonly ViewModelCollection<SystemContextRuleNodeSimpleViewModel> _systemContextRuleNodes = new ViewModelCollection<SystemContextRuleNodeSimpleViewModel>();
        private readonly ViewModelCollection<SystemContextElementLinkSimpleViewModel> _systemContextLinks = new ViewModelCollection<SystemContextElementLinkSimpleViewModel>();
        private readonly ViewModelCollection<SystemContextRuleApplicationLinkSimpleViewModel> _contextRuleApplicationLinks = new ViewModelCollection<SystemContextRuleApplicationLinkSimpleViewModel>();
        private readonly ViewModelCollection<SystemContextElementRuleApplicationLinkSimpleViewModel> _contextElementRuleApplicationLinks = new ViewModelCollection<SystemContextElementRuleApplicationLinkSimpleViewModel>();
        /// <summary>
        /// Holds children of any ViewModel type; AddChild puts them here without a cast, unlike the
        /// typed lists above.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        ///<summary>
        ///Name of the system context diagram.
        ///</summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if(_name == value) return;
                _name = value;
                FirePropertyChanged("Name");
            }
        }

        ///<summary>
        ///Name of the stereo type of this diagram.
        ///</summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if(_stereoTypeName == value) return;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }

        ///<summary>
        ///Id of the stereo type of this diagram.
        ///</summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // Because the field is assigned before the check, an id that differs only in what
                // EqualsIgnoreVersion ignores replaces the old one silently. Null to null raises
                // nothing, and null to an id always raises.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null)
                    || (!(oldValue == null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Read-only view over _plannedSystemNodes: callers can observe and enumerate it, but
        /// adding or removing through its IList interface throws NotSupportedException.
        /// </summary>
        public ReadOnlyObservableCollection<SystemContextPlannedSystemNodeSimpleViewModel> PlannedSystemNodes { get; private set; }

        public ReadOnlyObservableCollection<SystemContextElementNodeSimpleViewModel> SystemContextElementNodes { get; private set; }

        public ReadOnlyObservableCollection<SystemContextRuleNodeSimpleViewModel> SystemContextRuleNodes { get; private set; }

        public ReadOnlyObservableCollection<SystemContextElementLinkSimpleViewModel> SystemContextLinks { get; private set; }

        public ReadOnlyObservableCollection<SystemContextRuleApplicationLinkSimpleViewModel> ContextRuleApplicationLinks { get; private set; }

        public ReadOnlyObservableCollection<SystemContextElementRuleApplicationLinkSimpleViewModel> ContextElementRuleApplicationLinks { get; private set; }

        /// <summary>
        /// Additional children that are added to the diagram.
        /// Maybe source or destination for a link like FormsFormulaVisibilityExpressionSimple.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        /// <summary>
        /// Constructs a new instance of the <see cref="SystemContextDiagramSimpleViewModel"/> class.
        /// </summary>
        public SystemContextDiagramSimpleViewModel()
        {
            // Each wrapper is a live view of its backing list, not a snapshot, so later changes to
            // the list reach bound views through the wrapper's own change events.
            PlannedSystemNodes = new ReadOnlyObservableCollection<SystemContextPlannedSystemNodeSimpleViewModel>((_plannedSystemNodes));
            SystemContextElementNodes = new ReadOnlyObservableCollection<SystemContextElementNodeSimpleViewModel>((_systemContextElementNodes));
            SystemContextRuleNodes = new ReadOnlyObservableCollection<SystemContextRuleNodeSimpleViewModel>((_systemContextRuleNodes));
            SystemContextLinks = new ReadOnlyObservableCollection<SystemContextElementLinkSimpleViewModel>((_systemContextLinks));
            ContextRuleApplicationLinks = new ReadOnlyObservableCollection<SystemContextRuleApplicationLinkSimpleViewModel>((_contextRuleApplicationLinks));
            ContextElementRuleApplicationLinks = new ReadOnlyObservableCollection<SystemContextElementRuleApplicationLinkSimpleViewModel>((_contextElementRuleApplicationLinks));
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>((_additionalChildren));
        }

        protected override List<ViewModel> GetChildren()
        {
            // Starts from whatever children the base class reports and appends the seven lists in
            // declaration order. With 2 planned nodes, 1 element node and nothing else, the result
            // is the base children followed by those 3.
            var concreteChildren = base.GetChildren();
            concreteChildren.AddRange(_plannedSystemNodes.Cast<ViewModel>());
            concreteChildren.AddRange(_systemContextElementNodes.Cast<ViewModel>());
            concreteChildren.AddRange(_systemContextRuleNodes.Cast<ViewModel>());
            concreteChildren.AddRange(_systemContextLinks.Cast<ViewModel>());
            concreteChildren.AddRange(_contextRuleApplicationLinks.Cast<ViewModel>());
            concreteChildren.AddRange(_contextElementRuleApplicationLinks.Cast<ViewModel>());
            concreteChildren.AddRange(_additionalChildren.Cast<ViewModel>());
            return concreteChildren;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child by the name of the collection property it belongs to, and the name
            // must match exactly. A child whose runtime type does not fit the chosen list makes
            // the cast throw InvalidCastException before anything is added. Unknown names fall
            // through to the base class.
            if (propertyName == "PlannedSystemNodes") { _plannedSystemNodes.Add((SystemContextPlannedSystemNodeSimpleViewModel)childViewModel); }
            else if (propertyName == "SystemContextElementNodes") { _systemContextElementNodes.Add((SystemContextElementNodeSimpleViewModel)childViewModel); }
            else if (propertyName == "SystemContextRuleNodes") { _systemContextRuleNodes.Add((SystemContextRuleNodeSimpleViewModel)childViewModel); }
            else if (propertyName == "SystemContextLinks") { _systemContextLinks.Add((SystemContextElementLinkSimpleViewModel)childViewModel); }
            else if (propertyName == "ContextRuleApplicationLinks") { _contextRuleApplicationLinks.Add((SystemContextRuleApplicationLinkSimpleViewModel)childViewModel); }
            else if (propertyName == "ContextElementRuleApplicationLinks") { _contextElementRuleApplicationLinks.Add((SystemContextElementRuleApplicationLinkSimpleViewModel)childViewModel); }
            else if (propertyName == "AdditionalChildren") { _additionalChildren.Add(childViewModel); }
            else { base.AddChild(childViewModel, propertyName);}
            // Runs after every branch, including the base fallback, so the parent link is set only
            // once the child has been stored; if a cast above throws, the parent is never set.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Scalars are copied first, then each child list is brought in line with the matching
            // view-data collection, with this view model passed as parent.
            var concreteViewData = (SystemContextDiagramSimpleViewData)viewData;

            Name = concreteViewData.Name;
            StereoTypeName = concreteViewData.StereoTypeName;
            StereoTypeId = concreteViewData.StereoTypeId;
            _plannedSystemNodes.CopyFromViewDataCollection<SystemContextPlannedSystemNodeSimpleViewData>(this, concreteViewData.PlannedSystemNodes);
            _systemContextElementNodes.CopyFromViewDataCollection<SystemContextElementNodeSimpleViewData>(this, concreteViewData.SystemContextElementNodes);
            _systemContextRuleNodes.CopyFromViewDataCollection<SystemContextRuleNodeSimpleViewData>(this, concreteViewData.SystemContextRuleNodes);
            _systemContextLinks.CopyFromViewDataCollection<SystemContextElementLinkSimpleViewData>(this, concreteViewData.SystemContextLinks);
            _contextRuleApplicationLinks.CopyFromViewDataCollection<SystemContextRuleApplicationLinkSimpleViewData>(this, concreteViewData.ContextRuleApplicationLinks);
            _contextElementRuleApplicationLinks.CopyFromViewDataCollection<SystemContextElementRuleApplicationLinkSimpleViewData>(this, concreteViewData.ContextElementRuleApplicationLinks);
            // Called without an explicit type argument, so the compiler infers it from the
            // arguments.
            _additionalChildren.CopyFromViewDataCollection(this, concreteViewData.AdditionalChildren);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields lazily: the base EntityId first, then the stereotype id, each skipped when
            // null, giving zero, one or two ids. Ids of child view models are not part of this
            // sequence.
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
        /// Collection that contains all the elements on the diagram. This includes all nodes on the diagram.
        /// It contains the PlannedSystemNodes, SystemContextElementNodes and SystemContextRuleNodes.It contains all links too.
        /// With this collection, you can fetch all elements on the diagram.
        /// </summary>
        public System.Windows.Data.CompositeCollection Elements
        {
            get
            {
                // Builds a new CompositeCollection on every read, so two reads return different
                // instances and reference comparisons between them fail.
                System.Windows.Data.CompositeCollection compositeCollection = new System.Windows.Data.CompositeCollection();
                // Each CollectionContainer wraps the read-only wrapper rather than the backing
                // list, and WPF forwards its collection changes, so items added later still show
                // up in the composite.
                System.Windows.Data.CollectionContainer containerOne = new System.Windows.Data.CollectionContainer { Collection = PlannedSystemNodes };
                compositeCollection.Add(containerOne);
                System.Windows.Data.CollectionContainer containerTwo = new System.Windows.Data.CollectionContainer { Collection = SystemContextElementNodes };
                compositeCollection.Add(containerTwo);
                System.Windows.Data.CollectionContainer containerFour = new System.Windows.Data.CollectionContainer { Collection = SystemContextRuleNodes };
                compositeCollection.Add(containerFour);
                // Links follow the three node kinds in this order: element-rule application links,
                // rule application links, element links, then additional children. This differs
                // from GetChildren, which puts element links first.
                System.Windows.Data.CollectionContainer containerEight = new System.Windows.Data.CollectionContainer { Collection = ContextElementRuleApplicationLinks };
                compositeCollection.Add(containerEight);
                System.Windows.Data.CollectionContainer containerSixteen = new System.Windows.Data.CollectionContainer { Collection = ContextRuleApplicationLinks };
                compositeCollection.Add(containerSixteen);
                System.Windows.Data.CollectionContainer containerThirtyTwo = new System.Windows.Data.CollectionContainer { Collection = SystemContextLinks };
                compositeCollection.Add(containerThirtyTwo);
                System.Windows.Data.CollectionContainer containerSixtyFour = new System.Windows.Data.CollectionContainer { Collection = AdditionalChildren };
                compositeCollection.Add(containerSixtyFour);
                return compositeCollection;
            }
        }
    }
}
