/*
 * Wraps one diagram entity together with the session it was opened in. Identity, state, name,
 * stereotype and property members are forwarded to that entity, and its children are exposed as
 * lists of typed wrappers. Each navigation getter filters ChildDiagramElements, DiagramElements or
 * Clients by runtime type and by an exact SubtypeName string. It then wraps every match with the
 * same session, either by constructing a wrapper from this namespace or by asking EntityService
 * for one by type name. Callbacks for validation, update, deletion, save and lifecycle change live
 * in static multicast delegates shared by every GoalDiagram. They are registered through the
 * static Add and Remove methods and run by the matching override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// Entity wrapper class for IAbstractDiagram.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagram))]
    [AllowedCopyMoveAction((CopyMoveAction)5, false)]
    public class GoalDiagram : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Holds the namespace-qualified class name as literal text. The session-only constructor
        /// writes typeof(GoalDiagram).FullName into SubtypeName, which for this class as declared
        /// reads the same as this string. Renaming or moving the class changes that runtime value
        /// but not this constant.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram";

        #region Class data

        /// <summary>
        /// Static, so one validation chain serves every GoalDiagram in the process, whatever
        /// session each belongs to. It stays null until the first AddValidationMethod and becomes
        /// null again once every registered handler is removed. Validate treats both cases as no
        /// errors.
        /// </summary>
        private static Func<RiaSession, GoalDiagram, string> _validationMethod;
        /// <summary>
        /// Backing field for UpdatedMethod and shared by all instances. Both EntityUpdated and
        /// InvokeUpdatedMethods run this same chain, passing the changed property's name as the
        /// third argument.
        /// </summary>
        private static Action<RiaSession, GoalDiagram, string> _updatedMethod;
        /// <summary>
        /// Backing field for DeletedMethod. Its handlers receive the session and the wrapper but no
        /// property name, and EntityDeleted is the only member here that invokes it.
        /// </summary>
        private static Action<RiaSession, GoalDiagram> _deletedMethod;
        /// <summary>
        /// Backing field for SavedMethod, run by EntitySaved. While it is null, the save
        /// notification does nothing in this class.
        /// </summary>
        private static Action<RiaSession, GoalDiagram> _savedMethod;
        /// <summary>
        /// Backing field for EntityLifecycleUpdatedMethod, run by EntityLifecycleUpdated with the
        /// same two arguments as the deleted and saved chains.
        /// </summary>
        private static Action<RiaSession, GoalDiagram> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets the current RiaSession.
        /// </summary>
        /// <value>The current RiaSession.</value>
        protected RiaSession RiaSession { get; private set; }

        #endregion //Class data

        #region Public properties

        /// <summary>
        /// Gets the wrapped domain server identified type (a IAbstractDiagram entity).
        /// </summary>
        /// <value>The instance of IAbstractDiagram.</value>
        public IAbstractDiagram Instance { get; private set; }

        // **********************************************************************

        /// <summary>
        /// Gets the wrapped domain server identified type.
        /// </summary>
        /// <returns>Returns the wrapped domain server identified type</returns>
        public override object GetInstance()
        {
            // Returns the Instance reference typed as object for callers that work through the
            // base wrapper class. Changes made through the returned object act on this wrapper's
            // entity.
            return Instance;
        }

        // **********************************************************************

        /// <summary>
        /// Gets if this entity is transient.
        /// </summary>
        /// <value><c>true</c> if transient; otherwise, <c>false</c>.</value>
        public override bool IsEntityTransient => Instance.IsEntityTransient;

        // **********************************************************************

        /// <summary>
        /// Gets if this entity is persistent.
        /// </summary>
        /// <value><c>true</c> if persistent; otherwise, <c>false</c>.</value>
        public override bool IsEntityPersistent => Instance.IsEntityPersistent;

        // **********************************************************************

        /// <summary>
        /// Gets if this entity is deleted.
        /// </summary>
        /// <value><c>true</c> if deleted; otherwise, <c>false</c>.</value>
        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        // **********************************************************************

        /// <summary>
        /// Gets the unique identity of the entity.
        /// </summary>
        /// <value>The Id of the entity.</value>
        [DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;

        // **********************************************************************

        /// <summary>
        /// Gets the version of the entity.
        /// </summary>
        /// <value>The version number of the entity.</value>
        [DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;

        // **********************************************************************

        /// <summary>
        /// Gets or sets the value of the IElement's Name attribute.
        /// </summary>
        /// <value>The name of the element.</value>
        [DomainElementInstanceProperty]
        public string Name { get => Instance.Name; set => Instance.Name = value; }

        // **********************************************************************

        /// <summary>
        /// Gets or sets the value of the IElement's StereoType.
        /// </summary>
        /// <value>The stereo type of the element.</value>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType { get => Instance.StereoType; set => Instance.StereoType = value; }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the AllProperties.
        /// </summary>
        /// <value>A read only collection with all properties.</value>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties => Instance.AllProperties;

        // **********************************************************************

        /// <summary>
        /// Add an item to the AllProperties field.
        /// </summary>
        /// <param name="item">The AllProperties element to be added.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            // Forwards straight to the wrapped entity. AllProperties is also read from Instance,
            // so its next read shows whatever the entity did with the added item.
            Instance.AddItemToAllProperties(item);
        }

        // **********************************************************************

        /// <summary>
        /// Removes an item from the AllProperties field.
        /// </summary>
        /// <param name="item">The AllProperties element to be removed.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            // Same forwarding as the add method. How an item that is not in the collection is
            // handled is decided by the wrapped entity, not here.
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion //Public properties

        #region Constructors
        /// <summary>
        /// Constructor with session and an instance as parameter.
        /// </summary>
        /// <param name="session">The current RIA session.</param>
        /// <param name="instance">The instance to be wrapped.</param>
        public GoalDiagram(RiaSession session, IAbstractDiagram instance)
        {
            // Session is checked before instance, so when both are null the exception names
            // session.
            if (session == null)
            {
                // The parameter name is a string literal and must be edited by hand if the
                // parameter is renamed.
                throw new ArgumentNullException("session");
            }

            // An existing entity is required on this path. To start a new diagram, use the
            // session-only constructor, which creates its own entity.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // The session is kept for the wrapper's lifetime. It is passed to every child wrapper
            // the navigation getters build and to every callback, so children built from this
            // diagram share its session.
            this.RiaSession = session;
            // Instance holds whatever EntityService.UnproxyEntity returns for this session and
            // argument, rather than the argument itself. Every member below reads through that
            // stored value.
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
        }

        // **********************************************************************

        /// <summary>
        /// Constructor taking a session as parameter.
        /// </summary>
        /// <param name="session">The current RIA session.</param>
        public GoalDiagram(RiaSession session)
        {
            // Only the session is required here, since the entity is created below rather than
            // passed in.
            if (session == null) { throw new ArgumentNullException("session"); }
            // Stored before the entity is created, so both constructors end with RiaSession and
            // Instance assigned.
            this.RiaSession = session;
            // A new diagram entity is created instead of being looked up. After this line Instance
            // is not null, which makes the Instance == null guards below return early only for
            // wrappers built by the other constructor.
            this.Instance = new IAbstractDiagram();

            // Tags the new entity with this class's full type name. This follows the same scheme
            // the getters below rely on when they pick children by comparing SubtypeName with a
            // full type name.
            Instance.SubtypeName = typeof(GoalDiagram).FullName;
        }

        #endregion //Constructors

        #region Navigation properties

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode")]
        public virtual IList<GoalNode> GoalNodes
        {
            // Builds a new list on every read, so the result is a snapshot. Adding to or removing
            // from it never changes the diagram, and two reads return different wrapper objects
            // for the same child entities.
            get
            {
                IList<GoalNode> result = new List<GoalNode>();
                // A null Instance yields an empty list rather than an exception, so callers can
                // always enumerate the result.
                if (Instance == null) { return result; }

                // OfType keeps only node elements, dropping edges and null entries. The
                // SubtypeName test is an exact, case-sensitive match with GoalNode's full type
                // name, so a node whose tag differs in any character is left out.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName == typeof(GoalNode).FullName);

                // Each match is wrapped with this diagram's session in ChildDiagramElements order.
                // With no matches the list stays empty.
                foreach (var t in typedCollection)
                    result.Add(new GoalNode(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the Owner navigation property.
        /// </summary>
        /// <value>The Owner.</value>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            // The conversion to IPackage is done by GetParentAs. This getter adds only the guard
            // that returns null when there is no Instance.
            get
            {
                if (Instance == null) { return null; }
                return Instance.GetParentAs<IPackage>();
            }

            // Writes the same Instance.Parent that ParentAsPattern writes, so assigning a package
            // here replaces a pattern parent, and the reverse.
            set
            {
                // Without an Instance the assignment is ignored without any error.
                if (Instance == null) { return; }
                // Null clears the parent outright. A non-null value is written only when there is
                // no current parent or the current one is not Equal to it, so assigning the same
                // package again writes nothing.
                if (value == null) { Instance.Parent = null; }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndLink")]
        public virtual IList<GoalAndLink> GoalAndLinks
        {
            // Same snapshot pattern as GoalNodes, but over edges: OfType<IAbstractDiagramEdge>
            // removes every node before the subtype test runs.
            get
            {
                IList<GoalAndLink> result = new List<GoalAndLink>();
                if (Instance == null) { return result; }

                // Only edges tagged with GoalAndLink's full name pass. Or, conflict, demand and
                // owns links live in the same collection and are each picked up by their own
                // property.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramEdge>()
                        .Where(p => p.SubtypeName == typeof(GoalAndLink).FullName);

                // Every wrapper gets this diagram's session. Reading the property twice gives two
                // separate GoalAndLink objects per edge.
                foreach (var t in typedCollection)
                    result.Add(new GoalAndLink(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink")]
        public virtual IList<GoalOrLink> GoalOrLinks
        {
            // Edge list for GoalOrLink, built exactly like GoalAndLinks but with a different
            // subtype name.
            get
            {
                IList<GoalOrLink> result = new List<GoalOrLink>();
                if (Instance == null) { return result; }

                // An edge can appear in only one of these link lists, because each compares
                // SubtypeName with a single distinct full type name.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramEdge>()
                        .Where(p => p.SubtypeName == typeof(GoalOrLink).FullName);

                foreach (var t in typedCollection)
                    result.Add(new GoalOrLink(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictLink")]
        public virtual IList<GoalConflictLink> GoalConflictLinks
        {
            // Edge list for GoalConflictLink. It returns empty when Instance is null and otherwise
            // follows ChildDiagramElements order.
            get
            {
                IList<GoalConflictLink> result = new List<GoalConflictLink>();
                if (Instance == null) { return result; }

                // Elements that are nodes, or edges with any other tag, are skipped without error.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramEdge>()
                        .Where(p => p.SubtypeName == typeof(GoalConflictLink).FullName);

                foreach (var t in typedCollection)
                    result.Add(new GoalConflictLink(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandLink")]
        public virtual IList<GoalDemandLink> GoalDemandLinks
        {
            // Edge list for GoalDemandLink, recomputed from ChildDiagramElements on each read.
            get
            {
                IList<GoalDemandLink> result = new List<GoalDemandLink>();
                if (Instance == null) { return result; }

                // Filtering happens lazily inside the foreach below, so the collection is walked
                // only once per read.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramEdge>()
                        .Where(p => p.SubtypeName == typeof(GoalDemandLink).FullName);

                foreach (var t in typedCollection)
                    result.Add(new GoalDemandLink(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode")]
        public virtual IList<StakeholderNode> StakeholderNodes
        {
            // Node list for StakeholderNode. It uses OfType<IAbstractDiagramNode>, so a
            // stakeholder element stored as an edge would not appear.
            get
            {
                IList<StakeholderNode> result = new List<StakeholderNode>();
                if (Instance == null) { return result; }

                // Exact subtype match with StakeholderNode's full type name. GoalNode and
                // StakeholderNode entries share ChildDiagramElements and are told apart only by
                // this tag.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName == typeof(StakeholderNode).FullName);

                foreach (var t in typedCollection)
                    result.Add(new StakeholderNode(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink")]
        public virtual IList<GoalOwnsLink> GoalOwnsLinks
        {
            // Edge list for GoalOwnsLink, built the same way as the other goal link lists.
            get
            {
                IList<GoalOwnsLink> result = new List<GoalOwnsLink>();
                if (Instance == null) { return result; }

                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramEdge>()
                        .Where(p => p.SubtypeName == typeof(GoalOwnsLink).FullName);

                foreach (var t in typedCollection)
                    result.Add(new GoalOwnsLink(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the Clients navigation property.
        /// </summary>
        /// <value>The Clients.</value>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference")]
        public virtual IList<GoalDiagramReference> GoalDiagramReferences
        {
            // Reads Instance.Clients instead of the child element collections. Only
            // IDomainDependency entries tagged as GoalDiagramReference are kept.
            get
            {
                IList<GoalDiagramReference> result = new List<GoalDiagramReference>();
                if (Instance == null) { return result; }

                // Clients entries of any other runtime type, or with another subtype name, are
                // dropped. An empty Clients collection gives an empty list.
                var typedCollection = Instance.Clients
                        .OfType<IDomainDependency>()
                        .Where(p => p.SubtypeName ==
                            typeof(GoalDiagramReference).FullName);

                // Each dependency is wrapped directly with this diagram's session.
                foreach (var t in typedCollection)
                    result.Add(new GoalDiagramReference(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink")]
        public virtual IList<IDomainEntityWrapper> GoalDeriveReqLinks
        {
            // Wrappers from other components are obtained by name through EntityService and
            // returned as IDomainEntityWrapper. Callers must cast if they need the concrete type.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                // The ?. operator folds a null Instance into a null collection, so both cases end
                // in the empty-list return on the next line.
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                // The subtype literal here and the one passed to GetWrapperInstance below are the
                // same text written twice. Editing one without the other would select elements
                // under one name and wrap them under another.
                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramEdge>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink");

                // Whatever EntityService.GetWrapperInstance returns for the name, the session and
                // the edge is added unchanged, in ChildDiagramElements order.
                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")]
        public virtual IList<IDomainEntityWrapper> RequirementNodes
        {
            // Node counterpart of GoalDeriveReqLinks: nodes from ChildDiagramElements tagged with
            // the requirement node type name, wrapped through EntityService.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                // OfType<IAbstractDiagramNode> means a requirement element stored as an edge is
                // never returned here, whatever its tag.
                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode");

                // The result holds IDomainEntityWrapper values, so nothing here checks that they
                // are of the named requirement type.
                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode", t));

                return result;
            }
        }

        // **********************************************************************

        #endregion //Navigation properties

        #region Public methods

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>An error message if fail, or string empty.</returns>
        public override string Validate()
        {
            // With no handler registered the result is String.Empty, which the summary treats as
            // success. A chain whose handlers all return empty or null also ends as String.Empty.
            if (ValidationMethod != null)
            {
                string result = String.Empty;
                // Invoking a multicast Func directly returns only the last handler's string, so
                // the chain is split with GetInvocationList and each handler is called in the
                // order it was added. If one throws, the exception leaves Validate and later
                // handlers do not run.
                foreach (Func<RiaSession, GoalDiagram, string> func in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GoalDiagram, string>>())
                {
                    // Every handler receives this wrapper's session and the wrapper itself, so
                    // handlers can inspect the entity through Instance or the navigation
                    // properties.
                    string message = func.Invoke(this.RiaSession, this);
                    // A newline is inserted only between two non-empty parts, and a null message
                    // adds nothing. For handlers returning "Name missing", "" and "Too long",
                    // result goes from "" to "Name missing", stays unchanged, then becomes "Name
                    // missing" + NewLine + "Too long". If the first returns "" and the second "X",
                    // the result is "X" with no leading newline.
                    result += (String.IsNullOrEmpty(result) || String.IsNullOrEmpty(message) ? "" : Environment.NewLine)
                        + message;
                }
                return result;
            }
            return String.Empty;
        }

        // **********************************************************************

        /// <summary>
        /// Gets the validation method to be called when Validate is called.
        /// </summary>
        public static Func<RiaSession, GoalDiagram, string> ValidationMethod
        {
            // Reads the current chain. The getter is public, but the setter is private, so outside
            // code changes the chain only through AddValidationMethod and RemoveValidationMethod.
            get => _validationMethod;
            // The new chain is stored with Interlocked.Exchange, and the previous value it returns
            // is discarded.
            private set => Interlocked.Exchange(ref _validationMethod, value);
        }

        // **********************************************************************

        /// <summary>
        /// Called when the entity is updated by an other user.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public override void EntityUpdated(string propertyName)
        {
            // The property is read once for the null test and again for the call. Handlers run in
            // registration order with this session, this wrapper and the property name, and an
            // exception from one stops the rest.
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }

        // **********************************************************************

        /// <summary>
        /// Gets the method to be called when the entity is updated by an other user.
        /// </summary>
        public static Action<RiaSession, GoalDiagram, string> UpdatedMethod
        {
            // Shared by all GoalDiagram instances, so a handler added once is called for updates
            // on every diagram wrapper of this type.
            get => _updatedMethod;
            // Only AddUpdatedMethod and RemoveUpdatedMethod assign this, through the private
            // setter.
            private set => Interlocked.Exchange(ref _updatedMethod, value);
        }

        // **********************************************************************

        /// <summary>
        /// Executes if the entity is deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            // Runs every registered deletion handler with this session and wrapper. Nothing
            // happens when the chain is null.
            if (DeletedMethod != null)
                DeletedMethod(this.RiaSession, this);
        }

        // **********************************************************************

        /// <summary>
        /// Gets the method to be called when the entity is deleted.
        /// </summary>
        public static Action<RiaSession, GoalDiagram> DeletedMethod
        {
            // Static like the other chains, so deletion handlers are not tied to any one diagram
            // or session.
            get => _deletedMethod;
            // Assigned only by AddDeletedMethod and RemoveDeletedMethod.
            private set => Interlocked.Exchange(ref _deletedMethod, value);
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the Clients navigation property.
        /// </summary>
        /// <value>The Clients.</value>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            // Reads Instance.Clients, like GoalDiagramReferences. It keeps IDomainDependency
            // entries tagged as ViewGroupReferenceItem and obtains their wrappers by name from
            // EntityService.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                // A null Instance or a null Clients collection both lead to the empty list
                // returned next.
                var dependsRelationShip = Instance?.Clients;
                if (dependsRelationShip == null) { return result; }

                // The subtype literal is repeated in the GetWrapperInstance call below, and both
                // copies must stay identical.
                var typedCollection = dependsRelationShip
                        .OfType<IDomainDependency>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem");

                // Every match is wrapped with this session and added in Clients order.
                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Adds a method to be called when Validate is called.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, GoalDiagram, string> validationMethod)
        {
            // Delegate.Combine returns the new handler alone when the chain is null and ignores a
            // null argument, so the first registration needs no special case. Adding the same
            // handler twice makes it run twice on each Validate and adds its message twice.
            ValidationMethod = (Func<RiaSession, GoalDiagram, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Removes a method to be called when Validate is called.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, GoalDiagram, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence and leaves the chain unchanged
            // when the handler is not registered. It returns null once the last handler goes.
            // Matching is by target and method, so pass the same delegate that was added.
            ValidationMethod = (Func<RiaSession, GoalDiagram, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Adds a method to be called when the entity is updated by an other user.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, GoalDiagram, string> updatedMethod)
        {
            // Same combine rules as AddValidationMethod. The added handler runs after those
            // already registered on every update notification of every GoalDiagram.
            UpdatedMethod = (Action<RiaSession, GoalDiagram, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Removes a method to be called when the entity is updated by an other user.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, GoalDiagram, string> updatedMethod)
        {
            // Removes the last registration of an equal delegate. Removing the only one leaves
            // UpdatedMethod null, so updates then do nothing here.
            UpdatedMethod = (Action<RiaSession, GoalDiagram, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Called when the entity is saved.
        /// </summary>
        public override void EntitySaved()
        {
            // Runs every registered save handler in order with this session and wrapper. With no
            // handlers, nothing happens.
            if (SavedMethod != null)
                SavedMethod(this.RiaSession, this);
        }

        // **********************************************************************

        /// <summary>
        /// The method to be called when the entity is saved.
        /// </summary>
        public static Action<RiaSession, GoalDiagram> SavedMethod
        {
            // Public getter over the shared backing field. The chain is the same for every
            // instance.
            get => _savedMethod;
            // Private setter, reached only through AddSavedMethod and RemoveSavedMethod.
            private set => Interlocked.Exchange(ref _savedMethod, value);
        }

        // **********************************************************************

        /// <summary>
        /// Adds a method to be called when the entity is saved.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, GoalDiagram> savedMethod)
        {
            // Combining with a null chain yields the handler itself, and combining a null handler
            // leaves the chain as it was.
            SavedMethod = (Action<RiaSession, GoalDiagram>)Delegate.Combine(SavedMethod, savedMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Removes a method to be called when the entity is saved.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, GoalDiagram> savedMethod)
        {
            // Delegate.Remove returns the unchanged chain when the handler was never added, so
            // removing twice is harmless.
            SavedMethod = (Action<RiaSession, GoalDiagram>)Delegate.Remove(SavedMethod, savedMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Adds a method to be called when the entity is deleted.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, GoalDiagram> deletedMethod)
        {
            // Appends to the deletion chain. Handlers run in the order they were added.
            DeletedMethod = (Action<RiaSession, GoalDiagram>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Removes a method to be called when the entity is deleted.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, GoalDiagram> deletedMethod)
        {
            // Removes the last matching deletion handler, and the chain becomes null when none are
            // left.
            DeletedMethod = (Action<RiaSession, GoalDiagram>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            // Edge list for ExplainsLink from ChildDiagramElements, with wrappers obtained by name
            // from EntityService as IDomainEntityWrapper.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                // Only edges whose SubtypeName equals the ExplainsLink type name exactly are kept.
                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramEdge>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink");

                // The same literal is passed to GetWrapperInstance, and the session passed is this
                // diagram's.
                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            // Node list for NoteNode. It returns empty when Instance or ChildDiagramElements is
            // null.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                // Notes stored as nodes with the exact NoteNode tag are kept, and every other
                // child element is skipped.
                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode");

                // Each match is handed to EntityService with the note node type name and this
                // session, and the result is added unchanged.
                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// The method to be called when the entity is regained its lifecycle.
        /// </summary>
        public static Action<RiaSession, GoalDiagram> EntityLifecycleUpdatedMethod
        {
            // Shared chain invoked by EntityLifecycleUpdated. It is null until a handler is added.
            get => _entityLifecycleUpdatedMethod;
            // Private setter, so only the add and remove methods below change it.
            private set => Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
        }

        // **********************************************************************

        /// <summary>
        /// Adds a method to be called when the entity is regained its lifecycle.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalDiagram> entityLifecycleUpdatedMethod)
        {
            // Uses the same combine rules as the other Add methods: null handlers are ignored, and
            // duplicates run once per registration.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalDiagram>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Removes a method to be called when the entity is regained its lifecycle.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalDiagram> entityLifecycleUpdatedMethod)
        {
            // Removes the last matching registration, and the chain becomes null when it was the
            // only one.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalDiagram>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        // **********************************************************************

        /// <summary>
        /// Executes when the entity regained its lifecycle.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Reads the chain for the null test and again for the call. Handlers receive this
            // session and this wrapper.
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
        }

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink")]
        public virtual IList<StakeholderCorrelationLink> StakeholderCorrelationLinks
        {
            // Edge list for StakeholderCorrelationLink, constructed directly from this namespace's
            // wrapper type with this session.
            get
            {
                IList<StakeholderCorrelationLink> result = new List<StakeholderCorrelationLink>();
                if (Instance == null) { return result; }

                // OfType<IAbstractDiagramEdge> followed by an exact subtype match. Stakeholder
                // nodes in the same collection are excluded by the type filter.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramEdge>()
                        .Where(p => p.SubtypeName == typeof(StakeholderCorrelationLink).FullName);

                foreach (var t in typedCollection)
                    result.Add(new StakeholderCorrelationLink(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Invokes if the entity is updated by an other user.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the same shared UpdatedMethod chain as EntityUpdated with this session, this
            // wrapper and the property name. The null-conditional call reads the chain once and
            // does nothing when it is null.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
        // **********************************************************************

        /// <summary>
        /// Gets the value of the Owner navigation property.
        /// </summary>
        /// <value>The Owner.</value>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            // Same Owner slot as Package, read through GetParentAs<Pattern> instead of
            // GetParentAs<IPackage>.
            get
            {
                if (Instance == null) { return null; }
                // The type conversion is done by GetParentAs. This getter adds only the null guard
                // on Instance.
                return Instance.GetParentAs<Pattern>();
            }

            // Writes the same Instance.Parent that Package writes, so assigning a pattern replaces
            // a package parent, and the reverse.
            set
            {
                if (Instance == null) { return; }
                // Null clears the parent. A non-null value is written only when it differs by
                // Equals from the current parent, so reassigning the same pattern writes nothing.
                if (value == null) { Instance.Parent = null; }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
            }
        }

        // **********************************************************************


        /// <summary>
        /// Gets the value of the SemanticElement navigation property.
        /// </summary>
        /// <value>The SemanticElement.</value>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual IElement DiagramContext
        {
            // Exposes the entity's SemanticElement as an IElement through GetSemanticElementAs. It
            // returns null when there is no Instance.
            get
            {
                if (Instance == null) { return null; }
                return Instance.GetSemanticElementAs<IElement>();
            }

            // Follows the same write rules as Package but targets SemanticElement, so it leaves
            // Parent untouched.
            set
            {
                if (Instance == null) { return; }
                // Null clears the semantic element. Any other value is written only when the
                // current one is null or not Equal to it.
                if (value == null) { Instance.SemanticElement = null; }
                else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                    Instance.SemanticElement = value;
            }
        }

        // **********************************************************************


        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
        {
            // Node list for RequirementDiagramNode from ChildDiagramElements, with wrappers
            // obtained by name from EntityService.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                // The subtype literal here must match the one passed to GetWrapperInstance below.
                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode");

                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
        {
            // Node list for RequirementBlockDiagramNode. It follows the same null handling and
            // by-name wrapping as the other requirement node lists.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                // Exact match on the block diagram node name. Internal block diagram nodes carry a
                // different name and appear in ChildReqInternalBlockDiagramNodes instead.
                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode");

                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements",
            "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
        {
            // Node list for RequirementPackageDiagramNode, recomputed from ChildDiagramElements on
            // each read.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode");

                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements",
            "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
        {
            // Node list for RequirementClassDiagramNode. An empty list results when the diagram
            // has no such children, or when Instance or its collection is null.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode");

                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
        {
            // Node list for RequirementUseCaseDiagramNode, wrapped through EntityService with this
            // session.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode");

                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
        {
            // Node list for RequirementInternalBlockDiagramNode, kept separate from
            // ChildReqBlockDiagramNodes by its distinct subtype name.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode");

                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", t));

                return result;
            }
        }

        // **********************************************************************


        /// <summary>
        /// Gets the value of the DiagramElements navigation property.
        /// </summary>
        /// <value>The DiagramElements.</value>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
        public virtual IList<GoalDiagramNode> GoalDiagramNodes
        {
            // Reads Instance.DiagramElements rather than ChildDiagramElements, unlike
            // ChildGoalDiagramNodes. The two properties can therefore return different sets even
            // though both select GoalDiagramNode by the same subtype name.
            get
            {
                IList<GoalDiagramNode> result = new List<GoalDiagramNode>();
                if (Instance == null) { return result; }

                // Only node elements tagged with GoalDiagramNode's full type name are kept from
                // DiagramElements.
                var typedCollection = Instance.DiagramElements
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName == typeof(GoalDiagramNode).FullName);

                foreach (var t in typedCollection)
                    result.Add(new GoalDiagramNode(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************

        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
        public virtual IList<GoalDiagramNode> ChildGoalDiagramNodes
        {
            // Counterpart of GoalDiagramNodes over ChildDiagramElements. It uses the same type
            // filter, subtype test and direct construction.
            get
            {
                IList<GoalDiagramNode> result = new List<GoalDiagramNode>();
                if (Instance == null) { return result; }

                // Exact match on GoalDiagramNode's full type name among the child elements.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName == typeof(GoalDiagramNode).FullName);

                foreach (var t in typedCollection)
                    result.Add(new GoalDiagramNode(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************


        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements",
            "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
        {
            // Node list for ActivityDiagramNode, obtained by name from EntityService and returned
            // as IDomainEntityWrapper.
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var diagramElement = Instance?.ChildDiagramElements;
                if (diagramElement == null) { return result; }

                // A null Instance or child collection has already returned empty above, so this
                // only filters existing children.
                var typedCollection = diagramElement
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName ==
                            "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode");

                foreach (var t in typedCollection)
                    result.Add(EntityService.GetWrapperInstance(RiaSession,
                        "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", t));

                return result;
            }
        }

        // **********************************************************************


        /// <summary>
        /// Gets the value of the ChildDiagramElements navigation property.
        /// </summary>
        /// <value>The ChildDiagramElements.</value>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
        public virtual IList<SystemContextDiagramNode> ChildSystemContextDiagramNodes
        {
            // Node list for SystemContextDiagramNode, constructed directly from this namespace's
            // wrapper type with this diagram's session.
            get
            {
                IList<SystemContextDiagramNode> result = new List<SystemContextDiagramNode>();
                if (Instance == null) { return result; }

                // OfType<IAbstractDiagramNode> plus an exact subtype match. Edges and differently
                // tagged nodes are skipped, and the list follows ChildDiagramElements order.
                var typedCollection = Instance.ChildDiagramElements
                        .OfType<IAbstractDiagramNode>()
                        .Where(p => p.SubtypeName == typeof(SystemContextDiagramNode).FullName);

                foreach (var t in typedCollection)
                    result.Add(new SystemContextDiagramNode(this.RiaSession, t));

                return result;
            }
        }

        // **********************************************************************



        #endregion //Public methods
    }
}
