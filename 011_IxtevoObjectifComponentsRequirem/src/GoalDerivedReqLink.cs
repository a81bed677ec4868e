using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    #region Entity Wrapper

    /// <summary>
    /// Required to establish a relationship between a "Goal" and a "Requirement".
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IAbstractDiagramEdge))]
    public class GoalDerivedReqLink : AbstractDomainEntityWrapper
    {
        protected RiaSession RiaSession { get; private set; }


        /// <summary>
        /// Entity-Instance.
        /// </summary>
        public IAbstractDiagramEdge Instance { get; private set; }

        public override object GetInstance()
        {
            // Returns null for a wrapper whose instance is null; the entity-state properties below
            // do not guard against that and would throw.
            return this.Instance;
        }

        #region Instance properties, Entity

        public override bool IsEntityTransient
        {
            get
            {
                // No null check, unlike Id and Version, so calling this on a wrapper without an
                // instance throws a NullReferenceException.
                return this.Instance.IsEntityTransient;
            }
        }


        public override bool IsEntityPersistent
        {
            get
            {
                return this.Instance.IsEntityPersistent;
            }
        }


        public override bool IsEntityDeleted
        {
            get
            {
                return this.Instance.IsEntityDeleted;
            }
        }


        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // A wrapper without an instance reports 0 instead of throwing, so 0 is never a
                // real entity id here.
                if (this.Instance != null)
                {
                    return this.Instance.Id;
                }
                else
                {
                    return 0;
                }
            }
        }


        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                // Mirrors Id: a missing instance yields version 0.
                if (this.Instance != null)
                {
                    return this.Instance.Version;
                }
                else
                {
                    return 0;
                }
            }
        }


        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Name, StereoType and the property list pass straight through to the instance and
                // throw when it is null.
                return this.Instance.Name;
            }
            set
            {
                this.Instance.Name = value;
            }
        }


        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
            set
            {
                this.Instance.StereoType = value;
            }
        }


        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }


        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        #endregion

        [SubsetsAttribute(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp")]
        public virtual Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp GoalDeriveReqRshp
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }

                // The edge's semantic element is read as a dependency, and only one whose subtype
                // name matches the relationship wrapper is wrapped; any other dependency yields
                // null.
                IDomainDependency relInstance = this.Instance.GetSemanticElementAs<IDomainDependency>();

                if (relInstance != null && 
                    relInstance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp")
                {
                    // A new wrapper is created on every read, so two reads never return the same
                    // object and callers must compare by Id or instance.
                    return new GoalDerivedReqRshp(RiaSession, relInstance);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    // Clearing goes through the IDiagramElement view of the instance; if the
                    // instance does not implement it, the cast yields null and the assignment
                    // throws.
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement myRelInstance = Instance;
                    myRelInstance.SemanticElement = null;
                }
                else if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value.Instance))
                {
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement myRelInstance = Instance;
                    // A value whose instance is not an IElement is stored as null, which silently
                    // detaches the relationship.
                    myRelInstance.SemanticElement = value.Instance;
                }
            }
        }


        public virtual Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode SourceNode
        {
            get
            {
                // Get the instance of the source node of the relation
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement myProxy = this.Instance == null ? null : this.Instance.Source as Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;

                if (myProxy == null)
                {
                    return null;
                }

                // Get the instance in case the value is a proxy
                Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode sourceInstance = myProxy as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
                // When the source is not a diagram node it is loaded by Id from the session, which
                // resolves a proxy into the full node.
                if (sourceInstance == null)
                {
                    sourceInstance = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(this.RiaSession, myProxy.Id);
                }

                // Only nodes whose subtype name is the requirement node type are wrapped; any
                // other source kind yields null.
                if (sourceInstance != null && 
                sourceInstance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
                {
                    return new RequirementNode(RiaSession, sourceInstance);
                }

                return null;
            }
            set
            {
                // Instance == null means that this wrapper is only a template
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Source = null;
                }
                else if (this.Instance.Source == null || !this.Instance.Source.Equals(value.Instance))
                {
                    // A node whose instance is not an IDiagramElement is stored as null.
                    this.Instance.Source = value.Instance;
                }
            }
        }


        #region Additional Methods

        /// <summary>
        /// Initializes a new instance of the GoalDerivedReqLink class.
        /// </summary>
        /// <param name="session">Session.</param>
        /// <param name="instance">Entity-Instance.</param>
        public GoalDerivedReqLink(RiaSession session, IAbstractDiagramEdge instance)
        {
            if (session == null) throw new global::System.ArgumentNullException("session");
            if (instance == null) throw new global::System.ArgumentNullException("instance");

            this.RiaSession = session;
            // The stored instance is the unproxied entity, so later reads of its fields act on the
            // real edge rather than a proxy.
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }


        /// <summary>
        /// The Diagram this DiagramNode belongs to.
        ///      
        /// Required, see 'GoalNode'.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper GoalDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }

                Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement parentInstance =
                    this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();

                // The parent is only returned when its subtype is the goal diagram; an edge placed
                // in any other diagram reports null.
                if (parentInstance?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
                {
                    // The wrapper is resolved by type name through the entity service, so this
                    // class needs no compile-time reference to the goal diagram wrapper.
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", parentInstance);
                }

                return null;
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    // Clearing the diagram detaches the edge from its parent and returns before
                    // the comparison below.
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || 
                    !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
                {
                    // A value whose instance is not an IDiagramElement sets the parent to null.
                    this.Instance.Parent = value.GetInstance() as IDiagramElement;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the GoalDerivedReqLink class.
        /// </summary>
        /// <param name="session">Session.</param>
        public GoalDerivedReqLink(RiaSession session) 
        {
            if (session == null) throw new global::System.ArgumentNullException("session");

            this.RiaSession = session;
            // A fresh, unsaved edge is created and tagged with this wrapper's subtype name; the
            // type-checking getters of other wrappers rely on that exact string.
            this.Instance = new IAbstractDiagramEdge();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink";
        }


        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper TargetNode
        {
            get
            {
                // Get the instance value as it is.
                IDiagramElement myProxy = this.Instance == null ? null : this.Instance.Target;

                if (myProxy == null)
                {
                    return null;
                }

                // Target is already an IDiagramElement and was checked for null above, so the
                // query by Id below never runs.
                IDiagramElement targetInstance = myProxy;
                if (targetInstance == null)
                {
                    targetInstance = EntityService.QueryEntity<IDiagramElement>(this.RiaSession, myProxy.Id);
                }

                // Only targets whose subtype is the goal node are wrapped; a target of any other
                // type yields null.
                if (targetInstance?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode", targetInstance);
                }

                return null;
            }
            set
            {
                // Instance == null means that this wrapper is only a template
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Target = null;
                }
                else if (this.Instance.Target == null || !this.Instance.Target.Equals(value.GetInstance() as IDiagramElement))
                {
                    this.Instance.Target = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion

        #region Validation

        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;

                // Every registered validator runs in registration order, each receiving this link.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GoalDerivedReqLink, string>>())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : global::System.Environment.NewLine) + method(RiaSession, this);
                }

                return message;
            }
            else
            {
                // An empty string means the link is valid.
                return string.Empty;
            }
        }


        /// <summary>
        /// Gets the delegate-method of Validate.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <value>The validation method.</value>
        public static Func<RiaSession, GoalDerivedReqLink, string> ValidationMethod {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Registration swaps the whole delegate atomically, but Add and Remove read then
                // write, so concurrent registrations can lose one another.
                global::System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        private static Func<RiaSession, GoalDerivedReqLink, string> _validationMethod;

        #endregion

        #region Updated-Event

        /// <summary>
        /// Is raised, when the wrapper-instance is created and existing.
        /// </summary>
        /// <param name="propertyName">Name of a property.</param>
        public override void EntityUpdated(string propertyName)
        {
            // The field is read twice, so a concurrent removal between the check and the call can
            // leave null to invoke.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }


        /// <summary>
        /// Gets the delegate-method of EntityUpdated.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this, string: propertyName).
        /// </summary>
        /// <value>The updated method.</value>
        public static Action<RiaSession, GoalDerivedReqLink, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                global::System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        private static Action<RiaSession, GoalDerivedReqLink, string> _updatedMethod;

        #endregion

        #region Deleted-Event

        /// <summary>
        /// Is raised, when the wrapper-instance is deleted and not longer existing.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }


        /// <summary>
        /// Gets the delegate-method of EntityDeleted.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <value>The deleted method.</value>
        public static Action<RiaSession, GoalDerivedReqLink> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                global::System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }

        }
        private static Action<RiaSession, GoalDerivedReqLink> _deletedMethod;

        #endregion

        #region Saved-Event

        /// <summary>
        /// Is raised, when the wrapper-instance is saved and existing.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }


        /// <summary>
        /// Gets the delegate-method of EntitySaved.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <value>The SavedMethod-method.</value>
        public static Action<RiaSession, GoalDerivedReqLink> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                global::System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }

        }
        private static Action<RiaSession, GoalDerivedReqLink> _savedMethod;

        #endregion

        #region Lifecycle-Event

        /// <summary>
        /// Gets the delegate-method of EntityLifecycleUpdated.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <value>The lifecycle-update method.</value>
        public static Action<RiaSession, GoalDerivedReqLink> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                global::System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        private static Action<RiaSession, GoalDerivedReqLink> _entityLifecycleUpdatedMethod;

        #endregion

        #region Delegate for static methods

        /// <summary>
        /// Sets the given method to the ValidationMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <param name="validationMethod">A method to add.</param>
        public static void AddValidationMethod(Func<RiaSession, GoalDerivedReqLink, string> validationMethod)
        {
            // Combining with a null current value just yields the new method; combining null
            // leaves the list unchanged.
            ValidationMethod = (Func<RiaSession, GoalDerivedReqLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }


        /// <summary>
        /// Removes the given method from the ValidationMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <param name="validationMethod">A method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, GoalDerivedReqLink, string> validationMethod)
        {
            // Removes the last matching registration; removing the only method leaves null, which
            // Validate treats as no validation.
            ValidationMethod = (Func<RiaSession, GoalDerivedReqLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }


        /// <summary>
        /// Sets the given method to the UpdatedMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this, string: propertyName).
        /// </summary>
        /// <param name="updatedMethod">A method to add.</param>
        public static void AddUpdatedMethod(Action<RiaSession, GoalDerivedReqLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, GoalDerivedReqLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }


        /// <summary>
        /// Removes the given method from the UpdatedMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this, string: propertyName).
        /// </summary>
        /// <param name="updatedMethod">A method to remove.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, GoalDerivedReqLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, GoalDerivedReqLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }


        /// <summary>
        /// Sets the given method to the SavedMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <param name="savedMethod">A method to add.</param>
        public static void AddSavedMethod(Action<RiaSession, GoalDerivedReqLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, GoalDerivedReqLink>)Delegate.Combine(SavedMethod, savedMethod);
        }


        /// <summary>
        /// Removes the given method from the SavedMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <param name="savedMethod">A method to remove.</param>
        public static void RemoveSavedMethod(Action<RiaSession, GoalDerivedReqLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, GoalDerivedReqLink>)Delegate.Remove(SavedMethod, savedMethod);
        }


        /// <summary>
        /// Sets the given method to the DeletedMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <param name="deletedMethod">A method to add.</param>
        public static void AddDeletedMethod(Action<RiaSession, GoalDerivedReqLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, GoalDerivedReqLink>)Delegate.Combine(DeletedMethod, deletedMethod);
        }


        /// <summary>
        /// Removes the given method from the DeletedMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <param name="deletedMethod">A method to remove.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, GoalDerivedReqLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, GoalDerivedReqLink>)Delegate.Remove(DeletedMethod, deletedMethod);
        }


        /// <summary>
        /// Sets the given method to the EntityLifecycleUpdatedMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">A method to add.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalDerivedReqLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalDerivedReqLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }


        /// <summary>
        /// Removes the given method from the EntityLifecycleUpdatedMethod-method.
        /// 
        /// Method-arguments are (Ixtevo.RiaFramework.RiaServices.RiaSession: session, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink: this).
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">A method to remove.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalDerivedReqLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalDerivedReqLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        #endregion

        /// <summary>
        /// Is raised, when the entity is added (committed) or removed (reverted)
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }


        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Same effect as EntityUpdated, but reads the delegate only once through the
            // null-conditional call.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }

    #endregion
}
