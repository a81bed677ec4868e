using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    /// <summary>
    /// DomainEntityWrapper that represents the class UseCaseNode.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class UseCaseNode : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Protected field that holds the session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The IAbstractDiagramNode object wrapped in this class.
        /// </summary>
        public IAbstractDiagramNode Instance { get; private set; }

        /// <summary>
        /// The id of the instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            // Reads as 0 when there is no instance.
            get { return Instance == null ? 0 : Instance.Id; }
        }

        /// <summary>
        /// The version of the instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            // Reads as 0 when there is no instance.
            get { return Instance == null ? 0 : Instance.Version; }
        }

        /// <summary>
        /// Constructor. Takes an RiaSession and an IAbstractDiagramNode instance to wrap.
        /// </summary>
        /// <param name="session">The RiaSession.</param>
        /// <param name="instance">The IAbstractDiagramNode instance to be wrapped.</param>
        public UseCaseNode(RiaSession session, IAbstractDiagramNode instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            // Unwrap any proxy so that Instance is the concrete entity. The Equals checks and
            // Parent assignments below compare against this object.
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        /// <summary>
        /// Constructor. Takes an RiaSession and nothing more.
        /// </summary>
        /// <param name="session">The RiaSession.</param>
        public UseCaseNode(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;
            // A new entity is always created here. Together with the null checks in the other
            // constructor, this means Instance is never null once a wrapper exists.
            this.Instance = new IAbstractDiagramNode();
            // Other wrappers pick out use-case nodes by this exact subtype string, the same way
            // the link getters below filter edges. It must stay identical to those filters.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode";
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has IUseCase.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual IUseCase UseCase
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                return this.Instance.GetSemanticElementAs<IUseCase>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    // Setting null detaches the node from its use case.
                    this.Instance.SemanticElement = null;
                }
                else if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value))
                {
                    // The cast uses "as". A value that is not an IElement is stored as null, which
                    // clears the link.
                    this.Instance.SemanticElement = value;
                }
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseDiagram.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
        public virtual UseCaseDiagram UseCaseDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var parent = this.Instance.GetParentAs<IAbstractDiagram>();
                if (parent != null)
                {
                    // Only a parent whose SubtypeName marks it as a use-case diagram is returned.
                    // A node parented by any other kind of diagram reads as null even though
                    // Parent is set.
                    if (parent.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                    {
                        // A fresh wrapper is built on every read, so compare results by their
                        // Instance rather than by reference.
                        return new UseCaseDiagram(this.RiaSession, parent);
                    }
                }

                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    // Setting null detaches the node from its diagram.
                    this.Instance.Parent = null;
                }
                else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                {
                    this.Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// Get a reference to the wrapped instance so that it can be used in LAQS.
        /// </summary>
        /// <returns>The instance.</returns>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// True when the entity is transient (not saved yet), otherwise false.
        /// </summary>
        public override bool IsEntityTransient
        {
            // No null check here. This relies on both constructors always setting Instance.
            get { return this.Instance.IsEntityTransient; }
        }

        /// <summary>
        /// True when the entity is persistent (saved), otherwise false.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// True when the entity is deleted, otherwise false.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Property accessor for the fact type UseCaseNode has Name.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            // Reads and writes go straight to the wrapped entity, with no change notification.
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }

        /// <summary>
        /// Property accessor for the fact type UseCaseNode has StereoType.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }

        /// <summary>
        /// Wrapper for property getter n-ary based on relationship UseCaseNode has Property.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            // Returns the entity's own read-only view. Use the Add and Remove methods below to
            // change it.
            get { return this.Instance.AllProperties; }
        }

        /// <summary>
        /// Wrapper for property adder n-ary PropertyOfDiagramElement = false.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Wrapper for property remover n-ary PropertyOfDiagramElement = false.
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseCommunicatesLink.
        /// </summary>
        public virtual IList<UseCaseCommunicatesLink> UseCaseCommunicatesLinks
        {
            get
            {
                // A new list is built on each read. Adding to or removing from it does not change
                // the model, and it is empty when there is no instance or no matching edge.
                IList<UseCaseCommunicatesLink> retVal = new List<UseCaseCommunicatesLink>();
                if (Instance == null)
                {
                    return retVal;
                }

                // Incoming edges whose SubtypeName marks them as communicates links. Edges of any
                // other subtype are ignored.
                foreach (var o in
                    from p in this.Instance.IncomingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink"
                    select p)
                {
                    retVal.Add(new UseCaseCommunicatesLink(this.RiaSession, o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseGeneralizationLink.
        /// </summary>
        public virtual IList<UseCaseGeneralizationLink> OutgoingGeneralizationLinks
        {
            get
            {
                IList<UseCaseGeneralizationLink> retVal = new List<UseCaseGeneralizationLink>();
                if (Instance == null)
                {
                    return retVal;
                }

                // Outgoing edges: this node is the source of the generalization.
                foreach (var o in
                    from p in this.Instance.OutgoingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink"
                    select p)
                {
                    retVal.Add(new UseCaseGeneralizationLink(this.RiaSession, o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseGeneralizationLink.
        /// </summary>
        public virtual IList<UseCaseGeneralizationLink> IncomingGeneralizationLinks
        {
            get
            {
                IList<UseCaseGeneralizationLink> retVal = new List<UseCaseGeneralizationLink>();
                if (Instance == null)
                {
                    return retVal;
                }

                // Incoming edges: this node is the target of the generalization.
                foreach (var o in
                    from p in this.Instance.IncomingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink"
                    select p)
                {
                    retVal.Add(new UseCaseGeneralizationLink(this.RiaSession, o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseExtendsLink.
        /// </summary>
        public virtual IList<UseCaseExtendsLink> OutgoingExtendsLinks
        {
            get
            {
                IList<UseCaseExtendsLink> retVal = new List<UseCaseExtendsLink>();
                if (Instance == null)
                {
                    return retVal;
                }

                // Outgoing edges: this node is the source of the extends link.
                foreach (var o in
                    from p in this.Instance.OutgoingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink"
                    select p)
                {
                    retVal.Add(new UseCaseExtendsLink(this.RiaSession, o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseIncludesLink.
        /// </summary>
        public virtual IList<UseCaseIncludesLink> OutgoingIncludesLinks
        {
            get
            {
                IList<UseCaseIncludesLink> retVal = new List<UseCaseIncludesLink>();
                if (Instance == null)
                {
                    return retVal;
                }

                // Outgoing edges: this node is the source of the includes link.
                foreach (var o in
                    from p in this.Instance.OutgoingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink"
                    select p)
                {
                    retVal.Add(new UseCaseIncludesLink(this.RiaSession, o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseExtendsLink.
        /// </summary>
        public virtual IList<UseCaseExtendsLink> IncomingExtendsLinks
        {
            get
            {
                IList<UseCaseExtendsLink> retVal = new List<UseCaseExtendsLink>();
                if (Instance == null)
                {
                    return retVal;
                }

                // Incoming edges: this node is the target of the extends link.
                foreach (var o in
                    from p in this.Instance.IncomingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink"
                    select p)
                {
                    retVal.Add(new UseCaseExtendsLink(this.RiaSession, o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseIncludesLink.
        /// </summary>
        public virtual IList<UseCaseIncludesLink> IncomingIncludesLinks
        {
            get
            {
                IList<UseCaseIncludesLink> retVal = new List<UseCaseIncludesLink>();
                if (Instance == null)
                {
                    return retVal;
                }

                // Incoming edges: this node is the target of the includes link.
                foreach (var o in
                    from p in this.Instance.IncomingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink"
                    select p)
                {
                    retVal.Add(new UseCaseIncludesLink(this.RiaSession, o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the fact type UseCaseNode has ExtensionPointsVisible.
        /// </summary>
        [DomainElementProperty]
        public bool ExtensionPointsVisible
        {
            get
            {
                var retVal = false;
                // Only the first property named "ExtensionPointsVisible" is read.
                var tmp = this.Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "ExtensionPointsVisible");
                // A missing property, or one whose stored value is null, reads as false.
                if (tmp != null)
                {
                    if (tmp.ValueAsBool.HasValue)
                    {
                        retVal = tmp.ValueAsBool.Value;
                    }
                }
                return retVal;
            }
            set
            {
                var tmp = this.Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "ExtensionPointsVisible");
                if (tmp == null)
                {
                    // No property exists yet, so one is created and bound to this diagram element
                    // through DiagramElement.
                    tmp = new IDiagramElementProperty();
                    tmp.PropertyName = "ExtensionPointsVisible";
                    tmp.DiagramElement = this.Instance;
                    tmp.ValueAsBool = value;
                    // In this branch subscribers are notified and the node is touched even when
                    // value is false. The early return keeps this from happening a second time
                    // below.
                    this.EntityUpdated("ExtensionPointsVisible");
                    this.Instance.Touch();
                    return;
                }
                // This is a nullable comparison, so a stored null differs from both true and false
                // and gets overwritten.
                if (tmp.ValueAsBool != value)
                {
                    tmp.ValueAsBool = value;
                    // Notify subscribers before touching the entity, matching the creation branch
                    // above.
                    this.EntityUpdated("ExtensionPointsVisible");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has PersonaScenSpecializeUseCaseLink.
        /// </summary>
        public virtual IList<PersonaScenSpecializeUseCaseLink> PersonaScenSpecializeUseCaseLinks
        {
            get
            {
                IList<PersonaScenSpecializeUseCaseLink> retVal = new List<PersonaScenSpecializeUseCaseLink>();
                if (Instance == null)
                {
                    return retVal;
                }

                // Only incoming edges are considered, so this node is always the target of these
                // links.
                foreach (var o in
                    from p in this.Instance.IncomingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink"
                    select p)
                {
                    retVal.Add(new PersonaScenSpecializeUseCaseLink(this.RiaSession, o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseSatisfiesReqLink.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> UseCaseSatisfiesReqLinks
        {
            get
            {
                IList<IDomainEntityWrapper> retVal = new List<IDomainEntityWrapper>();
                // A null instance or a null edge collection both yield an empty list.
                var outgoingSimpleEdges = this.Instance?.OutgoingSimpleEdges;
                if (outgoingSimpleEdges == null)
                {
                    return retVal;
                }

                foreach (var o in
                    from p in outgoingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink"
                    select p)
                {
                    // The wrapper type is resolved by name through EntityService, so the result is
                    // typed only as IDomainEntityWrapper.
                    retVal.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink", o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has UseCaseDerivedReqLink.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> UseCaseDerivedReqLinks
        {
            get
            {
                IList<IDomainEntityWrapper> retVal = new List<IDomainEntityWrapper>();
                var incomingSimpleEdges = this.Instance?.IncomingSimpleEdges;
                if (incomingSimpleEdges == null)
                {
                    return retVal;
                }

                foreach (var o in
                    from p in incomingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink"
                    select p)
                {
                    // Resolved by name like the satisfies links above, but taken from incoming
                    // edges.
                    retVal.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink", o));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Validate the current state of this wrapped instance. All rules must
        /// provide an non-empty string that includes a reference to the object
        /// that is not compliant with the specified business rules.
        /// </summary>
        /// <returns>a string describing the violations found, or in case of no violations string.Empty.</returns>
        public override string Validate()
        {
            // With no rules registered, validation always passes with string.Empty.
            if (ValidationMethod != null)
            {
                string retVal = string.Empty;
                // Each rule in the invocation list is called on its own. Invoking the combined
                // Func directly would return only the last rule's message.
                foreach (var vm in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UseCaseNode, string>>())
                {
                    // The messages are joined with a line break between them.
                    retVal += (string.IsNullOrEmpty(retVal) ? "" : System.Environment.NewLine) + vm(this.RiaSession, this);
                }

                return retVal;
            }
            return string.Empty;
        }
        private static Func<RiaSession, UseCaseNode, string> _validationMethod;

        /// <summary>
        /// The ValidationMethod that is called from the Validate method.
        /// </summary>
        public static Func<RiaSession, UseCaseNode, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The delegate reference is swapped atomically, so a concurrent reader sees either
                // the old list or the new one. These handlers are static and shared by every
                // UseCaseNode.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Add a delegate call to the validation method.
        /// </summary>
        /// <param name="validationMethod">The method to add.</param>
        public static void AddValidationMethod(Func<RiaSession, UseCaseNode, string> validationMethod)
        {
            // Combine with a null current value simply yields the added delegate. Adding the same
            // method twice makes it run twice.
            ValidationMethod = (Func<RiaSession, UseCaseNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove a delegate call to the validation method.
        /// </summary>
        /// <param name="validationMethod">The method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, UseCaseNode, string> validationMethod)
        {
            // Remove drops the last matching occurrence. Removing the only handler leaves null,
            // which turns Validate back into a no-op.
            ValidationMethod = (Func<RiaSession, UseCaseNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Send property changed events for this wrapped instance. The propertyName
        /// parameter specifies which property has changed - if no one subscribes
        /// to the changed event, this method should do nothing.
        /// </summary>
        /// <param name="propertyName">the name of the property that has changed.</param>
        public override void EntityUpdated(string propertyName)
        {
            // With no subscriber, nothing happens.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
        private static Action<RiaSession, UseCaseNode, string> _updatedMethod;

        /// <summary>
        /// The UpdatedMethod that is called from the EntityUpdated method.
        /// </summary>
        public static Action<RiaSession, UseCaseNode, string> UpdatedMethod
        {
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
        /// Tell the wrapped instance that it is deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            // With no subscriber, nothing happens.
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }
        private static Action<RiaSession, UseCaseNode> _deletedMethod;

        /// <summary>
        /// The DeletedMethod that is called from the EntityDeleted method.
        /// </summary>
        public static Action<RiaSession, UseCaseNode> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Add a delegate call to the updated method.
        /// </summary>
        /// <param name="updatedMethod">The method to add.</param>
        public static void AddUpdatedMethod(Action<RiaSession, UseCaseNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UseCaseNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Remove a delegate call to the updated method.
        /// </summary>
        /// <param name="updatedMethod">The method to remove.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, UseCaseNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UseCaseNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Tell the wrapped instance that it is saved.
        /// </summary>
        public override void EntitySaved()
        {
            // With no subscriber, nothing happens.
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }
        private static Action<RiaSession, UseCaseNode> _savedMethod;

        /// <summary>
        /// The SavedMethod that is called from the EntitySaved method.
        /// </summary>
        public static Action<RiaSession, UseCaseNode> SavedMethod
        {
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
        /// Add a delegate call to the saved method.
        /// </summary>
        /// <param name="savedMethod">The method to add.</param>
        public static void AddSavedMethod(Action<RiaSession, UseCaseNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UseCaseNode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Remove a delegate call to the saved method.
        /// </summary>
        /// <param name="savedMethod">The method to remove.</param>
        public static void RemoveSavedMethod(Action<RiaSession, UseCaseNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UseCaseNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Add a delegate call to the deleted method.
        /// </summary>
        /// <param name="deletedMethod">The method to add.</param>
        public static void AddDeletedMethod(Action<RiaSession, UseCaseNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UseCaseNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Remove a delegate call to the deleted method.
        /// </summary>
        /// <param name="deletedMethod">The method to remove.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, UseCaseNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UseCaseNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Property accessor for the subset property UseCaseNode has TestCaseVerifyUseCaseLink.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> TestCaseVerifyUseCaseLinks
        {
            get
            {
                IList<IDomainEntityWrapper> retVal = new List<IDomainEntityWrapper>();
                var incomingSimpleEdges = this.Instance?.IncomingSimpleEdges;
                if (incomingSimpleEdges == null)
                {
                    return retVal;
                }

                foreach (var o in
                    from p in incomingSimpleEdges
                    where p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"
                    select p)
                {
                    // Resolved by name through EntityService and taken from incoming edges, so
                    // this node is the target.
                    retVal.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink", o));
                }
                return retVal;
            }
        }
        private static Action<RiaSession, UseCaseNode> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The EntityLifecycleUpdatedMethod that is called from the EntityLifecycleUpdated method.
        /// </summary>
        public static Action<RiaSession, UseCaseNode> EntityLifecycleUpdatedMethod
        {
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
        /// Add a delegate call to the entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to add.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Remove a delegate call to the entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to remove.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Send entity lifecycle updated events for this wrapped instance.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // With no subscriber, nothing happens.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Same effect as EntityUpdated, written with a null-conditional call.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
