/*
 * Presents a class diagram window as a view model that holds the diagram's scalar settings and
 * nine child collections of nodes and links. Each collection is exposed as a read-only wrapper,
 * and each wrapper is also registered as a diagram element list. CopyFromViewData fills the model
 * from a ClassDiagramWindowData, and CopyToViewData writes values back into one. Children arrive
 * through the CreateItemIn methods, which build an item and add it with this model as owner, or
 * through AddChild, which routes a child by property name. Most setters re-run Validate before
 * raising their change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    #region ClassDiagramWindowModel
    /// <summary>
    /// ViewModel class for <see cref="ClassDiagramWindowData"/>
    /// </summary>
    [ViewModel(typeof(ClassDiagramWindowData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic |
                              SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class ClassDiagramWindowModel : DiagramViewModel
    {
        #region Fields

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _diagramDescription;
        private DateTime _revisionDateTime;
        private string _diagramContextName;
        private EntityId _diagramContextId;
        /// <summary>
        /// Stored as given; no range check is applied to this position when it is set.
        /// </summary>
        private double _diagramContextLabelPosition;
        /// <summary>
        /// Local-time copy of _revisionDateTime, written only by the RevisionDateTime setter, so it
        /// stays at its default until a revision time is first assigned.
        /// </summary>
        private DateTime _localRevisionDateTime;
        private string _stereoTypeHierarchy;

        #endregion Fields

        #region CommandExtensions

        /// <summary>
        /// Flags value: both AddContent and AddReference are set, so a check for either kind on
        /// this model succeeds.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds => CommandExtensionKind.AddContent |
                                                                          CommandExtensionKind.AddReference;

        #endregion

        #region Children
        #region ClassNodes

        /// <summary>
        /// Mutable backing list for ClassNodes; outside code sees it only through the read-only
        /// wrapper and changes it only through the CreateItemIn, RemoveItemFrom and AddChild
        /// methods.
        /// </summary>
        private ViewModelCollection<ClassDiagramClassNodeViewModel> _classNodes =
            new ViewModelCollection<ClassDiagramClassNodeViewModel>();

        #endregion ClassNodes

        #region ClassAssociationLinks

        private ViewModelCollection<ClassDiagramClassAssociationLinkViewModel> _classAssociationLinks =
            new ViewModelCollection<ClassDiagramClassAssociationLinkViewModel>();

        #endregion ClassAssociationLinks

        #region RoutingStrategy

        /// <summary>
        /// One routing strategy instance per diagram model, created with the field and handed out
        /// unchanged by the RoutingStrategy property.
        /// </summary>
        private IRoutingStrategy _routingStrategy = new OrthogonalRoutingStrategy();

        #endregion RoutingStrategy

        #region ClassAggregationLinks

        private ViewModelCollection<ClassAggregationLinkViewModel> _classAggregationLinks =
            new ViewModelCollection<ClassAggregationLinkViewModel>();

        #endregion ClassAggregationLinks

        #region ClassGeneralisationLinks

        private ViewModelCollection<ClassGeneralisationLinkViewModel> _classGeneralisationLinks =
            new ViewModelCollection<ClassGeneralisationLinkViewModel>();

        #endregion ClassGeneralisationLinks

        #region ClassDependsLinks

        private readonly
            ViewModelCollection<ClassDependsRelationshipLinkViewModel> _classDependsLinks = new ViewModelCollection<ClassDependsRelationshipLinkViewModel>();

        #endregion // ClassDependsLinks

        #region ClassExtendsRelationships

        private readonly
            ViewModelCollection<ClassDiagramClassExtendsRelationshipLinkViewModel>
            _classExtendsRelationshipLinks =
                new ViewModelCollection<ClassDiagramClassExtendsRelationshipLinkViewModel>();

        #endregion ClassExtendsRelationships

        #region AdditionalEdges

        /// <summary>
        /// Typed as plain ViewModel, so AddChild can add any child view model here without a cast.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalEdges = new ViewModelCollection<ViewModel>();

        #endregion AdditionalEdges

        #region AdditionalNodes

        /// <summary>
        /// Like _additionalEdges, this accepts any ViewModel and is included in GetChildren and in
        /// the diagram elements.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalNodes = new ViewModelCollection<ViewModel>();

        #endregion AdditionalNodes

        #region ChildReqClassDiagramNodes

        /// <summary>
        /// Holds requirement nodes shown on the class diagram; handled like the other child lists
        /// in every method that walks the children.
        /// </summary>
        private readonly
            ViewModelCollection<RequirementClassDiagramNodeViewModel>
            _childReqClassDiagramNodes =
                new ViewModelCollection<RequirementClassDiagramNodeViewModel>();

        #endregion //ChildReqClassDiagramNodes
        #endregion Children

        #region Constructors
        /// <summary>
        /// Builds the wrappers, registers them as diagram elements and starts observing the backing
        /// lists, in that order.
        /// </summary>
        public ClassDiagramWindowModel()
        {
            // The read-only wrappers must exist before InitializeDiagramElements runs, because
            // that method passes these properties to Elements.AddList; calling it earlier would
            // hand it null lists.
            ClassNodes = new ReadOnlyObservableCollection<ClassDiagramClassNodeViewModel>(_classNodes);
            ClassAssociationLinks =
                new ReadOnlyObservableCollection<ClassDiagramClassAssociationLinkViewModel>(_classAssociationLinks);
            ClassAggregationLinks =
                new ReadOnlyObservableCollection<ClassAggregationLinkViewModel>(_classAggregationLinks);
            ClassGeneralisationLinks =
                new ReadOnlyObservableCollection<ClassGeneralisationLinkViewModel>(_classGeneralisationLinks);
            ClassDependsLinks = new ReadOnlyObservableCollection<ClassDependsRelationshipLinkViewModel>(_classDependsLinks);
            ClassExtendsRelationshipLinks =
                new ReadOnlyObservableCollection<ClassDiagramClassExtendsRelationshipLinkViewModel>(
                    _classExtendsRelationshipLinks);
            ChildReqClassDiagramNodes =
                new ReadOnlyObservableCollection<RequirementClassDiagramNodeViewModel>(_childReqClassDiagramNodes);
            AdditionalNodes = new ReadOnlyObservableCollection<ViewModel>(_additionalNodes);
            AdditionalEdges = new ReadOnlyObservableCollection<ViewModel>(_additionalEdges);

            InitializeDiagramElements();

            // The same nine backing lists are observed here as are registered as elements and
            // returned by GetChildren, so a new child collection must be added in all three
            // places.
            ObserveChildren(_classNodes);
            ObserveChildren(_classAssociationLinks);
            ObserveChildren(_classAggregationLinks);
            ObserveChildren(_classGeneralisationLinks);
            ObserveChildren(_classDependsLinks);
            ObserveChildren(_classExtendsRelationshipLinks);
            ObserveChildren(_childReqClassDiagramNodes);
            ObserveChildren(_additionalNodes);
            ObserveChildren(_additionalEdges);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Diagram name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Plain string comparison, so assigning the same text again raises no notification
                // and skips Validate.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validate runs before the notification, so listeners reacting to the change
                    // already see the refreshed validation state.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public ReadOnlyObservableCollection<ClassDiagramClassNodeViewModel> ClassNodes { get; private set; }

        /// <summary>
        /// Creates a node and appends it to ClassNodes. With localInitialization true the item is
        /// built here and InitNew receives this diagram's EntityId and this model as parent;
        /// otherwise ViewModelService creates and initialises it for this model.
        /// </summary>
        public ClassDiagramClassNodeViewModel CreateItemInClassNodes(bool localInitialization)
        {
            ClassDiagramClassNodeViewModel item;
            if (localInitialization)
            {
                item = new ClassDiagramClassNodeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ClassDiagramClassNodeViewModel>(this);
            }
            // The two-argument Add passes this model as owner, unlike AddChild, which uses the
            // one-argument Add and then sets the parent itself.
            _classNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the item from the backing list; the read-only ClassNodes wrapper reflects the
        /// removal.
        /// </summary>
        public void RemoveItemFromClassNodes(ClassDiagramClassNodeViewModel item)
        {
            _classNodes.Remove(item);
        }

        public ReadOnlyObservableCollection<ClassDiagramClassAssociationLinkViewModel> ClassAssociationLinks { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInClassNodes, appending the new link to
        /// ClassAssociationLinks.
        /// </summary>
        public ClassDiagramClassAssociationLinkViewModel CreateItemInClassAssociationLinks(bool localInitialization)
        {
            ClassDiagramClassAssociationLinkViewModel item;
            if (localInitialization)
            {
                item = new ClassDiagramClassAssociationLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ClassDiagramClassAssociationLinkViewModel>(this);
            }
            _classAssociationLinks.Add(this, item);
            return item;
        }

        public void RemoveItemFromClassAssociationLinks(ClassDiagramClassAssociationLinkViewModel item)
        {
            _classAssociationLinks.Remove(item);
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Re-runs every per-property validator in a fixed order. Each setter that calls this
        /// re-validates the whole model, not only the property that changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateClassNodes();
            ValidateClassAssociationLinks();
            ValidateClassAggregationLinks();
            ValidateClassGeneralisationLinks();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateClassDependsLinks();
            ValidateClassExtendsRelationshipLinks();
            ValidateAdditionalEdges();
            ValidateAdditionalNodes();
            ValidateDiagramDescription();
            ValidateRevisionDateTime();
            ValidateDiagramContextName();
            ValidateDiagramContextId();
            ValidateDiagramContextLabelPosition();
            ValidateChildReqClassDiagramNodes();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// Passes a null error for Name on every run, so Name never carries a validation message
        /// from this method.
        /// </summary>
        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }

        /// <summary>
        /// Starts from the base children and appends the nine lists in a fixed order: class nodes,
        /// the five link kinds, requirement nodes, additional nodes and additional edges.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_classNodes.Cast<ViewModel>());
            children.AddRange(_classAssociationLinks.Cast<ViewModel>());
            children.AddRange(_classAggregationLinks.Cast<ViewModel>());
            children.AddRange(_classGeneralisationLinks.Cast<ViewModel>());
            children.AddRange(_classDependsLinks.Cast<ViewModel>());
            children.AddRange(_classExtendsRelationshipLinks.Cast<ViewModel>());
            children.AddRange(_childReqClassDiagramNodes.Cast<ViewModel>());
            children.AddRange(_additionalNodes.Cast<ViewModel>());
            children.AddRange(_additionalEdges.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child into the list whose property name matches propertyName. For example, a
        /// child passed with nameof(ClassDependsLinks) is cast to
        /// ClassDependsRelationshipLinkViewModel and appended to _classDependsLinks.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Each typed case uses a direct cast, so a child of the wrong type for its property
            // name throws InvalidCastException before anything is added.
            switch (propertyName)
            {
                case nameof(ClassNodes):
                    _classNodes.Add((ClassDiagramClassNodeViewModel)childViewModel);
                    break;
                case nameof(ClassAssociationLinks):
                    _classAssociationLinks.Add((ClassDiagramClassAssociationLinkViewModel)childViewModel);
                    break;
                case nameof(ClassAggregationLinks):
                    _classAggregationLinks.Add((ClassAggregationLinkViewModel)childViewModel);
                    break;
                case nameof(ClassGeneralisationLinks):
                    _classGeneralisationLinks.Add((ClassGeneralisationLinkViewModel)childViewModel);
                    break;
                case nameof(ClassDependsLinks):
                    _classDependsLinks.Add((ClassDependsRelationshipLinkViewModel)childViewModel);
                    break;
                case nameof(ClassExtendsRelationshipLinks):
                    _classExtendsRelationshipLinks.Add((ClassDiagramClassExtendsRelationshipLinkViewModel)childViewModel);
                    break;
                case nameof(ChildReqClassDiagramNodes):
                    _childReqClassDiagramNodes.Add((RequirementClassDiagramNodeViewModel)childViewModel);
                    break;
                case nameof(AdditionalNodes):
                    _additionalNodes.Add(childViewModel);
                    break;
                case nameof(AdditionalEdges):
                    _additionalEdges.Add(childViewModel);
                    break;
                // Names not handled here are passed to the base class, which owns any other child
                // properties.
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every case, including the base one, so each added child points back to this
            // model.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The direct cast throws InvalidCastException if a different ViewData type is passed.
            ClassDiagramWindowData data = (ClassDiagramWindowData)viewData; // Must be!
            // Scalars are assigned through their property setters, so each one can re-run Validate
            // and raise its own change notification while the copy proceeds.
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            DiagramDescription = data.DiagramDescription;
            DiagramContextName = data.DiagramContextName;
            DiagramContextId = data.DiagramContextId;
            DiagramContextLabelPosition = data.DiagramContextLabelPosition;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            RevisionDateTime = data.RevisionDateTime;
            // Each child list is synchronised from the matching view data collection, with this
            // model passed as owner.
            _classNodes.CopyFromViewDataCollection(this, data.ClassNodes);
            _classAssociationLinks.CopyFromViewDataCollection(this, data.ClassAssociationLinks);
            _classAggregationLinks.CopyFromViewDataCollection(this, data.ClassAggregationLinks);
            _classGeneralisationLinks.CopyFromViewDataCollection(this, data.ClassGeneralisationLinks);
            _classDependsLinks.CopyFromViewDataCollection(this, data.ClassDependsLinks);
            _classExtendsRelationshipLinks.CopyFromViewDataCollection(this, data.ClassExtendsRelationshipLinks);
            _childReqClassDiagramNodes.CopyFromViewDataCollection(this, data.ChildReqClassDiagramNodes);
            _additionalNodes.CopyFromViewDataCollection(this, data.AdditionalNodes);
            _additionalEdges.CopyFromViewDataCollection(this, data.AdditionalEdges);
            // Visibility is set last, after every element list has been filled from the data.
            SetElementsVisibility();
        }

        /// <summary>
        /// Writes the diagram's values into the given view data, building each child collection
        /// from the view data of the items in the matching list.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Same cast rule as CopyFromViewData: any other ViewData type throws.
            ClassDiagramWindowData data = (ClassDiagramWindowData)viewData; // Must be!
            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            data.DiagramDescription = DiagramDescription;
            data.DiagramContextName = DiagramContextName;
            data.DiagramContextId = DiagramContextId;
            data.DiagramContextLabelPosition = DiagramContextLabelPosition;
            // GetViewDataCollection is given the view data type of the list's items, for example
            // ClassDiagramClassNodeViewData for class nodes.
            data.ClassNodes = _classNodes.GetViewDataCollection<ClassDiagramClassNodeViewData>();
            data.ClassAssociationLinks = _classAssociationLinks.GetViewDataCollection<ClassDiagramClassAssociationLinkViewData>();
            data.ClassAggregationLinks = _classAggregationLinks.GetViewDataCollection<ClassAggregationLinkViewData>();
            data.ClassGeneralisationLinks = _classGeneralisationLinks.GetViewDataCollection<ClassGeneralisationLinkViewData>();
            data.ClassDependsLinks = _classDependsLinks.GetViewDataCollection<ClassDependsRelationshipLinkViewData>();
            data.ClassExtendsRelationshipLinks = _classExtendsRelationshipLinks.GetViewDataCollection<ClassDiagramClassExtendsRelationshipLinkViewData>();
            data.ChildReqClassDiagramNodes = _childReqClassDiagramNodes.GetViewDataCollection<RequirementClassDiagramNodeViewData>();
        }

        /// <summary>
        /// Yields up to three ids, skipping any that are null: the diagram's own EntityId, then
        /// StereoTypeId, then DiagramContextId. With only EntityId and DiagramContextId set, the
        /// sequence holds those two.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Iterator method, so these null checks run when the caller enumerates, not when the
            // method is called.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (DiagramContextId != null)
            {
                yield return DiagramContextId;
            }
        }

        /// <summary>
        /// Returns the orthogonal strategy created with the field, the same instance each time.
        /// </summary>
        public override IRoutingStrategy RoutingStrategy => _routingStrategy;

        public ReadOnlyObservableCollection<ClassAggregationLinkViewModel> ClassAggregationLinks { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInClassNodes, appending the new link to
        /// ClassAggregationLinks.
        /// </summary>
        public ClassAggregationLinkViewModel CreateItemInClassAggregationLinks(bool localInitialization)
        {
            ClassAggregationLinkViewModel item;
            if (localInitialization)
            {
                item = new ClassAggregationLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ClassAggregationLinkViewModel>(this);
            }
            _classAggregationLinks.Add(this, item);
            return item;
        }

        public void RemoveItemFromClassAggregationLinks(ClassAggregationLinkViewModel item)
        {
            _classAggregationLinks.Remove(item);
        }

        public ReadOnlyObservableCollection<ClassGeneralisationLinkViewModel> ClassGeneralisationLinks { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInClassNodes, appending the new link to
        /// ClassGeneralisationLinks.
        /// </summary>
        public ClassGeneralisationLinkViewModel CreateItemInClassGeneralisationLinks(bool localInitialization)
        {
            ClassGeneralisationLinkViewModel item;
            if (localInitialization)
            {
                item = new ClassGeneralisationLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ClassGeneralisationLinkViewModel>(this);
            }
            _classGeneralisationLinks.Add(this, item);
            return item;
        }

        public void RemoveItemFromClassGeneralisationLinks(ClassGeneralisationLinkViewModel item)
        {
            _classGeneralisationLinks.Remove(item);
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Protected setter that neither calls Validate nor touches StereoTypeId; it only
            // stores the text and raises a notification when the text changes.
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Id of the diagram's stereotype; it is also one of the ids returned by
        /// GetObservedEntityIds when not null.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // The value is stored and validated on every assignment, even when it equals the
                // current id.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Notifies when the id goes from null to a value, or when the old id differs from
                // the new one ignoring version. Example: replacing an id with the same entity at a
                // newer version stores the new object but raises no notification.
                if (((oldValue == null) && (_stereoTypeId != null)) || ((oldValue != null) && (oldValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Passes a null error for StereoTypeName on every run.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }

        public ReadOnlyObservableCollection<ClassDependsRelationshipLinkViewModel> ClassDependsLinks { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInClassNodes, appending the new link to
        /// ClassDependsLinks.
        /// </summary>
        public ClassDependsRelationshipLinkViewModel CreateItemInClassDependsLinks(bool localInitialization)
        {
            ClassDependsRelationshipLinkViewModel item;
            if (localInitialization)
            {
                item = new ClassDependsRelationshipLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ClassDependsRelationshipLinkViewModel>(this);
            }
            _classDependsLinks.Add(this, item);
            return item;
        }

        public void RemoveItemFromClassDependsLinks(ClassDependsRelationshipLinkViewModel item)
        {
            _classDependsLinks.Remove(item);
        }

        public ReadOnlyObservableCollection<ClassDiagramClassExtendsRelationshipLinkViewModel> ClassExtendsRelationshipLinks { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInClassNodes, appending the new link to
        /// ClassExtendsRelationshipLinks.
        /// </summary>
        public ClassDiagramClassExtendsRelationshipLinkViewModel CreateItemInClassExtendsRelationshipLinks(bool localInitialization)
        {
            ClassDiagramClassExtendsRelationshipLinkViewModel item;
            if (localInitialization)
            {
                item = new ClassDiagramClassExtendsRelationshipLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ClassDiagramClassExtendsRelationshipLinkViewModel>(this);
            }
            _classExtendsRelationshipLinks.Add(this, item);
            return item;
        }

        public void RemoveItemFromClassExtendsRelationshipLinks(ClassDiagramClassExtendsRelationshipLinkViewModel item)
        {
            _classExtendsRelationshipLinks.Remove(item);
        }

        /// <summary>
        /// Registers each read-only wrapper with the diagram's Elements, in the same order as
        /// GetChildren; it relies on the constructor having created the wrappers first.
        /// </summary>
        private void InitializeDiagramElements()
        {
            this.Elements.AddList(ClassNodes);
            this.Elements.AddList(ClassAssociationLinks);
            this.Elements.AddList(ClassAggregationLinks);
            this.Elements.AddList(ClassGeneralisationLinks);
            this.Elements.AddList(ClassDependsLinks);
            this.Elements.AddList(ClassExtendsRelationshipLinks);
            this.Elements.AddList(ChildReqClassDiagramNodes);
            this.Elements.AddList(AdditionalNodes);
            this.Elements.AddList(AdditionalEdges);
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalEdges { get; private set; }

        public ReadOnlyObservableCollection<ViewModel> AdditionalNodes { get; private set; }

        /// <summary>
        /// Overrides the base diagram description with a stored string that is validated and
        /// notified on change.
        /// </summary>
        public override string DiagramDescription
        {
            get { return _diagramDescription; }
            set
            {
                if (_diagramDescription != value)
                {
                    var oldValue = _diagramDescription;
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(DiagramDescription));
                }
            }
        }

        private void ValidateDiagramDescription()
        {
            string error = null;
            SetValidationError(nameof(DiagramDescription), error);
        }

        /// <summary>
        /// Revision time that CopyFromViewData takes from the view data; setting it also refreshes
        /// LocalRevisionDateTime.
        /// </summary>
        public DateTime RevisionDateTime
        {
            get { return _revisionDateTime; }
            set
            {
                if (_revisionDateTime != value)
                {
                    var oldValue = _revisionDateTime;
                    _revisionDateTime = value;
                    // Treats the stored value as UTC and converts it to the machine's local zone.
                    // Example: 12:00 UTC becomes 14:00 in a zone two hours ahead.
                    // TimeZoneInfo.ConvertTime throws ArgumentException if the value's Kind is
                    // Local, because the source zone given is UTC.
                    _localRevisionDateTime = TimeZoneInfo.ConvertTime(RevisionDateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local); 
                    // The local copy is updated before Validate and the notification, so handlers
                    // of this change read a matching LocalRevisionDateTime.
                    Validate();
                    FirePropertyChanged(nameof(RevisionDateTime));
                }
            }
        }

        private void ValidateRevisionDateTime()
        {
            string error = null;
            SetValidationError(nameof(RevisionDateTime), error);
        }

        /// <summary>
        /// Passes a null error for the ClassNodes collection on every run, whatever the list
        /// contains.
        /// </summary>
        private void ValidateClassNodes()
        {
            string error = null;
            SetValidationError(nameof(ClassNodes), error);
        }

        private void ValidateClassAssociationLinks()
        {
            string error = null;
            SetValidationError(nameof(ClassAssociationLinks), error);
        }

        private void ValidateClassAggregationLinks()
        {
            string error = null;
            SetValidationError(nameof(ClassAggregationLinks), error);
        }

        private void ValidateClassGeneralisationLinks()
        {
            string error = null;
            SetValidationError(nameof(ClassGeneralisationLinks), error);
        }

        private void ValidateClassDependsLinks()
        {
            string error = null;
            SetValidationError(nameof(ClassDependsLinks), error);
        }

        private void ValidateClassExtendsRelationshipLinks()
        {
            string error = null;
            SetValidationError(nameof(ClassExtendsRelationshipLinks), error);
        }

        /// <summary>
        /// Passes a null error for AdditionalEdges on every run.
        /// </summary>
        private void ValidateAdditionalEdges()
        {
            string error = null;
            SetValidationError(nameof(AdditionalEdges), error);
        }

        private void ValidateAdditionalNodes()
        {
            string error = null;
            SetValidationError(nameof(AdditionalNodes), error);
        }

        /// <summary>
        /// Name of the diagram's context, set from view data alongside DiagramContextId.
        /// </summary>
        public string DiagramContextName
        {
            get { return _diagramContextName; }
            set
            {
                if (_diagramContextName != value)
                {
                    var oldValue = _diagramContextName;
                    _diagramContextName = value;
                    Validate();
                    FirePropertyChanged(nameof(DiagramContextName));
                }
            }
        }

        /// <summary>
        /// Same change rule as StereoTypeId: stored and validated on every assignment, notified
        /// only when the id is newly set or differs ignoring version.
        /// </summary>
        public EntityId DiagramContextId
        {
            get { return _diagramContextId; }
            set
            {
                var oldValue = _diagramContextId;
                _diagramContextId = value;
                Validate();
                // A version-only change of the same context entity raises no notification.
                if (((oldValue == null) && (_diagramContextId != null)) || ((oldValue != null) && (oldValue.EqualsIgnoreVersion(_diagramContextId) == false)))
                {
                    FirePropertyChanged(nameof(DiagramContextId));
                }
            }
        }

        private void ValidateDiagramContextName()
        {
            string error = null;
            SetValidationError(nameof(DiagramContextName), error);
        }

        private void ValidateDiagramContextId()
        {
            string error = null;
            SetValidationError(nameof(DiagramContextId), error);
        }

        /// <summary>
        /// Exact double comparison, so only a value that differs in any bit raises a notification.
        /// </summary>
        public double DiagramContextLabelPosition
        {
            get { return _diagramContextLabelPosition; }
            set
            {
                if (_diagramContextLabelPosition != value)
                {
                    var oldValue = _diagramContextLabelPosition;
                    _diagramContextLabelPosition = value;
                    Validate();
                    FirePropertyChanged(nameof(DiagramContextLabelPosition));
                }
            }
        }

        private void ValidateDiagramContextLabelPosition()
        {
            string error = null;
            SetValidationError(nameof(DiagramContextLabelPosition), error);
        }

        public ReadOnlyObservableCollection<RequirementClassDiagramNodeViewModel> ChildReqClassDiagramNodes { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInClassNodes, appending the new node to
        /// ChildReqClassDiagramNodes.
        /// </summary>
        public RequirementClassDiagramNodeViewModel CreateItemInChildReqClassDiagramNodes(bool localInitialization)
        {
            RequirementClassDiagramNodeViewModel item;
            if (localInitialization)
            {
                item = new RequirementClassDiagramNodeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<RequirementClassDiagramNodeViewModel>(this);
            }
            _childReqClassDiagramNodes.Add(this, item);
            return item;
        }

        public void RemoveItemFromChildReqClassDiagramNodes(RequirementClassDiagramNodeViewModel item)
        {
            _childReqClassDiagramNodes.Remove(item);
        }

        private void ValidateChildReqClassDiagramNodes()
        {
            string error = null;
            SetValidationError(nameof(ChildReqClassDiagramNodes), error);
        }

        /// <summary>
        /// Read-only view of the local copy computed in the RevisionDateTime setter; it raises no
        /// notification of its own.
        /// </summary>
        public DateTime LocalRevisionDateTime => _localRevisionDateTime;

        /// <summary>
        /// Title for the pane. Outside a revision view it is just Name; for a revision it is Name
        /// followed by the local revision time in brackets.
        /// </summary>
        public string AlternativePaneContentName
        {
            get
            {
                // IsRevisionViewModel comes from the base class and selects between the plain and
                // the dated title.
                if (IsRevisionViewModel == false)
                    return Name;

                // The local time is formatted with the current culture from LocalizationService,
                // so the bracketed text follows the user's culture. Example: Name Orders with a
                // revision gives Orders followed by the formatted local date and time in brackets.
                var localDateTime = LocalRevisionDateTime.ToString(LocalizationService.GetCurrentCulture());
                return $"{Name} ({localDateTime})";
            }        
        }

        /// <summary>
        /// Tar med hierarkin som är kopplad till stereotypen
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Plain string comparison; an unchanged hierarchy text skips Validate and the
                // notification.
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Passes a null error for StereoTypeHierarchy on every run.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeHierarchy), error);
        }

        #endregion Methods
    }
    #endregion ClassDiagramWindowModel
}
