/*
 * Holds the editable state of a use case diagram window: scalar properties such as the name,
 * stereotype, revision time and diagram context, plus fifteen child collections of nodes and
 * links. Each child collection is a private ViewModelCollection. The constructor wraps it in a
 * read-only observable collection, registers it with the inherited Elements list and watches it
 * through ObserveChildren. Data comes in through CopyFromViewData, which sets the scalars through
 * their setters, fills each collection and then recomputes element visibility. It goes back out
 * through CopyToViewData. Children are added either by the CreateItemIn methods during editing or
 * by AddChild, which routes them by property name, and most setters rerun the whole Validate pass
 * when their value changes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDirectRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// The ViewModel attribute pairs this model with UseCaseDiagramWindowData. CopyFromViewData and
    /// CopyToViewData cast their argument to that type, so passing any other ViewData fails there
    /// with an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(UseCaseDiagramWindowData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class UseCaseDiagramWindowModel : DiagramViewModel
    {
        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// Stores whatever id the setter receives, even when no notification follows; see the
        /// StereoTypeId setter for when the change is announced.
        /// </summary>
        private EntityId _stereoTypeId;
        private string _diagramDescription;
        private DateTime _revisionDateTime;
        private string _diagramContextName;
        private EntityId _diagramContextId;
        private double _diagramContextLabelPosition;
        /// <summary>
        /// Cache derived from _revisionDateTime and refreshed only inside the RevisionDateTime
        /// setter. It stays default(DateTime) until that setter first sees a value different from
        /// the current one.
        /// </summary>
        private DateTime _localRevisionDateTime;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Combines the two flags with a bitwise OR, so a test for either DuplicateCommand or
        /// NewRevisionCommand on the returned value succeeds.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.DuplicateCommand | CommandExtensionKind.NewRevisionCommand; }
        }

        /// <summary>
        /// Each backing collection below is private and mutable. Outside code sees it only through
        /// the matching read-only wrapper built in the constructor, so changes go through the
        /// CreateItemIn, RemoveItemFrom or AddChild methods of this class.
        /// </summary>
        private readonly ViewModelCollection<UseCaseDiagramUseCaseNodeViewModel> _useCaseNodes =
            new ViewModelCollection<UseCaseDiagramUseCaseNodeViewModel>();
        /// <summary>
        /// One DirectRoutingStrategy is created per window model, and RoutingStrategy returns it on
        /// every call, so all callers of one diagram share the same instance.
        /// </summary>
        private readonly IRoutingStrategy _routingStrategy = new DirectRoutingStrategy();
        private readonly ViewModelCollection<UseCaseDiagramActorNodeViewModel> _actorNodes =
            new ViewModelCollection<UseCaseDiagramActorNodeViewModel>();
        private readonly ViewModelCollection<UseCaseCommunicatesLinkViewModel> _useCaseCommunicatesLinks =
            new ViewModelCollection<UseCaseCommunicatesLinkViewModel>();
        private readonly ViewModelCollection<UseCaseExtendsLinkViewModel> _useCaseExtendsLinks =
            new ViewModelCollection<UseCaseExtendsLinkViewModel>();
        private readonly ViewModelCollection<UseCaseIncludesLinkViewModel> _useCaseIncludesLinks =
            new ViewModelCollection<UseCaseIncludesLinkViewModel>();
        private readonly ViewModelCollection<UseCaseGeneralizationLinkViewModel> _useCaseGeneralizationLinks =
            new ViewModelCollection<UseCaseGeneralizationLinkViewModel>();
        private readonly ViewModelCollection<ActorGeneralizationLinkViewModel> _actorGeneralizationLinks =
            new ViewModelCollection<ActorGeneralizationLinkViewModel>();
        private readonly ViewModelCollection<PersonaNodeViewModel> _personaNodes = 
            new ViewModelCollection<PersonaNodeViewModel>();
        private readonly ViewModelCollection<RepresentsLinkViewModel> _representsLinks =
            new ViewModelCollection<RepresentsLinkViewModel>();

        /// <summary>
        /// These two lists accept any ViewModel, unlike the typed collections, so AddChild adds to
        /// them without a cast and consumers must check each entry's runtime type.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalEdges = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ViewModel> _additionalNodes = new ViewModelCollection<ViewModel>();

        private readonly ViewModelCollection<PersonaScenarioNodeViewModel> _personaScenarioNodes =
            new ViewModelCollection<PersonaScenarioNodeViewModel>();

        private readonly ViewModelCollection<PersonaScenarioLinkViewModel> _personaScenarioLinks =
            new ViewModelCollection<PersonaScenarioLinkViewModel>();

        private readonly ViewModelCollection<PersonaScenSpecializeUseCaseLinkViewModel> _personaScenSpecializeUseCaseLinks =
            new ViewModelCollection<PersonaScenSpecializeUseCaseLinkViewModel>();

        private readonly ViewModelCollection<RequirementUseCaseDiagramNodeViewModel> _childReqUseCaseDiagramNodes =
            new ViewModelCollection<RequirementUseCaseDiagramNodeViewModel>();

        public UseCaseDiagramWindowModel()
        {
            // The wrappers are built first because InitializeDiagramElements reads these public
            // properties, which are null until assigned here. Calling it earlier would hand null
            // to Elements.AddList.
            UseCaseNodes = new ReadOnlyObservableCollection<UseCaseDiagramUseCaseNodeViewModel>(_useCaseNodes);
            ActorNodes = new ReadOnlyObservableCollection<UseCaseDiagramActorNodeViewModel>(_actorNodes);
            UseCaseCommunicatesLinks =
                new ReadOnlyObservableCollection<UseCaseCommunicatesLinkViewModel>(_useCaseCommunicatesLinks);
            UseCaseExtendsLinks = new ReadOnlyObservableCollection<UseCaseExtendsLinkViewModel>(_useCaseExtendsLinks);
            UseCaseIncludesLinks = new ReadOnlyObservableCollection<UseCaseIncludesLinkViewModel>(_useCaseIncludesLinks);
            UseCaseGeneralizationLinks =
                new ReadOnlyObservableCollection<UseCaseGeneralizationLinkViewModel>(_useCaseGeneralizationLinks);
            ActorGeneralizationLinks =
                new ReadOnlyObservableCollection<ActorGeneralizationLinkViewModel>(_actorGeneralizationLinks);
            PersonaNodes = new ReadOnlyObservableCollection<PersonaNodeViewModel>(_personaNodes);
            RepresentsLinks = new ReadOnlyObservableCollection<RepresentsLinkViewModel>(_representsLinks);

            PersonaScenarioNodes = new ReadOnlyObservableCollection<PersonaScenarioNodeViewModel>(_personaScenarioNodes);
            PersonaScenarioLinks = new ReadOnlyObservableCollection<PersonaScenarioLinkViewModel>(_personaScenarioLinks);
            PersonaScenSpecializeUseCaseLinks =
                new ReadOnlyObservableCollection<PersonaScenSpecializeUseCaseLinkViewModel>(
                    _personaScenSpecializeUseCaseLinks);

            ChildReqUseCaseDiagramNodes =
                new ReadOnlyObservableCollection<RequirementUseCaseDiagramNodeViewModel>(_childReqUseCaseDiagramNodes);

            AdditionalNodes = new ReadOnlyObservableCollection<ViewModel>(_additionalNodes);
            AdditionalEdges = new ReadOnlyObservableCollection<ViewModel>(_additionalEdges);

            // Runs only after all fifteen wrappers exist, so every list it registers is already
            // bound to its backing collection.
            InitializeDiagramElements();

            // ObserveChildren is called once per backing collection, fifteen in all, matching the
            // fifteen collections appended in GetChildren and registered in
            // InitializeDiagramElements.
            ObserveChildren(_useCaseNodes);
            ObserveChildren(_actorNodes);
            ObserveChildren(_useCaseCommunicatesLinks);
            ObserveChildren(_useCaseExtendsLinks);
            ObserveChildren(_useCaseIncludesLinks);
            ObserveChildren(_useCaseGeneralizationLinks);
            ObserveChildren(_actorGeneralizationLinks);
            ObserveChildren(_personaNodes);
            ObserveChildren(_representsLinks);

            ObserveChildren(_personaScenarioNodes);
            ObserveChildren(_personaScenarioLinks);
            ObserveChildren(_personaScenSpecializeUseCaseLinks);

            ObserveChildren(_childReqUseCaseDiagramNodes);

            ObserveChildren(_additionalNodes);
            ObserveChildren(_additionalEdges);
        }

        /// <summary>
        /// Strings are compared by value, so assigning an equal string does nothing. On a real
        /// change, Validate runs before the notification, so PropertyChanged handlers already see
        /// the refreshed validation entries.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #region UseCaseNodes Property

        public ReadOnlyObservableCollection<UseCaseDiagramUseCaseNodeViewModel> UseCaseNodes
        {
            get;
            private set;
        }

        /// <summary>
        /// With localInitialization true, the node is constructed here and InitNew receives this
        /// diagram's EntityId and the diagram itself. With false, ViewModelService.InitViewModel
        /// builds it with this as its first argument. The other CreateItemIn methods that take a
        /// bool follow the same pattern for their own collections.
        /// </summary>
        public UseCaseDiagramUseCaseNodeViewModel CreateItemInUseCaseNodes(bool localInitialization)
        {
            UseCaseDiagramUseCaseNodeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new UseCaseDiagramUseCaseNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UseCaseDiagramUseCaseNodeViewModel>(this, 0);
            }

            // Both branches reach this two-argument Add, which also receives this, only after
            // initialization. The caller then gets back the same instance that now sits in the
            // list.
            _useCaseNodes.Add(this, viewModel);

            return viewModel;
        }

        /// <summary>
        /// Removes from the backing list only; the read-only UseCaseNodes wrapper reflects the
        /// removal because it wraps that list.
        /// </summary>
        public void RemoveItemFromUseCaseNodes(UseCaseDiagramUseCaseNodeViewModel item)
        {
            _useCaseNodes.Remove(item);
        }

        /// <summary>
        /// Runs twenty-four per-property checks in a fixed order, and each one records a null error
        /// under its property name through SetValidationError. Property setters call this whole
        /// method, so one assignment refreshes the entries for every property, not only the changed
        /// one.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateUseCaseNodes();
            ValidateActorNodes();
            ValidateUseCaseCommunicatesLinks();
            ValidateUseCaseExtendsLinks();
            ValidateUseCaseIncludesLinks();
            ValidateUseCaseGeneralizationLinks();
            ValidateActorGeneralizationLinks();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidatePersonaNodes();
            ValidateRepresentsLinks();
            ValidateAdditionalEdges();
            ValidateAdditionalNodes();
            ValidatePersonaScenarioNodes();
            ValidatePersonaScenarioLinks();
            ValidatePersonaScenSpecializeUseCaseLinks();
            ValidateDiagramDescription();
            ValidateRevisionDateTime();
            ValidateDiagramContextName();
            ValidateDiagramContextId();
            ValidateDiagramContextLabelPosition();
            ValidateChildReqUseCaseDiagramNodes();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// Passes a null error for Name. The other Validate methods of this class have the same
        /// shape, each for its own property name.
        /// </summary>
        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }
        #endregion

        /// <summary>
        /// Starts from the base class list and appends every entry of the fifteen backing
        /// collections in a fixed order. Adding or dropping a collection therefore has to be
        /// mirrored here, in AddChild, in the constructor and in InitializeDiagramElements.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_useCaseNodes.Cast<ViewModel>());
            children.AddRange(_actorNodes.Cast<ViewModel>());
            children.AddRange(_useCaseCommunicatesLinks.Cast<ViewModel>());
            children.AddRange(_useCaseExtendsLinks.Cast<ViewModel>());
            children.AddRange(_useCaseIncludesLinks.Cast<ViewModel>());
            children.AddRange(_useCaseGeneralizationLinks.Cast<ViewModel>());
            children.AddRange(_actorGeneralizationLinks.Cast<ViewModel>());
            children.AddRange(_personaNodes.Cast<ViewModel>());
            children.AddRange(_representsLinks.Cast<ViewModel>());
            children.AddRange(_personaScenarioNodes.Cast<ViewModel>());
            children.AddRange(_personaScenarioLinks.Cast<ViewModel>());
            children.AddRange(_personaScenSpecializeUseCaseLinks.Cast<ViewModel>());
            children.AddRange(_childReqUseCaseDiagramNodes.Cast<ViewModel>());
            children.AddRange(_additionalNodes.Cast<ViewModel>());
            children.AddRange(_additionalEdges.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child to a backing collection by exact, case-sensitive property name. For the
        /// typed collections, the cast throws InvalidCastException when childViewModel is of
        /// another type, and names not listed go to the base implementation. For example,
        /// "ActorNodes" with an actor node lands in _actorNodes, while "actorNodes" falls through
        /// to the base.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "UseCaseNodes")
            {
                _useCaseNodes.Add((UseCaseDiagramUseCaseNodeViewModel)childViewModel);
            }
            else if (propertyName == "ActorNodes")
            {
                _actorNodes.Add((UseCaseDiagramActorNodeViewModel)childViewModel);
            }
            else if (propertyName == "UseCaseCommunicatesLinks")
            {
                _useCaseCommunicatesLinks.Add((UseCaseCommunicatesLinkViewModel)childViewModel);
            }
            else if (propertyName == "UseCaseExtendsLinks")
            {
                _useCaseExtendsLinks.Add((UseCaseExtendsLinkViewModel)childViewModel);
            }
            else if (propertyName == "UseCaseIncludesLinks")
            {
                _useCaseIncludesLinks.Add((UseCaseIncludesLinkViewModel)childViewModel);
            }
            else if (propertyName == "UseCaseGeneralizationLinks")
            {
                _useCaseGeneralizationLinks.Add((UseCaseGeneralizationLinkViewModel)childViewModel);
            }
            else if (propertyName == "ActorGeneralizationLinks")
            {
                _actorGeneralizationLinks.Add((ActorGeneralizationLinkViewModel)childViewModel);
            }
            else if (propertyName == "PersonaNodes")
            {
                _personaNodes.Add((PersonaNodeViewModel)childViewModel);
            }
            else if (propertyName == "RepresentsLinks")
            {
                _representsLinks.Add((RepresentsLinkViewModel)childViewModel);
            }
            else if (propertyName == "PersonaScenarioNodes")
            {
                _personaScenarioNodes.Add((PersonaScenarioNodeViewModel)childViewModel);
            }
            else if (propertyName == "PersonaScenarioLinks")
            {
                _personaScenarioLinks.Add((PersonaScenarioLinkViewModel)childViewModel);
            }
            else if (propertyName == "PersonaScenSpecializeUseCaseLinks")
            {
                _personaScenSpecializeUseCaseLinks.Add((PersonaScenSpecializeUseCaseLinkViewModel)childViewModel);
            }
            else if (propertyName == "ChildReqUseCaseDiagramNodes")
            {
                _childReqUseCaseDiagramNodes.Add((RequirementUseCaseDiagramNodeViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalNodes")
            {
                _additionalNodes.Add(childViewModel);
            }
            else if (propertyName == "AdditionalEdges")
            {
                _additionalEdges.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after every branch, including the base fall-through, so a child added under any
            // name that does not throw ends up with this diagram as its parent.
            childViewModel.SetParentViewModel(this);
        }

        #region CopyFromViewData/CopyToViewData

        /// <summary>
        /// Scalars are set through their setters, so each differing value raises its own
        /// notification and, for all but StereoTypeName, reruns Validate. StereoTypeId and
        /// DiagramContextId rerun it even when unchanged. RevisionDateTime comes last among the
        /// scalars and refreshes LocalRevisionDateTime as it is set.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UseCaseDiagramWindowData)viewData;

            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            DiagramDescription = data.DiagramDescription;
            DiagramContextName = data.DiagramContextName;
            DiagramContextId = data.DiagramContextId;
            DiagramContextLabelPosition = data.DiagramContextLabelPosition;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            RevisionDateTime = data.RevisionDateTime;

                // Each typed and additional collection is then filled from the matching list in
                // the view data, with this passed as the first argument.
                _useCaseNodes.CopyFromViewDataCollection(this, data.UseCaseNodes);
                _actorNodes.CopyFromViewDataCollection(this, data.ActorNodes);
                _useCaseCommunicatesLinks.CopyFromViewDataCollection(this, data.UseCaseCommunicatesLinks);
                _useCaseExtendsLinks.CopyFromViewDataCollection(this, data.UseCaseExtendsLinks);
                _useCaseIncludesLinks.CopyFromViewDataCollection(this, data.UseCaseIncludesLinks);
                _useCaseGeneralizationLinks.CopyFromViewDataCollection(this, data.UseCaseGeneralizationLinks);
                _actorGeneralizationLinks.CopyFromViewDataCollection(this, data.ActorGeneralizationLinks);
                _personaNodes.CopyFromViewDataCollection(this, data.PersonaNodes);
                _representsLinks.CopyFromViewDataCollection(this, data.RepresentsLinks);

                _personaScenarioNodes.CopyFromViewDataCollection(this, data.PersonaScenarioNodes);
                _personaScenarioLinks.CopyFromViewDataCollection(this, data.PersonaScenarioLinks);
                _personaScenSpecializeUseCaseLinks.CopyFromViewDataCollection(this, data.PersonaScenSpecializeUseCaseLinks);

                _childReqUseCaseDiagramNodes.CopyFromViewDataCollection(this, data.ChildReqUseCaseDiagramNodes);

                _additionalNodes.CopyFromViewDataCollection(this, data.AdditionalNodes);
                _additionalEdges.CopyFromViewDataCollection(this, data.AdditionalEdges);

            // Visibility is recomputed only after every collection has been loaded, so it runs
            // against the complete set of elements rather than a partly filled diagram.
            SetElementsVisibility();
        }

        /// <summary>
        /// Writes the name, stereotype id, description and diagram context fields. It then replaces
        /// each typed child list in the view data with the result of GetViewDataCollection on the
        /// matching backing collection, converted to its view-data type.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UseCaseDiagramWindowData)viewData;

            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            data.DiagramDescription = DiagramDescription;
            data.DiagramContextName = DiagramContextName;
            data.DiagramContextId = DiagramContextId;
            data.DiagramContextLabelPosition = DiagramContextLabelPosition;
            data.UseCaseNodes = _useCaseNodes.GetViewDataCollection<UseCaseDiagramUseCaseNodeViewData>();
            data.ActorNodes = _actorNodes.GetViewDataCollection<UseCaseDiagramActorNodeViewData>();
            data.UseCaseCommunicatesLinks = _useCaseCommunicatesLinks.GetViewDataCollection<UseCaseCommunicatesLinkViewData>();
            data.UseCaseExtendsLinks = _useCaseExtendsLinks.GetViewDataCollection<UseCaseExtendsLinkViewData>();
            data.UseCaseIncludesLinks = _useCaseIncludesLinks.GetViewDataCollection<UseCaseIncludesLinkViewData>();
            data.UseCaseGeneralizationLinks = _useCaseGeneralizationLinks.GetViewDataCollection<UseCaseGeneralizationLinkViewData>();
            data.ActorGeneralizationLinks = _actorGeneralizationLinks.GetViewDataCollection<ActorGeneralizationLinkViewData>();
            data.PersonaNodes = _personaNodes.GetViewDataCollection<PersonaNodeViewData>();
            data.RepresentsLinks = _representsLinks.GetViewDataCollection<RepresentsLinkViewData>();

            data.PersonaScenarioNodes =
                _personaScenarioNodes.GetViewDataCollection<PersonaScenarioNodeViewData>();
            data.PersonaScenarioLinks =
                _personaScenarioLinks.GetViewDataCollection<PersonaScenarioLinkViewData>();
            data.PersonaScenSpecializeUseCaseLinks =
                _personaScenSpecializeUseCaseLinks.GetViewDataCollection<PersonaScenSpecializeUseCaseLinkViewData>();

            data.ChildReqUseCaseDiagramNodes =
                _childReqUseCaseDiagramNodes.GetViewDataCollection<RequirementUseCaseDiagramNodeViewData>();
        }


        #endregion CopyFromViewData

        /// <summary>
        /// This is an iterator, so nothing is read until enumeration; then the current ids are
        /// yielded in the order EntityId, StereoTypeId, DiagramContextId, with null ones skipped. A
        /// diagram with no stereotype but a context yields two ids, and one with all three null
        /// yields an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
            if (this.DiagramContextId != null)
            {
                yield return this.DiagramContextId;
            }
        }

        public override IRoutingStrategy RoutingStrategy
        {
            get { return _routingStrategy; }
        }

        #region ActorNodes Property

        public ReadOnlyObservableCollection<UseCaseDiagramActorNodeViewModel> ActorNodes
        {
            get;
            private set;
        }

        /// <summary>
        /// Same two-way construction as CreateItemInUseCaseNodes, with the new actor node ending up
        /// in _actorNodes and therefore also in ActorNodes and GetChildren.
        /// </summary>
        public UseCaseDiagramActorNodeViewModel CreateItemInActorNodes(bool localInitialization)
        {
            UseCaseDiagramActorNodeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new UseCaseDiagramActorNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UseCaseDiagramActorNodeViewModel>(this, 0);
            }

            _actorNodes.Add(this, viewModel);

            return viewModel;
        }

        /// <summary>
        /// Affects _actorNodes only; links in other collections that refer to this actor are not
        /// touched here.
        /// </summary>
        public void RemoveItemFromActorNodes(UseCaseDiagramActorNodeViewModel item)
        {
            _actorNodes.Remove(item);
        }

        #endregion


        #region UseCaseCommunicatesLinks Property

        public ReadOnlyObservableCollection<UseCaseCommunicatesLinkViewModel> UseCaseCommunicatesLinks
        {
            get;
            private set;
        }

        /// <summary>
        /// A communicates link is created and added the same way as a node, and it lands in the
        /// list that InitializeDiagramElements registered with Elements.
        /// </summary>
        public UseCaseCommunicatesLinkViewModel CreateItemInUseCaseCommunicatesLinks(bool localInitialization)
        {
            UseCaseCommunicatesLinkViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new UseCaseCommunicatesLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UseCaseCommunicatesLinkViewModel>(this, 0);
            }

            _useCaseCommunicatesLinks.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromUseCaseCommunicatesLinks(UseCaseCommunicatesLinkViewModel item)
        {
            _useCaseCommunicatesLinks.Remove(item);
        }

        #endregion

        #region UseCaseExtendsLinks Property

        public ReadOnlyObservableCollection<UseCaseExtendsLinkViewModel> UseCaseExtendsLinks
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the overload below, this one has no localInitialization flag. It always
        /// constructs the link itself, calls the one-argument InitNew with only the diagram's
        /// EntityId, and uses the one-argument Add without passing this.
        /// </summary>
        public UseCaseExtendsLinkViewModel CreateItemInUseCaseExtendLinks()
        {
            var viewModel =
                new UseCaseExtendsLinkViewModel();
            viewModel.InitNew(EntityId);
            _useCaseExtendsLinks.Add(viewModel);

            return viewModel;
        }

        /// <summary>
        /// Removes from the same backing list as RemoveItemFromUseCaseExtendsLinks.
        /// </summary>
        public void RemoveItemFromUseCaseExtendLinks(UseCaseExtendsLinkViewModel item)
        {
            _useCaseExtendsLinks.Remove(item);
        }

        private void ValidateUseCaseExtendLinks()
        {
            string error = null;
            SetValidationError("UseCaseExtendLinks", error);
        }


        /// <summary>
        /// Flag-driven version used like the other CreateItemIn methods: local construction with
        /// InitNew(EntityId, this), or ViewModelService.InitViewModel, then the two-argument Add.
        /// </summary>
        public UseCaseExtendsLinkViewModel CreateItemInUseCaseExtendsLinks(bool localInitialization)
        {
            UseCaseExtendsLinkViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new UseCaseExtendsLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UseCaseExtendsLinkViewModel>(this, 0);
            }

            _useCaseExtendsLinks.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromUseCaseExtendsLinks(UseCaseExtendsLinkViewModel item)
        {
            _useCaseExtendsLinks.Remove(item);
        }

        #endregion


        #region UseCaseIncludesLinks Property

        public ReadOnlyObservableCollection<UseCaseIncludesLinkViewModel> UseCaseIncludesLinks
        {
            get;
            private set;
        }

        /// <summary>
        /// Includes links follow the shared creation pattern and are added to
        /// _useCaseIncludesLinks.
        /// </summary>
        public UseCaseIncludesLinkViewModel CreateItemInUseCaseIncludesLinks(bool localInitialization)
        {
            UseCaseIncludesLinkViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new UseCaseIncludesLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UseCaseIncludesLinkViewModel>(this, 0);
            }

            _useCaseIncludesLinks.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromUseCaseIncludesLinks(UseCaseIncludesLinkViewModel item)
        {
            _useCaseIncludesLinks.Remove(item);
        }

        #endregion

        #region UseCaseGeneralizationLinks Property

        public ReadOnlyObservableCollection<UseCaseGeneralizationLinkViewModel>
            UseCaseGeneralizationLinks
        { get; private set; }

        /// <summary>
        /// Generalization links between use cases follow the shared creation pattern; the result is
        /// visible through UseCaseGeneralizationLinks right after the Add.
        /// </summary>
        public UseCaseGeneralizationLinkViewModel CreateItemInUseCaseGeneralizationLinks(bool localInitialization)
        {
            UseCaseGeneralizationLinkViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new UseCaseGeneralizationLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UseCaseGeneralizationLinkViewModel>(this, 0);
            }

            _useCaseGeneralizationLinks.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromUseCaseGeneralizationLinks(UseCaseGeneralizationLinkViewModel item)
        {
            _useCaseGeneralizationLinks.Remove(item);
        }

        #endregion


        #region ActorGeneralizationLinks Property

        public ReadOnlyObservableCollection<ActorGeneralizationLinkViewModel>
            ActorGeneralizationLinks
        { get; private set; }

        /// <summary>
        /// Generalization links between actors are kept in their own collection, separate from the
        /// use case generalization links above.
        /// </summary>
        public ActorGeneralizationLinkViewModel CreateItemInActorGeneralizationLinks(bool localInitialization)
        {
            ActorGeneralizationLinkViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ActorGeneralizationLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ActorGeneralizationLinkViewModel>(this, 0);
            }

            _actorGeneralizationLinks.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromActorGeneralizationLinks(ActorGeneralizationLinkViewModel item)
        {
            _actorGeneralizationLinks.Remove(item);
        }

        #endregion


        /// <summary>
        /// The setter is protected, so outside code can read the stereotype name, but only this
        /// class and its subclasses set it; here that happens in CopyFromViewData. Unlike the other
        /// setters, it does not call Validate.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Always stores the new id and reruns Validate, but raises StereoTypeId only when the old
        /// value was null and the new one is not, or when the old one is non-null and
        /// EqualsIgnoreVersion reports a difference. Null to null stays silent, and so does a new
        /// id that EqualsIgnoreVersion treats as equal, although the new instance is still stored.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if ((oldValue == null && _stereoTypeId != null) 
                    || ((oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        #region PersonaNodes Property

        public ReadOnlyObservableCollection<PersonaNodeViewModel> PersonaNodes
        {
            get;
            private set;
        }

        /// <summary>
        /// Persona nodes follow the shared creation pattern and are added to _personaNodes.
        /// </summary>
        public PersonaNodeViewModel CreateItemInPersonaNodes(bool localInitialization)
        {
            PersonaNodeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new PersonaNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<PersonaNodeViewModel>(this, 0);
            }

            _personaNodes.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromPersonaNodes(PersonaNodeViewModel item)
        {
            _personaNodes.Remove(item);
        }

        #endregion

        #region RepresentsLinks Property

        public ReadOnlyObservableCollection<RepresentsLinkViewModel>
            RepresentsLinks
        { get; private set; }

        /// <summary>
        /// Represents links follow the shared creation pattern; like every link collection here,
        /// they are registered with Elements alongside the nodes.
        /// </summary>
        public RepresentsLinkViewModel CreateItemInRepresentsLinks(bool localInitialization)
        {
            RepresentsLinkViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new RepresentsLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<RepresentsLinkViewModel>(this, 0);
            }

            _representsLinks.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromRepresentsLinks(RepresentsLinkViewModel item)
        {
            _representsLinks.Remove(item);
        }

        #endregion

        /// <summary>
        /// Hands each of the fifteen read-only wrappers to the inherited Elements list, in the same
        /// order as GetChildren. It passes the wrappers, not the private lists, which is why it
        /// relies on the constructor having created them.
        /// </summary>
        private void InitializeDiagramElements()
        {
            Elements.AddList(UseCaseNodes);
            Elements.AddList(ActorNodes);
            Elements.AddList(UseCaseCommunicatesLinks);
            Elements.AddList(UseCaseExtendsLinks);
            Elements.AddList(UseCaseIncludesLinks);
            Elements.AddList(UseCaseGeneralizationLinks);
            Elements.AddList(ActorGeneralizationLinks);
            Elements.AddList(PersonaNodes);
            Elements.AddList(RepresentsLinks);

            Elements.AddList(PersonaScenarioNodes);
            Elements.AddList(PersonaScenarioLinks);
            Elements.AddList(PersonaScenSpecializeUseCaseLinks);

            Elements.AddList(ChildReqUseCaseDiagramNodes);

            Elements.AddList(AdditionalNodes);
            Elements.AddList(AdditionalEdges);
        }

        /// <summary>
        /// Typed as ViewModel rather than a concrete node or link type, so consumers must check the
        /// runtime type of each entry.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalEdges { get; private set; }

        public ReadOnlyObservableCollection<ViewModel> AdditionalNodes { get; private set; }

        #region PersonaScenarioNodes Property

        public ReadOnlyObservableCollection<PersonaScenarioNodeViewModel>
            PersonaScenarioNodes
        { get; private set; }

        /// <summary>
        /// Persona scenario nodes follow the shared creation pattern and are added to
        /// _personaScenarioNodes.
        /// </summary>
        public PersonaScenarioNodeViewModel CreateItemInPersonaScenarioNodes(bool localInitialization)
        {
            PersonaScenarioNodeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new PersonaScenarioNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<PersonaScenarioNodeViewModel>(this, 0);
            }

            _personaScenarioNodes.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromPersonaScenarioNodes(PersonaScenarioNodeViewModel item)
        {
            _personaScenarioNodes.Remove(item);
        }

        #endregion

        #region PersonaScenarioLinks Property

        public ReadOnlyObservableCollection<PersonaScenarioLinkViewModel>
            PersonaScenarioLinks
        { get; private set; }

        /// <summary>
        /// Persona scenario links follow the shared creation pattern and are added to
        /// _personaScenarioLinks.
        /// </summary>
        public PersonaScenarioLinkViewModel CreateItemInPersonaScenarioLinks(bool localInitialization)
        {
            PersonaScenarioLinkViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new PersonaScenarioLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<PersonaScenarioLinkViewModel>(this, 0);
            }

            _personaScenarioLinks.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromPersonaScenarioLinks(PersonaScenarioLinkViewModel item)
        {
            _personaScenarioLinks.Remove(item);
        }

        #endregion

        #region PersonaScenSpecializeUseCaseLinks Property

        public ReadOnlyObservableCollection<PersonaScenSpecializeUseCaseLinkViewModel>
            PersonaScenSpecializeUseCaseLinks
        { get; private set; }

        /// <summary>
        /// Links from a persona scenario to a use case follow the shared creation pattern in their
        /// own collection.
        /// </summary>
        public PersonaScenSpecializeUseCaseLinkViewModel CreateItemInPersonaScenSpecializeUseCaseLinks(bool localInitialization)
        {
            PersonaScenSpecializeUseCaseLinkViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new PersonaScenSpecializeUseCaseLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<PersonaScenSpecializeUseCaseLinkViewModel>(this, 0);
            }

            _personaScenSpecializeUseCaseLinks.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromPersonaScenSpecializeUseCaseLinks(PersonaScenSpecializeUseCaseLinkViewModel item)
        {
            _personaScenSpecializeUseCaseLinks.Remove(item);
        }

        #endregion

        /// <summary>
        /// Overrides the base property; like Name, it reruns Validate before notifying, and only
        /// when the string actually changes.
        /// </summary>
        public override string DiagramDescription
        {
            get { return _diagramDescription; }
            set
            {
                if (_diagramDescription != value)
                {
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged("DiagramDescription");
                }
            }
        }

        private void ValidateDiagramDescription()
        {
            string error = null;
            SetValidationError("DiagramDescription", error);
        }

        /// <summary>
        /// On a change, the stored value is treated as UTC and converted to the machine's local
        /// zone into _localRevisionDateTime; for example, 10:00 with the local zone at UTC+2 gives
        /// 12:00. TimeZoneInfo.ConvertTime throws ArgumentException when the value's Kind is Local,
        /// because the source zone given is UTC. This setter raises no notification for
        /// LocalRevisionDateTime or AlternativePaneContentName, which both depend on it.
        /// </summary>
        public DateTime RevisionDateTime
        {
            get { return _revisionDateTime; }
            set
            {
                if (_revisionDateTime != value)
                {
                    _revisionDateTime = value;
                    _localRevisionDateTime = TimeZoneInfo.ConvertTime(RevisionDateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local);
                    Validate();
                    FirePropertyChanged("RevisionDateTime");
                }
            }
        }

        private void ValidateRevisionDateTime()
        {
            string error = null;
            SetValidationError("RevisionDateTime", error);
        }

        /// <summary>
        /// The Validate methods from here on all pass a null error for their own property name, in
        /// the same way as ValidateName.
        /// </summary>
        private void ValidateUseCaseNodes()
        {
            string error = null;
            SetValidationError("UseCaseNodes", error);
        }

        private void ValidateActorNodes()
        {
            string error = null;
            SetValidationError("ActorNodes", error);
        }

        private void ValidateUseCaseCommunicatesLinks()
        {
            string error = null;
            SetValidationError("UseCaseCommunicatesLinks", error);
        }

        private void ValidateUseCaseExtendsLinks()
        {
            string error = null;
            SetValidationError("UseCaseExtendsLinks", error);
        }

        private void ValidateUseCaseIncludesLinks()
        {
            string error = null;
            SetValidationError("UseCaseIncludesLinks", error);
        }

        private void ValidateUseCaseGeneralizationLinks()
        {
            string error = null;
            SetValidationError("UseCaseGeneralizationLinks", error);
        }

        private void ValidateActorGeneralizationLinks()
        {
            string error = null;
            SetValidationError("ActorGeneralizationLinks", error);
        }

        private void ValidatePersonaNodes()
        {
            string error = null;
            SetValidationError("PersonaNodes", error);
        }

        private void ValidateRepresentsLinks()
        {
            string error = null;
            SetValidationError("RepresentsLinks", error);
        }

        private void ValidatePersonaScenarioNodes()
        {
            string error = null;
            SetValidationError("PersonaScenarioNodes", error);
        }

        private void ValidatePersonaScenarioLinks()
        {
            string error = null;
            SetValidationError("PersonaScenarioLinks", error);
        }

        private void ValidatePersonaScenSpecializeUseCaseLinks()
        {
            string error = null;
            SetValidationError("PersonaScenSpecializeUseCaseLinks", error);
        }

        private void ValidateAdditionalEdges()
        {
            string error = null;
            SetValidationError("AdditionalEdges", error);
        }

        private void ValidateAdditionalNodes()
        {
            string error = null;
            SetValidationError("AdditionalNodes", error);
        }

        /// <summary>
        /// Changes rerun Validate and raise DiagramContextName; equal strings are ignored.
        /// </summary>
        public string DiagramContextName
        {
            get { return _diagramContextName; }
            set
            {
                if (_diagramContextName != value)
                {
                    _diagramContextName = value;
                    Validate();
                    FirePropertyChanged("DiagramContextName");
                }
            }
        }

        /// <summary>
        /// Follows the same rule as StereoTypeId: the value is stored and Validate runs on every
        /// assignment, but the change is announced only when null becomes non-null or
        /// EqualsIgnoreVersion finds the ids different.
        /// </summary>
        public EntityId DiagramContextId
        {
            get { return _diagramContextId; }
            set
            {
                var oldValue = _diagramContextId;
                _diagramContextId = value;
                Validate();

                if ((oldValue == null && _diagramContextId != null)
                    || ((oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramContextId))))
                {
                    FirePropertyChanged("DiagramContextId");
                }
            }
        }

        private void ValidateDiagramContextName()
        {
            string error = null;
            SetValidationError("DiagramContextName", error);
        }

        private void ValidateDiagramContextId()
        {
            string error = null;
            SetValidationError("DiagramContextId", error);
        }

        /// <summary>
        /// Compared with !=, so setting NaN while the field already holds NaN still counts as a
        /// change, because NaN never equals itself; each such assignment reruns Validate and the
        /// notification. Any other equal value is ignored.
        /// </summary>
        public double DiagramContextLabelPosition
        {
            get { return _diagramContextLabelPosition; }
            set
            {
                if (_diagramContextLabelPosition != value)
                {
                    _diagramContextLabelPosition = value;
                    Validate();
                    FirePropertyChanged("DiagramContextLabelPosition");
                }
            }
        }

        private void ValidateDiagramContextLabelPosition()
        {
            string error = null;
            SetValidationError("DiagramContextLabelPosition", error);
        }

        public ReadOnlyObservableCollection<RequirementUseCaseDiagramNodeViewModel>
            ChildReqUseCaseDiagramNodes
        { get; private set; }

        /// <summary>
        /// Requirement nodes follow the same two-way construction as the other CreateItemIn methods
        /// and land in the list that Elements and GetChildren also see.
        /// </summary>
        public RequirementUseCaseDiagramNodeViewModel CreateItemInChildReqUseCaseDiagramNodes(bool localInitialization)
        {
            RequirementUseCaseDiagramNodeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new RequirementUseCaseDiagramNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<RequirementUseCaseDiagramNodeViewModel>(this, 0);
            }

            _childReqUseCaseDiagramNodes.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromChildReqUseCaseDiagramNodes(RequirementUseCaseDiagramNodeViewModel item)
        {
            _childReqUseCaseDiagramNodes.Remove(item);
        }

        private void ValidateChildReqUseCaseDiagramNodes()
        {
            string error = null;
            SetValidationError("ChildReqUseCaseDiagramNodes", error);
        }
        /// <summary>
        /// Returns the cached local time, which moves only when RevisionDateTime changes and stays
        /// default(DateTime) until that setter first stores a different value.
        /// </summary>
        public DateTime LocalRevisionDateTime
        {
            get
            {
                return _localRevisionDateTime;
            }
        }

        /// <summary>
        /// Outside a revision view, this is just Name. For a revision, it appends the local
        /// revision time formatted with the culture from LocalizationService, in the general
        /// pattern that DateTime.ToString(IFormatProvider) uses, giving text of the form Name (date
        /// time). With a null Name, the revision case yields just the bracketed time, since string
        /// concatenation treats null as empty.
        /// </summary>
        public string AlternativePaneContentName
        {
            get
            {
                if (!IsRevisionViewModel)
                {
                    return Name;
                }
                return Name + " (" + LocalRevisionDateTime.ToString(LocalizationService.GetCurrentCulture()) + ")";
            }
        }

        /// <summary>
        /// Set from CopyFromViewData like the other scalars; a change reruns Validate and raises
        /// StereoTypeHierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }
    }
}
