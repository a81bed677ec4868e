/*
 * Presents one goal diagram as a view model: goal and stakeholder nodes, several kinds of links,
 * nested diagram nodes, and untyped extra nodes and edges, along with the diagram's name,
 * stereotype, context and revision time. Each kind of child lives in a private
 * ViewModelCollection, is exposed to callers through a read-only wrapper, and is registered both
 * in the base class Elements list and with ObserveChildren. CopyFromViewData fills the scalars and
 * every collection from a GoalDiagramWindowData and then calls SetElementsVisibility, while
 * CopyToViewData writes a subset back for saving. Each property setter stores its value, calls
 * Validate and then raises a change notification. GetObservedEntityIds names the entities whose
 * changes should refresh this model: the diagram itself, its stereotype and its context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Bound to GoalDiagramWindowData by the ViewModel attribute, which is also the type
    /// CopyFromViewData and CopyToViewData cast to. The command settings attribute combines the
    /// Dynamic and Generic flags, so both kinds of extended command are declared as supported.
    /// </summary>
    [ViewModel(typeof(GoalDiagramWindowData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class GoalDiagramWindowModel : Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel
    {
        /// <summary>
        /// Holds the fully qualified type name as a compile-time string; it matches the namespace
        /// plus the class name, so it has to be edited whenever the class is renamed or moved.
        /// </summary>
        public const string ThisFullName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel";

        /// <summary>
        /// Returns the three flags Create, Delete and Edit combined with a bitwise OR, so a check
        /// against any one of them succeeds and any other kind is excluded.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.Create | CommandExtensionKind.Delete | CommandExtensionKind.Edit; }
        }

        #region Instance Variables

        /// <summary>
        /// Private backing list for GoalNodes; only this class adds or removes items, callers see
        /// the read-only wrapper built in the constructor. The same pattern holds for every
        /// ViewModelCollection field below.
        /// </summary>
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalNodeViewModel> _goalNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalNodeViewModel>();

        /// <summary>
        /// Each diagram instance gets its own orthogonal routing strategy, which the
        /// RoutingStrategy override returns unchanged; nothing in this class ever replaces it.
        /// </summary>
        private Ixtevo.RiaFramework.RiaDiagram.IRoutingStrategy _routingStrategy = new Ixtevo.RiaFramework.RiaOrthogonalRouting.OrthogonalRoutingStrategy();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalAndLinkViewModel> _goalAndLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalAndLinkViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalOrLinkViewModel> _goalOrLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalOrLinkViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalConflictLinkViewModel> _goalConflictLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalConflictLinkViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalDemandLinkViewModel> _goalDemandLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalDemandLinkViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<StakeholderNodeViewModel> _stakeholderNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<StakeholderNodeViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalOwnsLinkViewModel> _goalOwnsLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalOwnsLinkViewModel>();

        /// <summary>
        /// Edges with no dedicated type are kept as plain ViewModel items, so AddChild stores them
        /// without a cast.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> _additionalEdges =
            new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();

        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> _additionalNodes =
            new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();

        /// <summary>
        /// Backing value for Name; it also supplies AlternativePaneContentName.
        /// </summary>
        private string _name;

        /// <summary>
        /// Filled from the view data through the protected StereoTypeName setter.
        /// </summary>
        private string _stereoTypeName;

        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter and returned by GetObservedEntityIds
        /// when it is not null.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<StakeholderCorrelationLinkViewModel> _stakeholderCorrelationLinks = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<StakeholderCorrelationLinkViewModel>();

        private string _diagramDescription;

        /// <summary>
        /// Treated as UTC; the setter derives _localRevisionDateTime from it.
        /// </summary>
        private System.DateTime _revisionDateTime;

        private string _diagramContextName;

        private Ixtevo.RiaFramework.RiaViewData.EntityId _diagramContextId;

        private double _diagramContextLabelPosition;

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalDiagramNodeViewModel> _childGoalDiagramNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<GoalDiagramNodeViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<SystemContextDiagramNodeViewModel> _systemContextDiagramNodes = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<SystemContextDiagramNodeViewModel>();

        /// <summary>
        /// Derived copy of the revision time in the local time zone; it is only written inside the
        /// RevisionDateTime setter and is read through LocalRevisionDateTime.
        /// </summary>
        private System.DateTime _localRevisionDateTime;

        private string _stereoTypeHierarchy;

        #endregion
        #region Getter/Setter and Eventhandler Declarations

        /// <summary>
        /// Collection of goal diagram nodes on this diagram.
        /// Map: GoalNodes from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalNodeViewModel> GoalNodes { get; private set; }
        #endregion
        #region Constructor

        /// <summary>
        /// The order matters: the read-only wrappers must exist before InitializeDiagramElements
        /// runs, because that method reads the public collection properties and would otherwise
        /// pass null. ReadOnlyObservableCollection only accepts an ObservableCollection, so each
        /// wrapper shows its private list live and forwards its change events.
        /// </summary>
        public GoalDiagramWindowModel() :
            base()
        {
            // Initialize readonly collections
            this.GoalNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalNodeViewModel>(this._goalNodes);
            this.GoalAndLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalAndLinkViewModel>(this._goalAndLinks);
            this.GoalOrLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalOrLinkViewModel>(this._goalOrLinks);
            this.GoalConflictLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalConflictLinkViewModel>(this._goalConflictLinks);
            this.GoalDemandLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalDemandLinkViewModel>(this._goalDemandLinks);
            this.StakeholderNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<StakeholderNodeViewModel>(this._stakeholderNodes);
            this.GoalOwnsLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalOwnsLinkViewModel>(this._goalOwnsLinks);
            this.StakeholderCorrelationLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<StakeholderCorrelationLinkViewModel>(this._stakeholderCorrelationLinks);
            this.ChildGoalDiagramNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalDiagramNodeViewModel>(this._childGoalDiagramNodes);
            this.SystemContextDiagramNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<SystemContextDiagramNodeViewModel>(this._systemContextDiagramNodes);
            this.AdditionalNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(this._additionalNodes);
            this.AdditionalEdges = new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(this._additionalEdges);

            // Initialize diagram elements collection
            InitializeDiagramElements();

            // Observe child collections for change notifications
            ObserveChildren(this._goalNodes);
            ObserveChildren(this._goalAndLinks);
            ObserveChildren(this._goalOrLinks);
            ObserveChildren(this._goalConflictLinks);
            ObserveChildren(this._goalDemandLinks);
            ObserveChildren(this._stakeholderNodes);
            ObserveChildren(this._goalOwnsLinks);
            ObserveChildren(this._stakeholderCorrelationLinks);
            ObserveChildren(this._childGoalDiagramNodes);
            ObserveChildren(this._systemContextDiagramNodes);
            // The untyped node and edge lists are observed like the typed ones, so changes to them
            // are reported the same way.
            ObserveChildren(this._additionalNodes);
            ObserveChildren(this._additionalEdges);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Gets or sets the name of this diagram.
        /// Map: Data.Name.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Plain string inequality is ordinal and case-sensitive, so changing "goal" to
                // "Goal" counts as a change; setting the same value does nothing, not even
                // validation.
                if (this._name != value)
                {
                    string old = this._name;
                    this._name = value;
                    // Validation runs before the notification, so listeners that react to the
                    // change already see the updated validation errors.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the diagram stereotype.
        /// Map: Data.StereoTypeName.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            // The setter is protected, so outside code can only read the stereotype name; inside
            // this class it is assigned from the view data in CopyFromViewData.
            protected set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the diagram Stereotype entity
        /// </summary>
        /// <remarks>
        /// Map: Data.StereoTypeId
        /// </remarks>
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            // Unlike the string setters, this one always stores the value and runs Validate, and
            // only then decides whether to raise the notification.
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;

                Validate();

                // Fire property changed notification if the value has changed
                if ((oldValue == null && this._stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    // The notification fires when the id goes from null to non-null, or when the
                    // old non-null id does not match the new one under EqualsIgnoreVersion. Null
                    // to null stays silent, and so does a new id that differs only in version.
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Creates and adds a new GoalNodeViewModel to the collection.
        /// </summary>
        public GoalNodeViewModel CreateItemInGoalNodes(bool localInitialization)
        {
            GoalNodeViewModel item;
            // With true, the item is built here and InitNew receives this diagram's EntityId and
            // this model as parent; with false, ViewModelService.InitViewModel builds it with this
            // model as the argument.
            if (localInitialization)
            {
                item = new GoalNodeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<GoalNodeViewModel>(this);
            }
            // The new item goes straight into the backing list, so the GoalNodes wrapper shows it
            // at once and the same instance is returned to the caller.
            _goalNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a GoalNodeViewModel from the collection.
        /// </summary>
        public void RemoveItemFromGoalNodes(GoalNodeViewModel item)
        {
            // Removes the given instance from the backing list; the wrapper reflects the removal
            // immediately.
            _goalNodes.Remove(item);
        }

        /// <summary>
        /// Validates all properties of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Calls 21 per-property validators in turn. Each of them passes a null error to
            // SetValidationError, so a full run sets no error at all, only nulls for every listed
            // name.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateGoalNodes();
            ValidateGoalAndLinks();
            ValidateGoalOrLinks();
            ValidateGoalConflictLinks();
            ValidateGoalDemandLinks();
            ValidateStakeholderNodes();
            ValidateGoalOwnsLinks();
            ValidateAdditionalEdges();
            ValidateAdditionalNodes();
            ValidateDiagramDescription();
            ValidateRevisionDateTime();
            ValidateStakeholderCorrelationLinks();
            ValidateDiagramContextName();
            ValidateDiagramContextId();
            ValidateDiagramContextLabelPosition();
            ValidateChildGoalDiagramNodes();
            ValidateSystemContextDiagramNodes();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            // A null error for "Name" means no message is recorded for this property.
            string error = null;
            SetValidationError("Name", error);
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
        /// <summary>
        /// Starts from the base class children and appends every item of all twelve collections in
        /// a fixed order. GoalNodes come first and AdditionalEdges last, so the result depends on
        /// that order.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> returnedChildren = base.GetChildren();

            // Collect all child ViewModels
            returnedChildren.AddRange(this._goalNodes.Cast<ViewModel>());
            returnedChildren.AddRange(this._goalAndLinks.Cast<ViewModel>());
            returnedChildren.AddRange(this._goalOrLinks.Cast<ViewModel>());
            returnedChildren.AddRange(this._goalConflictLinks.Cast<ViewModel>());
            returnedChildren.AddRange(this._goalDemandLinks.Cast<ViewModel>());
            returnedChildren.AddRange(this._stakeholderNodes.Cast<ViewModel>());
            returnedChildren.AddRange(this._goalOwnsLinks.Cast<ViewModel>());
            returnedChildren.AddRange(this._stakeholderCorrelationLinks.Cast<ViewModel>());
            returnedChildren.AddRange(this._childGoalDiagramNodes.Cast<ViewModel>());
            returnedChildren.AddRange(this._systemContextDiagramNodes.Cast<ViewModel>());
            returnedChildren.AddRange(this._additionalNodes.Cast<ViewModel>());
            // The edges are already typed as ViewModel, so ToList gives the same items that a Cast
            // would.
            returnedChildren.AddRange(this._additionalEdges.ToList());

            return returnedChildren;
        }
        /// <summary>
        /// Adds a child ViewModel to the appropriate collection.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Picks the target collection by exact, case-sensitive property name. Each typed
            // branch casts the child, and a child of the wrong type for its name throws
            // InvalidCastException before it is added. Names that match none of the branches go to
            // the base class.
            if (propertyName == "GoalNodes")
            {
                this._goalNodes.Add((GoalNodeViewModel)childViewModel);
            }
            else if (propertyName == "GoalAndLinks")
            {
                this._goalAndLinks.Add((GoalAndLinkViewModel)childViewModel);
            }
            else if (propertyName == "GoalOrLinks")
            {
                this._goalOrLinks.Add((GoalOrLinkViewModel)childViewModel);
            }
            else if (propertyName == "GoalConflictLinks")
            {
                this._goalConflictLinks.Add((GoalConflictLinkViewModel)childViewModel);
            }
            else if (propertyName == "GoalDemandLinks")
            {
                this._goalDemandLinks.Add((GoalDemandLinkViewModel)childViewModel);
            }
            else if (propertyName == "StakeholderNodes")
            {
                this._stakeholderNodes.Add((StakeholderNodeViewModel)childViewModel);
            }
            else if (propertyName == "GoalOwnsLinks")
            {
                this._goalOwnsLinks.Add((GoalOwnsLinkViewModel)childViewModel);
            }
            else if (propertyName == "StakeholderCorrelationLinks")
            {
                this._stakeholderCorrelationLinks.Add((StakeholderCorrelationLinkViewModel)childViewModel);
            }
            else if (propertyName == "ChildGoalDiagramNodes")
            {
                this._childGoalDiagramNodes.Add((GoalDiagramNodeViewModel)childViewModel);
            }
            else if (propertyName == "SystemContextDiagramNodes")
            {
                this._systemContextDiagramNodes.Add((SystemContextDiagramNodeViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalNodes")
            {
                // The untyped node and edge lists take the child as it is, with no cast.
                this._additionalNodes.Add(childViewModel);
            }
            else if (propertyName == "AdditionalEdges")
            {
                this._additionalEdges.Add(childViewModel);
            }
            else
            {
                // Property names not handled here, including misspelled ones, are passed to the
                // base class.
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after every branch, the base class fallback included, so each added child gets
            // this model as its parent.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Copies data from ViewData to ViewModel.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException if the view data is not a GoalDiagramWindowData.
            var data = (GoalDiagramWindowData)viewData;

            // The scalars go through the public setters, so each changed value is validated and
            // raises its notification, while an unchanged string or double value causes neither.
            this.Name = data.Name;
            // Uses the protected setter, one of the places in this class that can assign the
            // stereotype name.
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.DiagramDescription = data.DiagramDescription;
            this.DiagramContextName = data.DiagramContextName;
            this.DiagramContextId = data.DiagramContextId;
            this.DiagramContextLabelPosition = data.DiagramContextLabelPosition;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            // Setting the revision time here also recomputes LocalRevisionDateTime.
            this.RevisionDateTime = data.RevisionDateTime;

            // Copy child collections
            this._goalNodes.CopyFromViewDataCollection(this, data.GoalNodes);
            // Each collection syncs from its matching view data list, with this model passed in as
            // the owner.
            this._goalAndLinks.CopyFromViewDataCollection(this, data.GoalAndLinks);
            this._goalOrLinks.CopyFromViewDataCollection(this, data.GoalOrLinks);
            this._goalConflictLinks.CopyFromViewDataCollection(this, data.GoalConflictLinks);
            this._goalDemandLinks.CopyFromViewDataCollection(this, data.GoalDemandLinks);
            this._stakeholderNodes.CopyFromViewDataCollection(this, data.StakeholderNodes);
            this._goalOwnsLinks.CopyFromViewDataCollection(this, data.GoalOwnsLinks);
            this._stakeholderCorrelationLinks.CopyFromViewDataCollection(this, data.StakeholderCorrelationLinks);
            this._childGoalDiagramNodes.CopyFromViewDataCollection(this, data.ChildGoalDiagramNodes);
            this._systemContextDiagramNodes.CopyFromViewDataCollection(this, data.SystemContextDiagramNodes);
            this._additionalNodes.CopyFromViewDataCollection(this, data.AdditionalNodes);
            this._additionalEdges.CopyFromViewDataCollection(this, data.AdditionalEdges);

            // Called only after all twelve collections are loaded, so visibility is worked out
            // over the complete set of elements.
            SetElementsVisibility();
        }
        /// <summary>
        /// Copies data from ViewModel to ViewData (for save operations).
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the name, stereotype id, description and context fields, but not the
            // stereotype name, stereotype hierarchy or revision time. Throws InvalidCastException
            // for any other view data type.
            var data = (GoalDiagramWindowData)viewData;

            data.Name = this.Name;
            data.StereoTypeId = this.StereoTypeId;
            data.DiagramDescription = this.DiagramDescription;
            data.DiagramContextName = this.DiagramContextName;
            data.DiagramContextId = this.DiagramContextId;
            data.DiagramContextLabelPosition = this.DiagramContextLabelPosition;

            // Copy child collections
            data.GoalNodes = this._goalNodes.GetViewDataCollection<GoalNodeViewData>();
            // Ten typed collections are converted back into view data lists; AdditionalNodes and
            // AdditionalEdges are not copied into the data object by this method.
            data.GoalAndLinks = this._goalAndLinks.GetViewDataCollection<GoalAndLinkViewData>();
            data.GoalOrLinks = this._goalOrLinks.GetViewDataCollection<GoalOrLinkViewData>();
            data.GoalConflictLinks = this._goalConflictLinks.GetViewDataCollection<GoalConflictLinkViewData>();
            data.GoalDemandLinks = this._goalDemandLinks.GetViewDataCollection<GoalDemandLinkViewData>();
            data.StakeholderNodes = this._stakeholderNodes.GetViewDataCollection<StakeholderNodeViewData>();
            data.GoalOwnsLinks = this._goalOwnsLinks.GetViewDataCollection<GoalOwnsLinkViewData>();
            data.StakeholderCorrelationLinks = this._stakeholderCorrelationLinks.GetViewDataCollection<StakeholderCorrelationLinkViewData>();
            data.ChildGoalDiagramNodes = this._childGoalDiagramNodes.GetViewDataCollection<GoalDiagramNodeViewData>();
            data.SystemContextDiagramNodes = this._systemContextDiagramNodes.GetViewDataCollection<SystemContextDiagramNodeViewData>();
        }

        /// <summary>
        /// An iterator, so the ids are read only when the caller enumerates the result, not when
        /// the method is called. Null ids are skipped, so between zero and three ids are yielded.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observe own Entity for changes
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            // Cross-object updates for StereoTypeName
            if (this.StereoTypeId != null)
            {
                // Observing the stereotype entity lets changes made to it elsewhere reach this
                // diagram.
                yield return this.StereoTypeId;
            }
            // Cross-object updates for Context Name
            if (this.DiagramContextId != null)
            {
                // Observing the context entity lets changes made to it elsewhere reach this
                // diagram.
                yield return this.DiagramContextId;
            }
        }
        /// <summary>
        /// Initializes the Elements collection from all child collections.
        /// </summary>
        private void InitializeDiagramElements()
        {
            // Adds the twelve read-only wrappers to the base Elements list in the same order as
            // GetChildren; this depends on the constructor having built the wrappers first.
            this.Elements.AddList(this.GoalNodes);
            this.Elements.AddList(this.GoalAndLinks);
            this.Elements.AddList(this.GoalOrLinks);
            this.Elements.AddList(this.GoalConflictLinks);
            this.Elements.AddList(this.GoalDemandLinks);
            this.Elements.AddList(this.StakeholderNodes);
            this.Elements.AddList(this.GoalOwnsLinks);
            this.Elements.AddList(this.StakeholderCorrelationLinks);
            this.Elements.AddList(this.ChildGoalDiagramNodes);
            this.Elements.AddList(this.SystemContextDiagramNodes);
            // The untyped node and edge lists are registered last, the same place they take in
            // GetChildren.
            this.Elements.AddList(this.AdditionalNodes);
            this.Elements.AddList(this.AdditionalEdges);

        }
        /// <summary>
        /// Gets the routing strategy for link geometry.
        /// Map: OrthogonalRoutingStrategy.
        /// </summary>

        public override Ixtevo.RiaFramework.RiaDiagram.IRoutingStrategy RoutingStrategy
        {
            // Always returns the strategy instance created with this object.
            get
            {
                return _routingStrategy;
            }
        }
        /// <summary>
        /// Collection of goal and-links on this diagram.
        /// Map: GoalAndLinks from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalAndLinkViewModel> GoalAndLinks { get; private set; }

        /// <summary>
        /// Creates and adds a new GoalAndLinkViewModel to the collection.
        /// </summary>
        public GoalAndLinkViewModel CreateItemInGoalAndLinks(bool localInitialization)
        {
            // Same pattern as CreateItemInGoalNodes: local InitNew with this diagram's EntityId,
            // or ViewModelService.InitViewModel.
            GoalAndLinkViewModel item;
            if (localInitialization)
            {
                item = new GoalAndLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<GoalAndLinkViewModel>(this);
            }
            // Adds the new link to the backing list, so the GoalAndLinks wrapper shows it at once.
            _goalAndLinks.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a GoalAndLinkViewModel from the collection.
        /// </summary>
        public void RemoveItemFromGoalAndLinks(GoalAndLinkViewModel item)
        {
            // Removes the instance from the backing list; the wrapper reflects the removal
            // immediately.
            _goalAndLinks.Remove(item);
        }
        /// <summary>
        /// Collection of goal or-links on this diagram.
        /// Map: GoalOrLinks from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalOrLinkViewModel> GoalOrLinks { get; private set; }

        /// <summary>
        /// Creates and adds a new GoalOrLinkViewModel to the collection.
        /// </summary>
        public GoalOrLinkViewModel CreateItemInGoalOrLinks(bool localInitialization)
        {
            // The flag chooses between building the item here and building it through
            // ViewModelService.
            GoalOrLinkViewModel item;
            if (localInitialization)
            {
                item = new GoalOrLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<GoalOrLinkViewModel>(this);
            }
            // Adds the new or-link to the backing list, so the GoalOrLinks wrapper shows it at
            // once.
            _goalOrLinks.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a GoalOrLinkViewModel from the collection.
        /// </summary>
        public void RemoveItemFromGoalOrLinks(GoalOrLinkViewModel item)
        {
            _goalOrLinks.Remove(item);
        }
        /// <summary>
        /// Collection of goal conflict-links on this diagram.
        /// Map: GoalConflictLinks from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalConflictLinkViewModel> GoalConflictLinks { get; private set; }

        /// <summary>
        /// Creates and adds a new GoalConflictLinkViewModel to the collection.
        /// </summary>
        public GoalConflictLinkViewModel CreateItemInGoalConflictLinks(bool localInitialization)
        {
            // Built and added in the same way as the other link kinds.
            GoalConflictLinkViewModel item;
            if (localInitialization)
            {
                item = new GoalConflictLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<GoalConflictLinkViewModel>(this);
            }
            // Adds the new conflict link to the backing list, so the GoalConflictLinks wrapper
            // shows it at once.
            _goalConflictLinks.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a GoalConflictLinkViewModel from the collection.
        /// </summary>
        public void RemoveItemFromGoalConflictLinks(GoalConflictLinkViewModel item)
        {
            _goalConflictLinks.Remove(item);
        }
        /// <summary>
        /// Collection of goal demand-links on this diagram.
        /// Map: GoalDemandLinks from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalDemandLinkViewModel> GoalDemandLinks { get; private set; }

        /// <summary>
        /// Creates and adds a new GoalDemandLinkViewModel to the collection.
        /// </summary>
        public GoalDemandLinkViewModel CreateItemInGoalDemandLinks(bool localInitialization)
        {
            // Built and added in the same way as the other link kinds.
            GoalDemandLinkViewModel item;
            if (localInitialization)
            {
                item = new GoalDemandLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<GoalDemandLinkViewModel>(this);
            }
            // Adds the new demand link to the backing list, so the GoalDemandLinks wrapper shows
            // it at once.
            _goalDemandLinks.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a GoalDemandLinkViewModel from the collection.
        /// </summary>
        public void RemoveItemFromGoalDemandLinks(GoalDemandLinkViewModel item)
        {
            _goalDemandLinks.Remove(item);
        }
        /// <summary>
        /// Collection of stakeholder nodes on this diagram.
        /// Map: StakeholderNodes from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<StakeholderNodeViewModel> StakeholderNodes { get; private set; }

        /// <summary>
        /// Creates and adds a new StakeholderNodeViewModel to the collection.
        /// </summary>
        public StakeholderNodeViewModel CreateItemInStakeholderNodes(bool localInitialization)
        {
            // Stakeholder nodes follow the same two-way initialisation as goal nodes.
            StakeholderNodeViewModel item;
            if (localInitialization)
            {
                item = new StakeholderNodeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<StakeholderNodeViewModel>(this);
            }
            // Adds the new stakeholder node to the backing list, so the StakeholderNodes wrapper
            // shows it at once.
            _stakeholderNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a StakeholderNodeViewModel from the collection.
        /// </summary>
        public void RemoveItemFromStakeholderNodes(StakeholderNodeViewModel item)
        {
            _stakeholderNodes.Remove(item);
        }
        /// <summary>
        /// Collection of goal owns-links on this diagram.
        /// Map: GoalOwnsLinks from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalOwnsLinkViewModel> GoalOwnsLinks { get; private set; }

        /// <summary>
        /// Creates and adds a new GoalOwnsLinkViewModel to the collection.
        /// </summary>
        public GoalOwnsLinkViewModel CreateItemInGoalOwnsLinks(bool localInitialization)
        {
            // Built and added in the same way as the other link kinds.
            GoalOwnsLinkViewModel item;
            if (localInitialization)
            {
                item = new GoalOwnsLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<GoalOwnsLinkViewModel>(this);
            }
            // Adds the new owns link to the backing list, so the GoalOwnsLinks wrapper shows it at
            // once.
            _goalOwnsLinks.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a GoalOwnsLinkViewModel from the collection.
        /// </summary>
        public void RemoveItemFromGoalOwnsLinks(GoalOwnsLinkViewModel item)
        {
            _goalOwnsLinks.Remove(item);
        }
        /// <summary>
        /// Collection of additional edges beyond defined link types.
        /// Map: AdditionalEdges from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> AdditionalEdges { get; private set; }
        /// <summary>
        /// Collection of additional nodes not defined as a GoalDiagramNode.
        /// Map: AdditionalNodes from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> AdditionalNodes { get; private set; }

        /// <summary>
        /// Gets or sets the description text for this diagram.
        /// Map: Data.DiagramDescription.
        /// </summary>
        public override string DiagramDescription
        {
            // Overrides a base class member, so code that holds only a base class reference gets
            // this backing value.
            get
            {
                return this._diagramDescription;
            }
            set
            {
                // Equal values exit early: no validation and no notification.
                if (this._diagramDescription != value)
                {
                    string old = this._diagramDescription;
                    this._diagramDescription = value;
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
        /// Gets or sets the timestamp of when this diagram was last modified.
        /// Map: Data.RevisionDateTime.
        /// </summary>
        public System.DateTime RevisionDateTime
        {
            get
            {
                return this._revisionDateTime;
            }
            set
            {
                // Uses DateTime inequality, which compares ticks and ignores Kind, so the same
                // instant re-set with a different Kind is not treated as a change.
                if (this._revisionDateTime != value)
                {
                    System.DateTime old = this._revisionDateTime;
                    this._revisionDateTime = value;
                    // Treats the stored value as UTC. For example, 12:00 with a local offset of +2
                    // hours gives 14:00. TimeZoneInfo.ConvertTime throws ArgumentException if the
                    // value's Kind is Local, because the source zone is given as UTC.
                    this._localRevisionDateTime = System.TimeZoneInfo.ConvertTime(this.RevisionDateTime, System.TimeZoneInfo.Utc, System.TimeZoneInfo.Local);
                    Validate();
                    FirePropertyChanged("RevisionDateTime");
                }
            }
        }

        /// <summary>
        /// A null error for "RevisionDateTime" means no message is recorded for this property.
        /// </summary>
        private void ValidateRevisionDateTime()
        {
            string error = null;
            SetValidationError("RevisionDateTime", error);
        }

        /// <summary>
        /// Collection validators work like the scalar ones: each sets a null error for its property
        /// name.
        /// </summary>
        private void ValidateGoalNodes()
        {
            string error = null;
            SetValidationError("GoalNodes", error);
        }

        private void ValidateGoalAndLinks()
        {
            string error = null;
            SetValidationError("GoalAndLinks", error);
        }

        private void ValidateGoalOrLinks()
        {
            string error = null;
            SetValidationError("GoalOrLinks", error);
        }

        private void ValidateGoalConflictLinks()
        {
            string error = null;
            SetValidationError("GoalConflictLinks", error);
        }

        private void ValidateGoalDemandLinks()
        {
            string error = null;
            SetValidationError("GoalDemandLinks", error);
        }

        private void ValidateStakeholderNodes()
        {
            string error = null;
            SetValidationError("StakeholderNodes", error);
        }

        private void ValidateGoalOwnsLinks()
        {
            string error = null;
            SetValidationError("GoalOwnsLinks", error);
        }

        /// <summary>
        /// Validated under its own name even though this class has no setter for it.
        /// </summary>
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
        /// Collection of stakeholder correlation-links on this diagram.
        /// Map: StakeholderCorrelationLinks from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<StakeholderCorrelationLinkViewModel> StakeholderCorrelationLinks { get; private set; }

        /// <summary>
        /// Creates and adds a new StakeholderCorrelationLinkViewModel to the collection.
        /// </summary>
        public StakeholderCorrelationLinkViewModel CreateItemInStakeholderCorrelationLinks(bool localInitialization)
        {
            // Built and added in the same way as the other link kinds.
            StakeholderCorrelationLinkViewModel item;
            if (localInitialization)
            {
                item = new StakeholderCorrelationLinkViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<StakeholderCorrelationLinkViewModel>(this);
            }
            // Adds the new correlation link to the backing list, so the
            // StakeholderCorrelationLinks wrapper shows it at once.
            _stakeholderCorrelationLinks.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a StakeholderCorrelationLinkViewModel from the collection.
        /// </summary>
        public void RemoveItemFromStakeholderCorrelationLinks(StakeholderCorrelationLinkViewModel item)
        {
            _stakeholderCorrelationLinks.Remove(item);
        }

        private void ValidateStakeholderCorrelationLinks()
        {
            string error = null;
            SetValidationError("StakeholderCorrelationLinks", error);
        }

        /// <summary>
        /// Gets or sets the name of the diagram context.
        /// Map: Data.DiagramContextName.
        /// </summary>
        public string DiagramContextName
        {
            get
            {
                return this._diagramContextName;
            }
            // Stores the value, validates and notifies only when the string actually changes.
            set
            {
                if (this._diagramContextName != value)
                {
                    string old = this._diagramContextName;
                    this._diagramContextName = value;
                    Validate();
                    FirePropertyChanged("DiagramContextName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the diagram context Entity.
        /// </summary>
        /// <remarks>
        /// Map: Data.DiagramContextId
        /// </remarks>
        public Ixtevo.RiaFramework.RiaViewData.EntityId DiagramContextId
        {
            get
            {
                return this._diagramContextId;
            }
            set
            {
                // Same rule as StereoTypeId: always stores the value and validates, then notifies
                // only when the id changes apart from its version.
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = this._diagramContextId;
                this._diagramContextId = value;

                Validate();

                // Fire property changed notification if the value has changed
                if ((oldValue == null && this._diagramContextId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._diagramContextId)))
                {
                    // Reached for null to non-null, or for a non-null old id that is not equal to
                    // the new one under EqualsIgnoreVersion.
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
        /// Gets or sets the position of the diagram context label.
        /// Map: Data.DiagramContextLabelPosition.
        /// </summary>
        public double DiagramContextLabelPosition
        {
            get
            {
                return this._diagramContextLabelPosition;
            }
            set
            {
                // Because NaN != NaN is true, setting NaN again runs Validate and fires a
                // notification every time, while any other repeated value is ignored.
                if (this._diagramContextLabelPosition != value)
                {
                    double old = this._diagramContextLabelPosition;
                    this._diagramContextLabelPosition = value;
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
        /// <summary>
        /// Collection of child goal diagram nodes on this diagram.
        /// Map: ChildGoalDiagramNodes from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GoalDiagramNodeViewModel> ChildGoalDiagramNodes { get; private set; }

        /// <summary>
        /// Creates and adds a new GoalDiagramNodeViewModel to the collection.
        /// </summary>
        public GoalDiagramNodeViewModel CreateItemInChildGoalDiagramNodes(bool localInitialization)
        {
            // The flag chooses between building the nested diagram node here and building it
            // through ViewModelService.
            GoalDiagramNodeViewModel item;
            if (localInitialization)
            {
                item = new GoalDiagramNodeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<GoalDiagramNodeViewModel>(this);
            }
            // Adds the new node to the backing list, so the ChildGoalDiagramNodes wrapper shows it
            // at once.
            _childGoalDiagramNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a GoalDiagramNodeViewModel from the collection.
        /// </summary>
        public void RemoveItemFromChildGoalDiagramNodes(GoalDiagramNodeViewModel item)
        {
            _childGoalDiagramNodes.Remove(item);
        }

        private void ValidateChildGoalDiagramNodes()
        {
            string error = null;
            SetValidationError("ChildGoalDiagramNodes", error);
        }
        /// <summary>
        /// Collection of system context diagram nodes on this diagram.
        /// Map: SystemContextDiagramNodes from GoalDiagramWindowData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<SystemContextDiagramNodeViewModel> SystemContextDiagramNodes { get; private set; }

        /// <summary>
        /// Creates and adds a new SystemContextDiagramNodeViewModel to the collection.
        /// </summary>
        public SystemContextDiagramNodeViewModel CreateItemInSystemContextDiagramNodes(bool localInitialization)
        {
            // The flag chooses between building the node here and building it through
            // ViewModelService.
            SystemContextDiagramNodeViewModel item;
            if (localInitialization)
            {
                item = new SystemContextDiagramNodeViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<SystemContextDiagramNodeViewModel>(this);
            }
            // Adds the new node to the backing list, so the SystemContextDiagramNodes wrapper
            // shows it at once.
            _systemContextDiagramNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes a SystemContextDiagramNodeViewModel from the collection.
        /// </summary>
        public void RemoveItemFromSystemContextDiagramNodes(SystemContextDiagramNodeViewModel item)
        {
            _systemContextDiagramNodes.Remove(item);
        }

        private void ValidateSystemContextDiagramNodes()
        {
            string error = null;
            SetValidationError("SystemContextDiagramNodes", error);
        }

        /// <summary>
        /// Gets the revision date time (local).
        /// </summary>
        public System.DateTime LocalRevisionDateTime
        {
            // Until RevisionDateTime is first set to something other than its default, this
            // returns default(DateTime). Setting the default value leaves both fields untouched,
            // because the setter exits early.
            get
            {
                return this._localRevisionDateTime;
            }
        }

        /// <summary>
        /// Gets the Alternative Pane Content Name.
        /// Revision ViewModels are indicated by adding the revision date in parentheses.
        /// </summary>
        public string AlternativePaneContentName
        {
            get
            {
                // For a normal view model this is simply Name; for a revision view model the local
                // revision time is appended.
                if (!this.IsRevisionViewModel)
                {
                    return this.Name;
                }
                else
                {
                    // A revision of a diagram named "Goals" gives "Goals (" plus the local time
                    // formatted in the current UI culture plus ")". A null Name yields just the
                    // parenthesised date, since string concatenation treats null as empty.
                    return this.Name + " (" + this.LocalRevisionDateTime.ToString(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.GetCurrentCulture()) + ")";
                }
            }
        }
        /// <summary>
        /// Gets or sets the stereotype hierarchy of this diagram.
        /// Map: Data.StereoTypeHierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }
            set
            {
                // Same change check as the other string properties: equal values cause neither
                // validation nor a notification.
                if (this._stereoTypeHierarchy != value)
                {
                    string old = this._stereoTypeHierarchy;
                    this._stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            // The last validator that Validate runs; like all the others it sets a null error.
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }
        #endregion
    }
}
