/// This file is generated! All changes will be lost at next generation!
/// Changes are allowed in corresponding SystemContextDiagramWindowModel.cs

using System;
using System.Runtime.CompilerServices;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections;

using Microsoft.Win32;

using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;



namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings((Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic))]
    public partial class SystemContextDiagramWindowModel : Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel
    {
        /// <summary>
        /// Backing value for Name. The setter compares with the string != operator, which compares
        /// contents, so assigning an equal string runs neither Validate nor the change
        /// notification.
        /// </summary>
        private string _name;
        /// <summary>
        /// Backing value for StereoTypeName. Only this type and derived types can set it;
        /// CopyFromViewData fills it from the view data, but CopyToViewData does not write it back.
        /// </summary>
        private string _stereoTypeName;
        /// <summary>
        /// Backing value for StereoTypeId. The setter compares it with EqualsIgnoreVersion, so two
        /// ids that differ only in version count as the same for notifications;
        /// GetObservedEntityIds yields it when it is not null.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

        private string _diagramDescription;

        /// <summary>
        /// Held as UTC. The RevisionDateTime setter converts it from UTC to local time into
        /// _localRevisionDateTime in the same step, so the two never disagree after a set.
        /// </summary>
        private System.DateTime _revisionDateTime;

        private string _diagramContextName;
        /// <summary>
        /// Third id yielded by GetObservedEntityIds, after EntityId and StereoTypeId, whenever it
        /// is not null; its setter uses the same version-ignoring comparison as StereoTypeId.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _diagramContextId;

        /// <summary>
        /// Compared with != in its setter. Since NaN != NaN is true, assigning NaN again still
        /// reruns Validate and fires the notification, while repeating any other value does
        /// nothing.
        /// </summary>
        private double _diagramContextLabelPosition;

        /// <summary>
        /// Bitwise OR of two flags, so the base class sees both the validation command and the
        /// validation initialization command as valid at the same time; no other kind is included.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind ValidCommandExtensionKinds { get { return Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind.ValidationCommand | Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind.ValidationInitializationCommand; } }

        /// <summary>
        /// Mutable store behind the public PlannedSystemNodes view. It is readonly, so the view
        /// built in the constructor stays bound to this same list; items enter only through
        /// CreateItemInPlannedSystemNodes, AddChild and CopyFromViewData.
        /// </summary>
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel> _plannedSystemNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel>();

        /// <summary>
        /// Orthogonal routing is the default. RoutingStrategy returns this instance and declares no
        /// setter.
        /// </summary>
        private Ixtevo.RiaFramework.RiaDiagram.IRoutingStrategy _routingStrategy = new Ixtevo.RiaFramework.RiaOrthogonalRouting.OrthogonalRoutingStrategy();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel> _systemContextElementNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel>();
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel> _systemContextRuleNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel>();
        /// <summary>
        /// Holds ContextElementLinkViewModel items although it is named for system context links;
        /// the public SystemContextLinks property and the "SystemContextLinks" key in AddChild both
        /// map to it.
        /// </summary>
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementLinkViewModel> _systemContextLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementLinkViewModel>();
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationLinkViewModel> _contextRuleApplicationLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationLinkViewModel>();
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementRuleApplicationLinkViewModel> _contextElementRuleApplicationLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementRuleApplicationLinkViewModel>();
        /// <summary>
        /// Typed as the base ViewModel, so AddChild adds to it without a cast. Unlike the typed
        /// collections, it has no Create or Remove method and is not written back by
        /// CopyToViewData.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> _additionalEdges = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
        /// <summary>
        /// Same shape as _additionalEdges: filled only by AddChild and CopyFromViewData and exposed
        /// read-only through AdditionalNodes.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> _additionalNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();

        /// <summary>
        /// Store for the child goal diagram nodes, exposed through ChildGoalDiagramNodes and
        /// written back to the view data in CopyToViewData.
        /// </summary>
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramNodeViewModel> _childGoalDiagramNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramNodeViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel> _childSystemContextDiagramNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel>();

        /// <summary>
        /// Order matters here. The read-only views must be assigned before
        /// InitializeDiagramElements, which passes these properties to Elements.AddList and would
        /// otherwise pass null; ObserveChildren then runs on the backing lists, not on the views.
        /// </summary>
        public SystemContextDiagramWindowModel() : base()
            {
                // Each view is a live read-only wrapper, so later Add and Remove calls on the
                // backing list show through the public property without reassigning it.
                PlannedSystemNodes = new ReadOnlyObservableCollection<PlannedSystemNodeViewModel>(_plannedSystemNodes);

                SystemContextElementNodes = new ReadOnlyObservableCollection<SystemContextElementNodeViewModel>(_systemContextElementNodes);
                SystemContextRuleNodes = new ReadOnlyObservableCollection<SystemContextRuleNodeViewModel>(_systemContextRuleNodes);
                SystemContextLinks = new ReadOnlyObservableCollection<ContextElementLinkViewModel>(_systemContextLinks);
                ContextRuleApplicationLinks = new ReadOnlyObservableCollection<ContextRuleApplicationLinkViewModel>(_contextRuleApplicationLinks);
                ContextElementRuleApplicationLinks = new ReadOnlyObservableCollection<ContextElementRuleApplicationLinkViewModel>(_contextElementRuleApplicationLinks);
                ChildGoalDiagramNodes = new ReadOnlyObservableCollection<GoalDiagramNodeViewModel>(_childGoalDiagramNodes);
                ChildSystemContextDiagramNodes = new ReadOnlyObservableCollection<SystemContextDiagramNodeViewModel>(_childSystemContextDiagramNodes);

                AdditionalNodes = new ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(_additionalNodes);
                AdditionalEdges = new ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(_additionalEdges);

                InitializeDiagramElements();
                // All ten backing collections are passed to ObserveChildren. They are the same
                // ten, in the same order, that GetChildren lists and InitializeDiagramElements
                // registers.
                ObserveChildren(_plannedSystemNodes);
                ObserveChildren(_systemContextElementNodes);
                ObserveChildren(_systemContextRuleNodes);
                ObserveChildren(_systemContextLinks);
                ObserveChildren(_contextRuleApplicationLinks);
                ObserveChildren(_contextElementRuleApplicationLinks);
                ObserveChildren(_childGoalDiagramNodes);
                ObserveChildren(_childSystemContextDiagramNodes);
                ObserveChildren(_additionalNodes);
                ObserveChildren(_additionalEdges);
        }

        /// <summary>
        /// Имя окна
        /// </summary>
        public string Name // SystemContextDiagramWindowData.Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The whole-object Validate runs after the field is updated and before
                // FirePropertyChanged, so handlers of the notification see validation errors
                // already refreshed for the new value.
                if ( _name != value )
                {
                    var oldValue = _name;
                    _name = value;

                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Имя стереотипа
        /// </summary>
        public string StereoTypeName // SystemContextDiagramWindowData.StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Unlike the other setters, this one does not call Validate. It only stores the value
            // and fires the notification when the text differs.
            protected set
            {
                if ( _stereoTypeName != value )
                {
                    var oldValue = _stereoTypeName;
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// ID  стереотипа
        /// </summary>
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId // SystemContextDiagramWindowData.StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // The field is replaced and Validate runs on every assignment, even with an equal
                // id; only the notification depends on a change.
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                
                Validate();
                
                // Fires when going from null to an id, or from an id to one that
                // EqualsIgnoreVersion rejects. Null to null fires nothing, and an id replaced by
                // the same id with another version is stored without notice, so listeners see the
                // new version only when they read the property again.
                if((null == oldValue && null != _stereoTypeId) || (null != oldValue && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
                
            }
        }

        /// <summary>
        /// Read-only view over _plannedSystemNodes, assigned once in the constructor; callers
        /// change its contents through CreateItemInPlannedSystemNodes and
        /// RemoveItemFromPlannedSystemNodes.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel> PlannedSystemNodes { get; private set; }

        /// <summary>
        /// With localInitialization false, the item comes from ViewModelService.InitViewModel with
        /// this window as argument. With true, it is constructed here and InitNew receives this
        /// window's EntityId and this window. Either way it is added through the two-argument Add
        /// with this window and returned already in the collection.
        /// </summary>
        public Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel CreateItemInPlannedSystemNodes(bool localInitialization)
        {
            PlannedSystemNodeViewModel item;

            if (!localInitialization)
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel>(this);
            }
            else
            {
                item = new Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel();
                item.InitNew(EntityId, this);
            }
            
            _plannedSystemNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Runs every per-property check in a fixed order and is called from most setters, so one
        /// property change re-evaluates all of them. Each check ends in SetValidationError for its
        /// own property name; ValidateStereoTypeHierarchy is declared in the other part of this
        /// class.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidatePlannedSystemNodes();
            ValidateSystemContextElementNodes();
            ValidateSystemContextRuleNodes();
            ValidateSystemContextLinks();
            ValidateContextRuleApplicationLinks();
            ValidateContextElementRuleApplicationLinks();
            ValidateAdditionalEdges();
            ValidateAdditionalNodes();

            ValidateDiagramDescription();

            ValidateRevisionDateTime();

            ValidateDiagramContextName();

            ValidateDiagramContextId();

            ValidateDiagramContextLabelPosition();

            ValidateChildGoalDiagramNodes();

            ValidateChildSystemContextDiagramNodes();

            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// errorMessage is still null when SetValidationError is reached, so each call passes null
        /// for the "Name" key. Every Validate helper in this class has this shape, each with its
        /// own key.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        /// <summary>
        /// Passes null for the "StereoTypeName" key whenever Validate runs, even though the
        /// StereoTypeName setter itself never triggers Validate.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// Starts from the base list and extends it in place with the ten collections, so base
        /// children come first; the appended order matches the constructor's ObserveChildren calls.
        /// </summary>
        protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_plannedSystemNodes.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_systemContextElementNodes.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_systemContextRuleNodes.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_systemContextLinks.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_contextRuleApplicationLinks.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_contextElementRuleApplicationLinks.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_childGoalDiagramNodes.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_childSystemContextDiagramNodes.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_additionalNodes.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(_additionalEdges.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());

            return children;
        }

        /// <summary>
        /// Picks the target list by property name, so the strings must match the public collection
        /// names exactly. A child of the wrong type for its key throws InvalidCastException at the
        /// cast before anything is added; an unknown key goes to the base class.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Here the one-argument Add is used, unlike the Create methods, which pass this
                // window as the first argument.
                case "PlannedSystemNodes":
                    _plannedSystemNodes.Add((Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel)childViewModel);
                    break;
                case "SystemContextElementNodes":
                    _systemContextElementNodes.Add((Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel)childViewModel);
                    break;
                case "SystemContextRuleNodes":
                    _systemContextRuleNodes.Add((Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel)childViewModel);
                    break;
                case "SystemContextLinks":
                    _systemContextLinks.Add((Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementLinkViewModel)childViewModel);
                    break;
                case "ContextRuleApplicationLinks":
                    _contextRuleApplicationLinks.Add((Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationLinkViewModel)childViewModel);
                    break;
                case "ContextElementRuleApplicationLinks":
                    _contextElementRuleApplicationLinks.Add((Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementRuleApplicationLinkViewModel)childViewModel);
                    break;
                case "ChildGoalDiagramNodes":
                    _childGoalDiagramNodes.Add((Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramNodeViewModel)childViewModel);
                    break;
                case "ChildSystemContextDiagramNodes":
                    _childSystemContextDiagramNodes.Add((Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel)childViewModel);
                    break;
                case "AdditionalNodes":
                    _additionalNodes.Add(childViewModel);
                    break;
                case "AdditionalEdges":
                    _additionalEdges.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after every branch, including the base one, so each added child, typed or not,
            // gets this window as parent; it is not reached if the cast throws.
            childViewModel.SetParentViewModel(this);        
        }

        /// <summary>
        /// The cast throws InvalidCastException if viewData is not a
        /// SystemContextDiagramWindowData. Scalar values go through the property setters, so each
        /// changed value reruns Validate and fires its notification; StereoTypeName uses its
        /// protected setter.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData)viewData;
            Name = localViewData.Name;
            StereoTypeName = localViewData.StereoTypeName;
            StereoTypeId = localViewData.StereoTypeId;
            DiagramDescription = localViewData.DiagramDescription;
            DiagramContextName = localViewData.DiagramContextName;
            DiagramContextId = localViewData.DiagramContextId;
            DiagramContextLabelPosition = localViewData.DiagramContextLabelPosition;
            // StereoTypeHierarchy is declared in the other part of this class; its setter also
            // validates and notifies on change.
            StereoTypeHierarchy = localViewData.StereoTypeHierarchy;

            // Setting RevisionDateTime also refreshes LocalRevisionDateTime through the setter's
            // UTC-to-local conversion.
            RevisionDateTime = localViewData.RevisionDateTime;

            // All ten collections, including the additional nodes and edges, are filled from the
            // view data, with this window passed to each CopyFromViewDataCollection call.
            _plannedSystemNodes.CopyFromViewDataCollection(this, localViewData.PlannedSystemNodes);
            _systemContextElementNodes.CopyFromViewDataCollection(this, localViewData.SystemContextElementNodes);
            _systemContextRuleNodes.CopyFromViewDataCollection(this, localViewData.SystemContextRuleNodes);
            _systemContextLinks.CopyFromViewDataCollection(this, localViewData.SystemContextLinks);
            _contextRuleApplicationLinks.CopyFromViewDataCollection(this, localViewData.ContextRuleApplicationLinks);
            _contextElementRuleApplicationLinks.CopyFromViewDataCollection(this, localViewData.ContextElementRuleApplicationLinks);
            _childGoalDiagramNodes.CopyFromViewDataCollection(this, localViewData.ChildGoalDiagramNodes);
            _childSystemContextDiagramNodes.CopyFromViewDataCollection(this, localViewData.ChildSystemContextDiagramNodes);
            _additionalNodes.CopyFromViewDataCollection(this, localViewData.AdditionalNodes);
            _additionalEdges.CopyFromViewDataCollection(this, localViewData.AdditionalEdges);

            // Runs last, after every collection is filled, so it works on the complete set of
            // diagram elements.
            SetElementsVisibility();
        }

        /// <summary>
        /// Writes back the editable values and the eight typed child collections. The stereotype
        /// name, the hierarchy, the revision time and the additional nodes and edges are not
        /// written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData)viewData;
            localViewData.Name = Name;
            localViewData.StereoTypeId = StereoTypeId;
            localViewData.DiagramDescription = DiagramDescription;
            localViewData.DiagramContextName = DiagramContextName;
            localViewData.DiagramContextId = DiagramContextId;
            localViewData.DiagramContextLabelPosition = DiagramContextLabelPosition;

            // Each collection property of the view data is assigned what GetViewDataCollection
            // builds from the current items of the matching backing list.
            localViewData.PlannedSystemNodes = _plannedSystemNodes.GetViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.PlannedSystemNodeViewData>();
            localViewData.SystemContextElementNodes = _systemContextElementNodes.GetViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextElementNodeViewData>();
            localViewData.SystemContextRuleNodes = _systemContextRuleNodes.GetViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextRuleNodeViewData>();
            localViewData.SystemContextLinks = _systemContextLinks.GetViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.ContextElementLinkViewData>();
            localViewData.ContextRuleApplicationLinks = _contextRuleApplicationLinks.GetViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.ContextRuleApplicationLinkViewData>();
            localViewData.ContextElementRuleApplicationLinks = _contextElementRuleApplicationLinks.GetViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.ContextElementRuleApplicationLinkViewData>();
            localViewData.ChildGoalDiagramNodes = _childGoalDiagramNodes.GetViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramNodeViewData>();
            localViewData.ChildSystemContextDiagramNodes = _childSystemContextDiagramNodes.GetViewDataCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramNodeViewData>();
        }

        /// <summary>
        /// A lazy iterator: ids are read when the caller enumerates, not when the method is called.
        /// It yields at most three ids in fixed order, skipping nulls. For example, EntityId and
        /// StereoTypeId set but DiagramContextId null gives two ids, EntityId then StereoTypeId.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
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
        /// Passes the public read-only views, not the backing lists, to Elements.AddList, so it
        /// must run after the constructor assigns them; the order matches GetChildren.
        /// </summary>
        private void InitializeDiagramElements()
        {
            Elements.AddList(PlannedSystemNodes);
            Elements.AddList(SystemContextElementNodes);
            Elements.AddList(SystemContextRuleNodes);
            Elements.AddList(SystemContextLinks);
            Elements.AddList(ContextRuleApplicationLinks);
            Elements.AddList(ContextElementRuleApplicationLinks);
            Elements.AddList(ChildGoalDiagramNodes);
            Elements.AddList(ChildSystemContextDiagramNodes);
            Elements.AddList(AdditionalNodes);
            Elements.AddList(AdditionalEdges);
        }

        /// <summary>
        /// Returns the orthogonal strategy created with the field; the property has only a getter.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaDiagram.IRoutingStrategy RoutingStrategy 
        { 
            get
            { 
                return _routingStrategy; 
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel> SystemContextElementNodes { get; private set; }

        /// <summary>
        /// Same two creation paths as CreateItemInPlannedSystemNodes. With localInitialization
        /// true, the new element node takes this window's EntityId through InitNew; either way the
        /// returned node is already in SystemContextElementNodes.
        /// </summary>
        public Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel CreateItemInSystemContextElementNodes(bool localInitialization)
        {
            SystemContextElementNodeViewModel item;

            if (!localInitialization)
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel>(this);
            }
            else
            {
                item = new Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel();
                item.InitNew(EntityId, this);
            }
            
            _systemContextElementNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Calls the one-argument Remove on the backing list. Nothing else is done here; the parent
        /// is not reset and Validate is not called.
        /// </summary>
        public void RemoveItemFromSystemContextElementNodes(Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementNodeViewModel item)
        {
            _systemContextElementNodes.Remove(item);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel> SystemContextRuleNodes { get; private set; }

        /// <summary>
        /// Rule nodes are created the same way, ViewModelService or local InitNew with this
        /// window's EntityId, and added before being returned.
        /// </summary>
        public Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel CreateItemInSystemContextRuleNodes(bool localInitialization)
        {
            SystemContextRuleNodeViewModel item;

            if (!localInitialization)
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel>(this);
            }
            else
            {
                item = new Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel();
                item.InitNew(EntityId, this);
            }
            
            _systemContextRuleNodes.Add(this, item);
            return item;
        }

        public void RemoveItemFromSystemContextRuleNodes(Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleNodeViewModel item)
        {
            _systemContextRuleNodes.Remove(item);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementLinkViewModel> SystemContextLinks { get; private set; }

        /// <summary>
        /// Creates a ContextElementLinkViewModel and adds it to the list behind SystemContextLinks.
        /// </summary>
        public Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementLinkViewModel CreateItemInSystemContextLinks(bool localInitialization)
        {
            ContextElementLinkViewModel item;

            if (!localInitialization)
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementLinkViewModel>(this);
            }
            else
            {
                item = new Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementLinkViewModel();
                item.InitNew(EntityId, this);
            }
            
            _systemContextLinks.Add(this, item);
            return item;
        }

        public void RemoveItemFromSystemContextLinks(Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementLinkViewModel item)
        {
            _systemContextLinks.Remove(item);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationLinkViewModel> ContextRuleApplicationLinks { get; private set; }

        /// <summary>
        /// Same pattern for rule application links; the item is in ContextRuleApplicationLinks when
        /// returned.
        /// </summary>
        public Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationLinkViewModel CreateItemInContextRuleApplicationLinks(bool localInitialization)
        {
            ContextRuleApplicationLinkViewModel item;

            if (!localInitialization)
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationLinkViewModel>(this);
            }
            else
            {
                item = new Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationLinkViewModel();
                item.InitNew(EntityId, this);
            }
            
            _contextRuleApplicationLinks.Add(this, item);
            return item;
        }

        public void RemoveItemFromContextRuleApplicationLinks(Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationLinkViewModel item)
        {
            _contextRuleApplicationLinks.Remove(item);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementRuleApplicationLinkViewModel> ContextElementRuleApplicationLinks { get; private set; }

        /// <summary>
        /// Same pattern for links between context elements and rule applications.
        /// </summary>
        public Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementRuleApplicationLinkViewModel CreateItemInContextElementRuleApplicationLinks(bool localInitialization)
        {
            ContextElementRuleApplicationLinkViewModel item;

            if (!localInitialization)
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementRuleApplicationLinkViewModel>(this);
            }
            else
            {
                item = new Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementRuleApplicationLinkViewModel();
                item.InitNew(EntityId, this);
            }
            
            _contextElementRuleApplicationLinks.Add(this, item);
            return item;
        }

        public void RemoveItemFromContextElementRuleApplicationLinks(Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextElementRuleApplicationLinkViewModel item)
        {
            _contextElementRuleApplicationLinks.Remove(item);
        }

        /// <summary>
        /// Read-only view over _additionalEdges; this class gives it no matching Create or Remove
        /// method.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> AdditionalEdges { get; private set; }

        /// <summary>
        /// Read-only view over _additionalNodes, registered with Elements like the typed
        /// collections.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> AdditionalNodes { get; private set; }

        /// <summary>
        /// Описание контекста системы
        /// </summary>
        public override string DiagramDescription // SystemContextDiagramWindowData.DiagramDescription
        {
            get
            {
                return _diagramDescription;
            }
            // Overrides the base property; on a change it validates and fires "DiagramDescription"
            // like the other string setters.
            set
            {
                if ( _diagramDescription != value )
                {
                    var oldValue = _diagramDescription;
                    _diagramDescription = value;

                    Validate();
                    FirePropertyChanged("DiagramDescription");
                }
            }
        }

        private void ValidateDiagramDescription()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("DiagramDescription", errorMessage);
        }

        /// <summary>
        /// Counterpart of CreateItemInPlannedSystemNodes; it removes from the backing list only.
        /// </summary>
        public void RemoveItemFromPlannedSystemNodes(Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel item)
        {
            _plannedSystemNodes.Remove(item);
        }

        /// <summary>
        /// Дата/время ревизии; UTC
        /// </summary>
        public System.DateTime RevisionDateTime // SystemContextDiagramWindowData.RevisionDateTime
        {
            get
            {
                return _revisionDateTime;
            }
            // Stores the value as UTC and, on a change, derives the local copy.
            set
            {
                if ( _revisionDateTime != value )
                {
                    var oldValue = _revisionDateTime;
                    _revisionDateTime = value;
                    // ConvertTime reads the property, which already returns the new value. A Kind
                    // of Utc or Unspecified is taken as UTC; a value with Kind Local makes
                    // ConvertTime throw ArgumentException before Validate runs.
                    _localRevisionDateTime = System.TimeZoneInfo.ConvertTime(RevisionDateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local);
                    
                    // Both the UTC field and its local copy are updated before Validate and the
                    // notification, so listeners of RevisionDateTime read a matching
                    // LocalRevisionDateTime; no separate notification for LocalRevisionDateTime is
                    // fired here.
                    Validate();
                    FirePropertyChanged("RevisionDateTime");
                }
            }
        }

        private void ValidateRevisionDateTime()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("RevisionDateTime", errorMessage);
        }

        /// <summary>
        /// Passes null for the collection key "PlannedSystemNodes"; no item of the collection is
        /// inspected.
        /// </summary>
        private void ValidatePlannedSystemNodes()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("PlannedSystemNodes", errorMessage);
        }

        private void ValidateSystemContextElementNodes()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("SystemContextElementNodes", errorMessage);
        }

        private void ValidateSystemContextRuleNodes()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("SystemContextRuleNodes", errorMessage);
        }

        private void ValidateSystemContextLinks()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("SystemContextLinks", errorMessage);
        }

        private void ValidateContextRuleApplicationLinks()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("ContextRuleApplicationLinks", errorMessage);
        }

        private void ValidateContextElementRuleApplicationLinks()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("ContextElementRuleApplicationLinks", errorMessage);
        }

        /// <summary>
        /// Passes null for "AdditionalEdges", although that collection is never written back to the
        /// view data.
        /// </summary>
        private void ValidateAdditionalEdges()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("AdditionalEdges", errorMessage);
        }

        private void ValidateAdditionalNodes()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("AdditionalNodes", errorMessage);
        }

        public string DiagramContextName // SystemContextDiagramWindowData.DiagramContextName
        {
            get
            {
                return _diagramContextName;
            }
            // Validates and notifies only when the text differs; the value is copied both from and
            // to the view data.
            set
            {
                if ( _diagramContextName != value )
                {
                    var oldValue = _diagramContextName;
                    _diagramContextName = value;

                    Validate();
                    FirePropertyChanged("DiagramContextName");
                }
            }
        }

        public Ixtevo.RiaFramework.RiaViewData.EntityId DiagramContextId // SystemContextDiagramWindowData.DiagramContextId
        {
            get
            {
                return _diagramContextId;
            }
            set
            {
                // Same rule as StereoTypeId: the field is replaced and Validate runs on every
                // assignment.
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _diagramContextId;
                _diagramContextId = value;
                
                Validate();
                
                // Null to an id, or an id to one that EqualsIgnoreVersion rejects, fires the
                // notification; a version-only change is stored without notice.
                if((null == oldValue && null != _diagramContextId) || (null != oldValue && !oldValue.EqualsIgnoreVersion(_diagramContextId)))
                {
                    FirePropertyChanged("DiagramContextId");
                }
                
            }
        }

        private void ValidateDiagramContextName()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("DiagramContextName", errorMessage);
        }

        private void ValidateDiagramContextId()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("DiagramContextId", errorMessage);
        }

        public double DiagramContextLabelPosition // SystemContextDiagramWindowData.DiagramContextLabelPosition
        {
            get
            {
                return _diagramContextLabelPosition;
            }
            // A value equal by != skips Validate and the notification; see the NaN case at the
            // field.
            set
            {
                if ( _diagramContextLabelPosition != value )
                {
                    var oldValue = _diagramContextLabelPosition;
                    _diagramContextLabelPosition = value;

                    Validate();
                    FirePropertyChanged("DiagramContextLabelPosition");
                }
            }
        }

        private void ValidateDiagramContextLabelPosition()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("DiagramContextLabelPosition", errorMessage);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramNodeViewModel> ChildGoalDiagramNodes { get; private set; }

        /// <summary>
        /// Child goal nodes follow the same two paths; the local path passes this window's EntityId
        /// to InitNew.
        /// </summary>
        public Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramNodeViewModel CreateItemInChildGoalDiagramNodes(bool localInitialization)
        {
            GoalDiagramNodeViewModel item;

            if (!localInitialization)
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramNodeViewModel>(this);
            }
            else
            {
                item = new Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramNodeViewModel();
                item.InitNew(EntityId, this);
            }
            
            _childGoalDiagramNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes from the backing list only; the parent and validation state are left as they
        /// are.
        /// </summary>
        public void RemoveItemFromChildGoalDiagramNodes(Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramNodeViewModel item)
        {
            _childGoalDiagramNodes.Remove(item);
        }

        private void ValidateChildGoalDiagramNodes()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("ChildGoalDiagramNodes", errorMessage);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel> ChildSystemContextDiagramNodes { get; private set; }

        /// <summary>
        /// Child system context diagram nodes follow the same two paths and are added before being
        /// returned.
        /// </summary>
        public Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel CreateItemInChildSystemContextDiagramNodes(bool localInitialization)
        {
            SystemContextDiagramNodeViewModel item;

            if (!localInitialization)
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel>(this);
            }
            else
            {
                item = new Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel();
                item.InitNew(EntityId, this);
            }
            
            _childSystemContextDiagramNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes from the list behind ChildSystemContextDiagramNodes and nothing more.
        /// </summary>
        public void RemoveItemFromChildSystemContextDiagramNodes(Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel item)
        {
            _childSystemContextDiagramNodes.Remove(item);
        }

        /// <summary>
        /// Last check before ValidateStereoTypeHierarchy in Validate; it passes null for its key.
        /// </summary>
        private void ValidateChildSystemContextDiagramNodes()
        {
            string errorMessage = null;
            
            errorMessage = null;
            SetValidationError("ChildSystemContextDiagramNodes", errorMessage);
        }
    }
}
