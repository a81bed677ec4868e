/*
 * Wraps a diagram node entity (IAbstractDiagramNode) held in a RiaSession and exposes it as a
 * class-diagram node whose semantic element is an IClass and whose parent may be a ClassDiagram.
 * Most simple properties read or write the wrapped Instance directly. Each relationship property
 * walks the node's outgoing, incoming, joined or forked edges, keeps only those whose SubtypeName
 * equals one fixed fully qualified wrapper name, and wraps every match in a new wrapper object on
 * each read. Lifecycle hooks (validate, updated, saved, deleted, lifecycle updated) are static
 * multicast delegates shared by every ClassNode: the static Add/Remove methods combine or strip
 * handlers, and the override methods call them with this node's session and the node itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// The attribute ties this wrapper to the IAbstractDiagramNode entity type; nodes of that type
    /// are told apart by the SubtypeName string, which the session-only constructor stamps.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class ClassNode : AbstractDomainEntityWrapper
    {
        #region Constructors

        /// <summary>
        /// Wraps an existing node; both arguments are required and a null one throws before any
        /// state is set.
        /// </summary>
        public ClassNode(RiaSession session, IAbstractDiagramNode instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            // Instance is assigned the result of EntityService.UnproxyEntity for this session, not
            // the argument itself.
            Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        /// <summary>
        /// Creates a fresh node entity for a new class node instead of wrapping an existing one.
        /// </summary>
        public ClassNode(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new IAbstractDiagramNode();
            // Marks the new entity with this wrapper's full type name, in the same string form
            // that the getters here compare against SubtypeName to recognise diagrams and links.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode";
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Getter yields null when there is no Instance, otherwise the semantic element as an
        /// IClass via GetSemanticElementAs. Setter clears the element on null and writes only when
        /// the new value is not Equals to the current one, so assigning the same class again leaves
        /// the entity untouched.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual IClass Class
        {
            get
            {
                if (Instance == null)
                    return null;
                
                return Instance.GetSemanticElementAs<IClass>();
            }
            set
            {
                if (Instance == null)
                    return;
                if (value == null)
                    Instance.SemanticElement = null;
                else if (Instance.SemanticElement == null || !(Instance.SemanticElement.Equals(value)))
                    Instance.SemanticElement = value;
            }
        }
        /// <summary>
        /// Getter builds a new ClassDiagram wrapper on every read, but only when the parent is an
        /// IAbstractDiagram whose SubtypeName is the ClassDiagram name. Setter compares and stores
        /// value.Instance, the raw diagram entity, not the wrapper.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
        public virtual ClassDiagram ClassDiagram
        {
            get
            {
                if (Instance == null)
                    return null;
                var parent = Instance.GetParentAs<IAbstractDiagram>();
                // For example, a node whose parent is a diagram with any other SubtypeName still
                // has a parent, yet this getter returns null.
                return parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram" ? new ClassDiagram(RiaSession, parent) : null;
            }
            set
            {
                if (Instance == null)
                    return;
                if (value == null)
                    Instance.Parent = null;
                else if (Instance.Parent == null || !(Instance.Parent.Equals(value.Instance)))
                    Instance.Parent = value.Instance;
            }
        }
        /// <summary>
        /// Returns a newly built list on every read, so adding to or removing from it does not
        /// change the model; the list is empty when there is no Instance.
        /// </summary>
        public virtual IList<ClassAssociationLink> OutgoingClassAssociationLinks
        {
            get
            {
                IList<ClassAssociationLink> results = new List<ClassAssociationLink>();
                if (Instance == null)
                    return results;

                // The filter is an exact, case-sensitive string comparison on SubtypeName; edges
                // of other link kinds are skipped.
                foreach (var abstractDiagramEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink"))
                    results.Add(new ClassAssociationLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }

        /// <summary>
        /// Same as the outgoing form but over IncomingSimpleEdges, so it lists association links
        /// that end at this node.
        /// </summary>
        public virtual IList<ClassAssociationLink> IncomingClassAssociationLinks
        {
            get
            {
                IList<ClassAssociationLink> results = new List<ClassAssociationLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink"))
                    results.Add(new ClassAssociationLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }
        /// <summary>
        /// Hands back the raw wrapped entity rather than a wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Unlike Id and Version, these three state flags read Instance without a null check.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Assigned only in the constructors; the private setter keeps outside code from swapping
        /// the wrapped entity.
        /// </summary>
        public IAbstractDiagramNode Instance { get; private set; }
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Returns 0 when there is no Instance, instead of throwing.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get { return Instance != null ? Instance.Id : 0; }
        }

        /// <summary>
        /// Reads and writes Instance.Name directly with no null guard.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get{ return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// Read-only view; changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which pass straight to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            // Returns 0 when there is no Instance, like Id.
            get { return Instance != null ? Instance.Version : 0; }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Outgoing aggregation links, picked from OutgoingSimpleEdges by the ClassAggregationLink
        /// subtype name; a fresh list on each read.
        /// </summary>
        public virtual IList<ClassAggregationLink> OutgoingClassAggrLinks
        {
            get
            {
                IList<ClassAggregationLink> results = new List<ClassAggregationLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))
                    results.Add(new ClassAggregationLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }

        /// <summary>
        /// Incoming aggregation links, read from IncomingSimpleEdges with the same subtype test.
        /// </summary>
        public virtual IList<ClassAggregationLink> IncomingClassAggrLinks
        {
            get
            {
                IList<ClassAggregationLink> results = new List<ClassAggregationLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))
                    results.Add(new ClassAggregationLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }

        /// <summary>
        /// Outgoing generalisation links, matched on the ClassGeneralisationLink subtype name.
        /// </summary>
        public virtual IList<ClassGeneralisationLink> OutgoingClassGenLinks
        {
            get
            {
                IList<ClassGeneralisationLink> results = new List<ClassGeneralisationLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
                    results.Add(new ClassGeneralisationLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }

        /// <summary>
        /// Incoming generalisation links from IncomingSimpleEdges.
        /// </summary>
        public virtual IList<ClassGeneralisationLink> IncomingClassGenLinks
        {
            get
            {
                IList<ClassGeneralisationLink> results = new List<ClassGeneralisationLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
                    results.Add(new ClassGeneralisationLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }
        /// <summary>
        /// JoinedEdges is first narrowed with OfType to IAbstractDiagramEdge, so items of any other
        /// type are dropped before the SubtypeName test.
        /// </summary>
        public virtual IList<ClassAggregationLink> JoinedAggregationLinks
        {
            get
            {
                IList<ClassAggregationLink> results = new List<ClassAggregationLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.JoinedEdges.OfType<IAbstractDiagramEdge>()
                                                                        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))
                    results.Add(new ClassAggregationLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }
        /// <summary>
        /// ForkedEdges is narrowed to IAbstractUniqueEdgePart, and matches are wrapped as
        /// ClassAggregationUniquePart, not as whole aggregation links.
        /// </summary>
        public virtual IList<ClassAggregationUniquePart> ForkedAggregationLinks
        {
            get
            {
                IList<ClassAggregationUniquePart> results = new List<ClassAggregationUniquePart>();
                if (Instance == null)
                    return results;

                foreach (var abstractUniqueEdgePart in Instance.ForkedEdges.OfType<IAbstractUniqueEdgePart>()
                                                                        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart"))
                    results.Add(new ClassAggregationUniquePart(RiaSession, abstractUniqueEdgePart));

                return results;
            }
        }
        /// <summary>
        /// Same pattern as ForkedAggregationLinks, with the ClassGeneralisationUniquePart subtype
        /// and wrapper.
        /// </summary>
        public virtual IList<ClassGeneralisationUniquePart> ForkedClassGenLinks
        {
            get
            {
                IList<ClassGeneralisationUniquePart> results = new List<ClassGeneralisationUniquePart>();
                if (Instance == null)
                    return results;

                foreach (var abstractUniqueEdgePart in Instance.ForkedEdges.OfType<IAbstractUniqueEdgePart>()
                                                                        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart"))
                    results.Add(new ClassGeneralisationUniquePart(RiaSession, abstractUniqueEdgePart));

                return results;
            }
        }
        /// <summary>
        /// Outgoing depends links, matched on the ClassDependsRelationshipLink subtype name.
        /// </summary>
        public virtual IList<ClassDependsRelationshipLink> OutgoingDependsLinks
        {
            get
            {
                IList<ClassDependsRelationshipLink> results = new List<ClassDependsRelationshipLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink"))
                    results.Add(new ClassDependsRelationshipLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }

        /// <summary>
        /// Incoming depends links from IncomingSimpleEdges.
        /// </summary>
        public virtual IList<ClassDependsRelationshipLink> IncomingDependsLinks
        {
            get
            {
                IList<ClassDependsRelationshipLink> results = new List<ClassDependsRelationshipLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink"))
                    results.Add(new ClassDependsRelationshipLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }
        /// <summary>
        /// Generalisation links from JoinedEdges, after the same OfType narrowing as
        /// JoinedAggregationLinks.
        /// </summary>
        public virtual IList<ClassGeneralisationLink> JoinedClassGenLinks
        {
            get
            {
                IList<ClassGeneralisationLink> results = new List<ClassGeneralisationLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.JoinedEdges.OfType<IAbstractDiagramEdge>()
                                                                        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
                    results.Add(new ClassGeneralisationLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }
        /// <summary>
        /// Outgoing extends links, matched on the ClassExtendsRelationshipLink subtype name.
        /// </summary>
        public virtual IList<ClassExtendsRelationshipLink> OutgoingClassExtendsRelLinks
        {
            get
            {
                IList<ClassExtendsRelationshipLink> results = new List<ClassExtendsRelationshipLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink"))
                    results.Add(new ClassExtendsRelationshipLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }

        /// <summary>
        /// Incoming extends links from IncomingSimpleEdges.
        /// </summary>
        public virtual IList<ClassExtendsRelationshipLink> IncomingClassExtendsRelLinks
        {
            get
            {
                IList<ClassExtendsRelationshipLink> results = new List<ClassExtendsRelationshipLink>();
                if (Instance == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink"))
                    results.Add(new ClassExtendsRelationshipLink(RiaSession, abstractDiagramEdge));

                return results;
            }
        }
        /// <summary>
        /// Reads OutgoingSimpleEdges and builds each wrapper through
        /// EntityService.GetWrapperInstance from its type name instead of a constructor, so results
        /// are typed only as IDomainEntityWrapper. The null-conditional guard also returns an empty
        /// list when the edge collection itself is null.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> IncomingSatisfiesReqLinks
        {
            get
            {
                IList<IDomainEntityWrapper> results = new List<IDomainEntityWrapper>();
                if (Instance?.OutgoingSimpleEdges == null)
                    return results;

                foreach (var abstractDiagramEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink"))
                    results.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink", abstractDiagramEdge));

                return results;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Calls every registered validator in turn and joins their messages, because calling a
        /// multicast Func directly would return only the last handler's result; with no handlers it
        /// returns an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var result = string.Empty;
                // Each entry of the invocation list is cast back to the handler type so it can be
                // invoked with this node's session and the node.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ClassNode, string>>())
                {
                    // A newline goes in only when text has already been collected. Trace: handlers
                    // returning "", "A", "B" give "A" then "A", newline, "B"; but "A", "", "B"
                    // leave an empty line between A and B.
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method.Invoke(RiaSession, this);
                }
                return result;
            }
            
            return string.Empty;
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Static, so one handler chain serves every ClassNode in every session.
        /// </summary>
        private static Func<RiaSession, ClassNode, string> _validationMethod;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// The private setter means only AddValidationMethod and RemoveValidationMethod replace the
        /// chain; Interlocked.Exchange makes each single store atomic.
        /// </summary>
        public static Func<RiaSession, ClassNode, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Passes the changed property name to every registered updated handler; does nothing when
        /// none are registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Static store for the updated handler chain, shared by all ClassNode instances.
        /// </summary>
        private static Action<RiaSession, ClassNode, string> _updatedMethod;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Changed only through AddUpdatedMethod and RemoveUpdatedMethod.
        /// </summary>
        public static Action<RiaSession, ClassNode, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Runs the registered deleted handlers with this node; does nothing when there are none.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Static store for the deleted handler chain.
        /// </summary>
        private static Action<RiaSession, ClassNode> _deletedMethod;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Changed only through AddDeletedMethod and RemoveDeletedMethod.
        /// </summary>
        public static Action<RiaSession, ClassNode> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        #endregion Public Properties
#region Public Methods

        /// <summary>
        /// Delegate.Combine with no current chain yields just the new handler; adding the same
        /// handler twice makes it run twice per Validate.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ClassNode, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ClassNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching entry; once the last handler is removed the
        /// chain becomes null and Validate returns an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ClassNode, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ClassNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Appends to the shared updated chain, so the handler fires for every ClassNode, not only
        /// one instance.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ClassNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ClassNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removing a handler that was never added leaves the chain unchanged.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, ClassNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ClassNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the registered saved handlers with this node's session and the node itself.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Static store for the saved handler chain.
        /// </summary>
        private static Action<RiaSession, ClassNode> _savedMethod;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Changed only through AddSavedMethod and RemoveSavedMethod.
        /// </summary>
        public static Action<RiaSession, ClassNode> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Appends a handler to the shared saved chain.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ClassNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ClassNode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Strips the last matching occurrence from the saved chain.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, ClassNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ClassNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Appends a handler to the shared deleted chain used by EntityDeleted.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, ClassNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ClassNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Strips the last matching occurrence from the deleted chain.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, ClassNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ClassNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Static store for the lifecycle-updated handler chain.
        /// </summary>
        private static Action<RiaSession, ClassNode> _entityLifecycleUpdatedMethod;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Changed only through AddEntityLifecycleUpdatedMethod and
        /// RemoveEntityLifecycleUpdatedMethod.
        /// </summary>
        public static Action<RiaSession, ClassNode> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Appends a handler to the shared lifecycle-updated chain.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Strips the last matching occurrence from the lifecycle-updated chain.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs the lifecycle-updated handlers with this node; no property name is passed, unlike
        /// EntityUpdated.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Fires the same updated handler chain as EntityUpdated, using a null-conditional call
        /// instead of an explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        #endregion Public Methods
    }
}
