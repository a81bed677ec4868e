/*
 * Wraps one diagram entity held in a RiaSession and exposes typed views over it. Scalar properties
 * such as Name, StereoType, Package and DiagramContext read and write the wrapped entity directly.
 * Each collection getter walks ChildDiagramElements, DiagramElements, Clients or Servers, keeps
 * only elements whose SubtypeName equals a fixed type-name string, and wraps each match in a new
 * wrapper. Some wrappers are constructed directly; others are created by name through
 * EntityService.GetWrapperInstance. The Validate, update, delete, save and lifecycle hooks run
 * static multicast delegate chains that every ClassDiagram shares, and these chains are built with
 * the Add and Remove methods.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// DomainEntityWrapper names IAbstractDiagram, which is the entity type held in Instance.
    /// </summary>
    [AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
    [DomainEntityWrapper(typeof(IAbstractDiagram))]
    public class ClassDiagram : AbstractDomainEntityWrapper
    {
        #region Private Static Fields

        /// <summary>
        /// These static delegate chains belong to the type, not to one instance, so a handler added
        /// once runs for every ClassDiagram in every session. A null field means no handler is
        /// registered. Each field is written only through its property's private setter.
        /// </summary>
        private static Func<RiaSession, ClassDiagram, string> _validationMethod;
        /// <summary>
        /// The handler chain for EntityUpdated and InvokeUpdatedMethods. Each handler also receives
        /// the name of the changed property.
        /// </summary>
        private static Action<RiaSession, ClassDiagram, string> _updatedMethod;
        /// <summary>
        /// The handler chain for EntityDeleted.
        /// </summary>
        private static Action<RiaSession, ClassDiagram> _deletedMethod;
        /// <summary>
        /// The handler chain for EntitySaved.
        /// </summary>
        private static Action<RiaSession, ClassDiagram> _savedMethod;
        /// <summary>
        /// The handler chain for EntityLifecycleUpdated.
        /// </summary>
        private static Action<RiaSession, ClassDiagram> _entityLifecycleUpdatedMethod;
        #endregion

        #region Protected Properties

        /// <summary>
        /// Set once in a constructor. The collection getters pass it to each wrapper they create,
        /// and the hooks pass it as the first argument to every handler.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Both constructors assign this. Many getters below check it for null and then return a
        /// default or an empty list instead of throwing.
        /// </summary>
        public IAbstractDiagram Instance { get; private set; }

        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                // With no wrapped entity, Id reports 0 rather than throwing.
                if (Instance != null)
                {
                    return Instance.Id;
                }

                return 0;
            }
        }

        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                // Same fallback as Id: Version is 0 when nothing is wrapped.
                if (Instance != null)
                {
                    return Instance.Version;
                }

                return 0;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructs an instance of class ClassDiagram wrapper for IAbstractDiagram.
        /// </summary>
        /// <param name="session">The RiaSession this wrapper instance belongs to.</param>
        /// <param name="instance">The instance of IAbstractDiagram to wrap.</param>
        public ClassDiagram(RiaSession session, IAbstractDiagram instance)
        {
            // The session is checked first, so if both arguments are null the exception names
            // session.
            if (session == null) { throw new ArgumentNullException(nameof(session)); }
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
            RiaSession = session;
            // Stores whatever EntityService.UnproxyEntity returns for the given entity. Code that
            // later compares Instance with the original argument should not assume they are the
            // same reference.
            Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance); 
        }

        /// <summary>
        /// Constructs an instance of class ClassDiagram wrapper for IAbstractDiagram.
        /// </summary>
        /// <param name="session">The RiaSession this wrapper instance belongs to.</param>
        public ClassDiagram(RiaSession session)
        {
            if (session == null) { throw new ArgumentNullException(nameof(session)); }
            RiaSession = session;
            // Creates a fresh entity for a diagram that does not exist yet. Id and Version then
            // read whatever that new entity reports.
            Instance = new IAbstractDiagram();
            // This string must stay the full name of this wrapper type. The getters in this class
            // select elements by exact SubtypeName matches on strings of the same form, so a
            // changed value would no longer be picked up by filters that look for this type.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram";
        }

        #endregion

        #region Properties
        /// <summary>
        ///  Property to get/set IAbstractDiagram.Owner .<br></br>Maps to IAbstractDiagram.Owner of type IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.Owner))]
        public virtual IPackage Package
        {
            // Package, ParentAsPattern and the Subsets attributes all use the single Parent/Owner
            // slot, so setting one of these replaces the other.
            get
            {
                if (Instance == null)
                {
                    return default(IPackage);
                }

                // Returns the parent as seen through GetParentAs with IPackage as the type
                // argument. What that yields for a parent of another type depends on GetParentAs.
                return Instance.GetParentAs<IPackage>();
            }
            set
            {
                // Writes are silently dropped when nothing is wrapped.
                if (Instance == null)
                {
                    return;
                }

                // Assigning null clears the parent outright.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                // The null test comes first so that Equals is never called on a null Parent. An
                // equal value skips the write, so re-assigning the current package does not go
                // through the Parent setter again.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode", })]
        public virtual IList<ClassNode> ClassNodes
        {
            // Each read builds a new list of new wrapper objects. Adding to or removing from the
            // returned list does not change the diagram, and two reads do not return the same
            // wrapper references.
            get
            {
                var result = new List<ClassNode>();
                if (Instance == null)
                {
                    return result;
                }

                // OfType keeps only node elements before the exact, case-sensitive SubtypeName
                // comparison. For example, an edge carrying the ClassNode subtype string is
                // excluded because it is not an IAbstractDiagramNode.
                foreach (var t in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode"))
                {
                    result.Add(new ClassNode(RiaSession, t));
                }

                return result;
            }
        }
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink", })]
        public virtual IList<ClassAssociationLink> ClassAssociationLinks
        {
            // Same filter-and-wrap pattern as ClassNodes, but over edge elements carrying the
            // association-link subtype.
            get
            {
                var result = new List<ClassAssociationLink>();
                if (Instance == null)
                {
                    return result;
                }

                // Only IAbstractDiagramEdge elements are considered, so nodes never appear here
                // whatever their SubtypeName.
                foreach (var t in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink"))
                {
                    result.Add(new ClassAssociationLink(RiaSession, t));
                }

                return result;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the instance wrapped by this entity wrapper.
        /// <returns>See method for return type.</returns>
        /// </summary>
        public override object GetInstance()
        {
            // Hands back the wrapped entity itself, typed as object.
            return Instance;
        }
        #endregion

        #region Properties
        /// <summary>
        /// These three state flags are read straight from Instance, with no null guard, unlike Id
        /// and Version.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            { 
                return Instance.IsEntityTransient; 
            }
        }
        public override bool IsEntityPersistent
        {
            get
            { 
                return Instance.IsEntityPersistent; 
            }
        }
        public override bool IsEntityDeleted
        {
            get
            { 
                return Instance.IsEntityDeleted; 
            }
        }
        #endregion

        #region Properties

        /// <summary>
        ///  Property to get/set IAbstractDiagram.Name .<br></br>Maps to IAbstractDiagram.Name of type String.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name
        {
            // Name is a direct pass-through with no null guard on Instance. A null or empty name
            // is stored as given.
            get
            {
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Property to get/set IAbstractDiagram.StereoType .<br></br>Maps to IAbstractDiagram.StereoType of type IStereoType.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            // StereoType is a direct pass-through to the entity, with no equality check before the
            // write.
            get
            {
                return Instance.StereoType;
            }
            set
            {
                Instance.StereoType = value;
            }
        }
        #endregion

        #region Collections
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.AllProperties .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.AllProperties))]
        public ReadOnlyCollection<IProperty> AllProperties => Instance.AllProperties;

        /// <summary>
        ///  Method to add an instance to the collection IAbstractDiagram.AllProperties .<br></br> Maps to IElement.AllProperties
        /// </summary>
        /// <param name="item">Instance of IElement to add to the collection Element.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            // Forwards to the entity unchanged. Any rules for duplicates or null items are those
            // of the entity's own method.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        ///  Method to remove an instance from the collection IAbstractDiagram.AllProperties .<br></br> Maps to IElement.AllProperties
        /// </summary>
        /// <param name="item">Instance of IElement to remove from the collection Element.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            // Forwards to the entity's removal method. The result of removing an item that is not
            // present is decided there.
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink", })]
        public virtual IList<ClassAggregationLink> ClassAggregationLinks
        {
            // Filters edge elements for the aggregation-link subtype and wraps each one in a new
            // ClassAggregationLink.
            get
            {
                var result = new List<ClassAggregationLink>();
                if (Instance == null)
                {
                    return result;
                }

                foreach (var t in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))
                {
                    result.Add(new ClassAggregationLink(RiaSession, t));
                }

                return result;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.DiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.DiagramElements), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", })]
        public virtual IList<RequirementClassDiagramNode> ReqClassDiagramNodes
        {
            // Reads DiagramElements, whereas ChildReqClassDiagramNodes further down applies the
            // same subtype filter to ChildDiagramElements. The two properties draw from different
            // source collections.
            get
            {
                var result = new List<RequirementClassDiagramNode>();
                if (Instance == null)
                {
                    return result;
                }

                // Only node elements whose SubtypeName is exactly the RequirementClassDiagramNode
                // string are wrapped.
                foreach (var t in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
                {
                    result.Add(new RequirementClassDiagramNode(RiaSession, t));
                }

                return result;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink", })]
        public virtual IList<ClassGeneralisationLink> ClassGeneralisationLinks
        {
            // Filters edges for the generalisation-link subtype and wraps each match in a new
            // ClassGeneralisationLink.
            get
            {
                var result = new List<ClassGeneralisationLink>();
                if (Instance == null)
                {
                    return result;
                }

                foreach (var t in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
                {
                    result.Add(new ClassGeneralisationLink(RiaSession, t));
                }

                return result;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink", })]
        public virtual IList<ClassDependsRelationshipLink> DependsLinks
        {
            // Filters edges for the depends-relationship subtype. The property name is shorter
            // than the wrapper type it returns.
            get
            {
                var result = new List<ClassDependsRelationshipLink>();
                if (Instance == null)
                {
                    return result;
                }

                foreach (var t in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink"))
                {
                    result.Add(new ClassDependsRelationshipLink(RiaSession, t));
                }

                return result;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink", })]
        public virtual IList<ClassExtendsRelationshipLink> ClassExtendsRelationshipLinks
        {
            // Filters edges for the extends-relationship subtype and wraps each match in a new
            // ClassExtendsRelationshipLink.
            get
            {
                var result = new List<ClassExtendsRelationshipLink>();
                if (Instance == null)
                {
                    return result;
                }

                foreach (var t in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink"))
                {
                    result.Add(new ClassExtendsRelationshipLink(RiaSession, t));
                }

                return result;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.Clients .<br></br>Collection type of IDependsRelationship.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.Clients), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference", })]
        public virtual IList<ClassDiagramReference> ClassDiagramReferences
        {
            // Reads the Clients dependencies of the diagram, not its diagram elements, and keeps
            // those with the ClassDiagramReference subtype.
            get
            {
                var result = new List<ClassDiagramReference>();
                if (Instance == null)
                {
                    return result;
                }

                // OfType keeps IDomainDependency entries before the subtype check, so other kinds
                // of client are skipped.
                foreach (var t in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference"))
                {
                    result.Add(new ClassDiagramReference(RiaSession, t));
                }

                return result;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink", })]
        public virtual IList<IDomainEntityWrapper> SatisfiesReqLinks
        {
            // The null-conditional read returns an empty list both when Instance is null and when
            // the collection itself is null. The getters that read Instance.ChildDiagramElements
            // directly guard only the first case.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                // The result type is IDomainEntityWrapper because the wrapper class is named here
                // only by a string.
                foreach (var t in childDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink"))
                {
                    // The lookup name passed here is the same string used in the filter above, and
                    // the two must be kept identical. What GetWrapperInstance returns for a name
                    // it cannot resolve is decided by EntityService.
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode", })]
        public virtual IList<IDomainEntityWrapper> RequirementNodes
        {
            // Same name-based wrapping as SatisfiesReqLinks, applied to node elements with the
            // RequirementNode subtype.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IElement.Servers .<br></br>Collection type of IDependsRelationship.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.Servers), new string[] { "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship", })]
        public virtual IList<IDomainEntityWrapper> RefinesReqRship
        {
            // Reads Servers, the other direction of dependencies from Clients, and keeps entries
            // with the RefinesReqRship subtype.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var serversReadOnlyCollection = Instance?.Servers;
                if (serversReadOnlyCollection == null)
                {
                    return result;
                }

                // Only IDomainDependency entries are considered. The matching string is reused as
                // the wrapper name on the next line.
                foreach (var t in serversReadOnlyCollection.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship", t));
                }

                return result;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Validates this instance by calling every registered validation method.<br></br>Each Func uses a session and a ClassDiagram as input parameters and must return a string describing the validation error (or return string.Empty if no validation error exists). 
        /// </summary>
        public override string Validate()
        {
            // Each handler's result is appended, with a newline before it only once the running
            // result is non-empty. With handlers returning "", "x" and "y" in that order, the
            // result goes from "" to "" to "x" to "x" + newline + "y". If the handlers return "x"
            // then "", the result is "x" followed by a newline. An exception in any handler stops
            // the loop and propagates.
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Calling each delegate in the invocation list separately gathers every handler's
                // message. Invoking the multicast delegate directly would keep only the last
                // handler's return value. The list is taken once per call, in the order the
                // handlers were added.
                foreach(Func<RiaSession, ClassDiagram, string> func in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ClassDiagram, string>>())
                {
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + func(RiaSession, this);
                }
                return result;
            }

            // With no handlers registered the entity counts as valid, signalled by an empty
            // string.
            return string.Empty;
        }

        /// <summary>
        /// The validation methods that are called by the <see cref="AbstractDomainEntityWrapper.Validate"/> method.
        /// </summary>
        public static Func<RiaSession, ClassDiagram, string> ValidationMethod
        {
            // The getter returns the current chain as stored. The setter is private, so the chain
            // changes only through AddValidationMethod and RemoveValidationMethod.
            get
            {
                return _validationMethod;
            }
            private set
            {
                 // Replaces the stored chain with Interlocked.Exchange. The previous value is
                 // discarded.
                 System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        /// <summary>
        /// Method to handle changes to this entity instance.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // Invokes the whole chain as one multicast call, so handlers run in the order they
            // were added. An exception in one handler prevents the later handlers from running.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// The methods run when the instance is updated.
        /// </summary>
        public static Action<RiaSession, ClassDiagram, string> UpdatedMethod
        {
            // Read by both EntityUpdated and InvokeUpdatedMethods, so those two entry points run
            // the same handlers.
            get
            {
                return _updatedMethod;
            }
            private set
            {
                 System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        /// <summary>
        /// Method to handle deletion of this entity instance.
        /// </summary>
        public override void EntityDeleted()
        {
            // Runs every deletion handler with this wrapper's session and the wrapper itself.
            // Nothing runs when the chain is null.
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// The methods run when the instance is deleted.
        /// </summary>
        public static Action<RiaSession, ClassDiagram> DeletedMethod
        {
            // Private setter; changed only through AddDeletedMethod and RemoveDeletedMethod.
            get
            {
                return _deletedMethod;
            }
            private set
            {
                 System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IElement.Clients .<br></br>Collection type of IDependsRelationship.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.Clients), new string[] { "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", })]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            // Reads Clients, like ClassDiagramReferences, but keeps the ViewGroupReferenceItem
            // subtype and resolves its wrapper by name through EntityService.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var clientsReadOnlyCollection = Instance?.Clients;
                if (clientsReadOnlyCollection == null)
                {
                    return result;
                }

                // Entries that are not IDomainDependency, or whose SubtypeName differs in any
                // character, are left out.
                foreach (var t in clientsReadOnlyCollection.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", t));
                }

                return result;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Adds a validation method to the list that will be used to validate instances of the ClassDiagram wrapper.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<RiaSession, ClassDiagram, string> validationMethod)
        {
            // Delegate.Combine treats a null chain as empty, so the first registration simply
            // becomes the chain. Adding the same delegate twice makes it run twice, and Validate
            // then collects its message twice.
            ValidationMethod = (Func<RiaSession, ClassDiagram, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validation method from the list that will be used to validate instances of the ClassDiagram wrapper.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<RiaSession, ClassDiagram, string> validationMethod)
        {
            // Delegate.Remove takes out the last occurrence of the given delegate. Removing one
            // that is not registered leaves the chain unchanged, and removing the only handler
            // sets the chain back to null.
            ValidationMethod = (Func<RiaSession, ClassDiagram, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Adds a method to run when the instance is updated.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<RiaSession, ClassDiagram, string> updatedMethod)
        {
            // Uses the same Combine rules as AddValidationMethod. The new handler runs after those
            // already registered.
            UpdatedMethod = (Action<RiaSession, ClassDiagram, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes a method to run when the instance is updated.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ClassDiagram, string> updatedMethod)
        {
            // Uses the same Remove rules as RemoveValidationMethod. The last matching occurrence
            // is removed.
            UpdatedMethod = (Action<RiaSession, ClassDiagram, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Method to be called after entities have been saved successfully
        /// </summary>
        public override void EntitySaved()
        {
            // Runs every save handler as one multicast call. Nothing runs when the chain is null.
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// The methods run when the instance is saved.
        /// </summary>
        public static Action<RiaSession, ClassDiagram> SavedMethod
        {
            // Private setter; changed only through AddSavedMethod and RemoveSavedMethod.
            get
            {
                return _savedMethod;
            }
            private set
            {
                 System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        /// <summary>
        /// Adds a method to run when the instance is saved.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<RiaSession, ClassDiagram> savedMethod)
        {
            // Appends to the save chain. A null chain is treated as empty.
            SavedMethod = (Action<RiaSession, ClassDiagram>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a method to run when the instance is saved.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<RiaSession, ClassDiagram> savedMethod)
        {
            // Removes the last occurrence of the handler from the save chain. A handler that is
            // not registered leaves the chain unchanged.
            SavedMethod = (Action<RiaSession, ClassDiagram>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Adds a method to run when the instance is deleted.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<RiaSession, ClassDiagram> deletedMethod)
        {
            // Appends to the deletion chain. Duplicates are kept and run once per registration.
            DeletedMethod = (Action<RiaSession, ClassDiagram>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a method to run when the instance is deleted.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<RiaSession, ClassDiagram> deletedMethod)
        {
            // Removes the last matching deletion handler. Removing the only handler sets the chain
            // to null.
            DeletedMethod = (Action<RiaSession, ClassDiagram>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

        #region Properties
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", })]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            // Filters edge elements for the ExplainsLink subtype and resolves each wrapper by
            // name, so the result is typed only as IDomainEntityWrapper.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", })]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            // Filters node elements for the NoteNode subtype and resolves each wrapper by name
            // through EntityService.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", t));
                }

                return result;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// The methods run when the status of the entity instance changes.
        /// </summary>
        public static Action<RiaSession, ClassDiagram> EntityLifecycleUpdatedMethod
        {
            // The getter returns the stored chain. The private setter lets only the Add and Remove
            // methods below change it.
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                 System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        /// <summary>
        /// Adds a method to run when entity instance status changes.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"></param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassDiagram> entityLifecycleUpdatedMethod)
        {
            // Appends to the lifecycle chain using the same Combine rules as the other hooks.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassDiagram>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes a method to run when entity instance status changes.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"></param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassDiagram> entityLifecycleUpdatedMethod)
        {
            // Removes the last occurrence of the handler from the lifecycle chain. An unknown
            // handler leaves the chain unchanged.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassDiagram>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Method to handle status change to entity instance. 
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Runs the lifecycle chain with no property name, unlike the update hooks.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Method to invoke the updated methods that are associated with this wrapper.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Reads UpdatedMethod once and invokes it if it is non-null. The handlers are the same
            // ones EntityUpdated runs.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        #endregion

        #region Properties
        /// <summary>
        ///  Property to get/set IAbstractDiagram.Owner .<br></br>Maps to IAbstractDiagram.Owner of type IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.Owner))]
        public virtual Pattern ParentAsPattern
        {
            // Uses the same Parent slot as Package, so a diagram whose parent is a Pattern is read
            // here, and assigning a Pattern replaces any package parent.
            get
            {
                if (Instance == null)
                {
                    return default(Pattern);
                }

                return Instance.GetParentAs<Pattern>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                // Checks Parent for null before calling Equals, and skips the write when the value
                // is unchanged, exactly as the Package setter does.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
        /// <summary>
        ///  Property to get/set IAbstractDiagram.SemanticElement .<br></br>Maps to IAbstractDiagram.SemanticElement of type IElement.
        /// </summary>
        [Subsets(typeof(IDiagramElement), nameof(IAbstractDiagram.SemanticElement))]
        public virtual IElement DiagramContext
        {
            // Maps to SemanticElement rather than Parent, so setting it does not affect Package or
            // ParentAsPattern.
            get
            {
                if (Instance == null)
                {
                    return default(IElement);
                }

                return Instance.GetSemanticElementAs<IElement>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.SemanticElement = null;
                    return;
                }
                // Null is handled separately above. The write happens only when the current
                // SemanticElement is null or not equal to the new value.
                if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                {
                    Instance.SemanticElement = value;
                }
            }
        }

        #endregion

        #region Collections
        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", })]
        public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
        {
            // Node elements with the RequirementDiagramNode subtype, wrapped by name through
            // EntityService.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode", })]
        public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
        {
            // Node elements with the RequirementBlockDiagramNode subtype, resolved by name because
            // that wrapper is named here only by a string.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", })]
        public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
        {
            // Node elements with the RequirementPackageDiagramNode subtype, resolved by name
            // through EntityService.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", })]
        public virtual IList<RequirementClassDiagramNode> ChildReqClassDiagramNodes
        {
            // Uses the same subtype string as ReqClassDiagramNodes but reads ChildDiagramElements,
            // and builds the wrapper directly because its type is available here.
            get
            {
                var result = new List<RequirementClassDiagramNode>();
                if (Instance == null)
                {
                    return result;
                }

                foreach (var t in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
                {
                    result.Add(new RequirementClassDiagramNode(RiaSession, t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", })]
        public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
        {
            // Node elements with the RequirementUseCaseDiagramNode subtype, resolved by name
            // through EntityService.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", })]
        public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
        {
            // Node elements with the RequirementInternalBlockDiagramNode subtype, resolved by
            // name.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode", })]
        public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            // Node elements with the GoalDiagramNode subtype. The string must match character for
            // character, including its namespace segment.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", })]
        public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
        {
            // Node elements with the ActivityDiagramNode subtype, wrapped by name through
            // EntityService.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", t));
                }

                return result;
            }
        }

        /// <summary>
        ///  Property to only get collection .<br></br>Maps to IAbstractDiagram.ChildDiagramElements .<br></br>Collection type of IElement.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IAbstractDiagram.ChildDiagramElements), new string[] { "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode", })]
        public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            // Node elements with the SystemContextDiagramNode subtype. This uses the same
            // namespace prefix in the string as ChildGoalDiagramNodes.
            get
            {
                var result = new List<IDomainEntityWrapper>();

                var childDiagramElements = Instance?.ChildDiagramElements;
                if (childDiagramElements == null)
                {
                    return result;
                }

                foreach (var t in childDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode", t));
                }

                return result;
            }
        }

        #endregion
    }
}
