using System;
using System.Linq;
using System.Threading;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
    /// <summary>
    /// Registers this class as the wrapper for IAbstractDiagramEdge entities, so the framework can
    /// pick it when it wraps such an edge.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IAbstractDiagramEdge))]
    public class TestCaseControlLink : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The callback slots are static, so every handler added here runs for every
        /// TestCaseControlLink in every session; a handler that is never removed keeps running for
        /// all later instances.
        /// </summary>
        private static Func<RiaSession, TestCaseControlLink, string> _validationMethod;
        private static Action<RiaSession, TestCaseControlLink, string> _updatedMethod;
        private static Action<RiaSession, TestCaseControlLink> _savedMethod;
        private static Action<RiaSession, TestCaseControlLink> _deletedMethod;
        private static Action<RiaSession, TestCaseControlLink> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets the RiaSession
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the wrapped instance.
        /// </summary>
        /// <value>The instance.</value>
        public IAbstractDiagramEdge Instance { get; private set; }

        /// <summary>
        /// Gets the wrapped instance.
        /// </summary>
        /// <returns>The wrapped instance as an object.</returns>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Gets a value indicating whether wrapped IElement is in "transient" LifeCyleState.
        /// </summary>
        /// <returns>True, if the entity is transient</returns>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>
        /// Gets a value indicating whether wrapped IElement is in "persistent" LifeCyleState.
        /// </summary>
        /// <returns>True, if the entity is persistent</returns>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether wrapped IElement is in "deleted" LifeCyleState.
        /// </summary>
        /// <returns>True, if the entity is deleted</returns>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        #region Standard Properties

        /// <summary>
        /// Gets the <see cref="IElement.Id"/> property of the wrapped instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                return Instance != null ? Instance.Id : 0;
            }
        }

        /// <summary>
        /// Gets the <see cref="IElement.Version"/> property of the wrapped instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : 0;
            }
        }

        #endregion Standard Properties

        #region Validation

        /// <summary>
        /// Gets or sets the method that is being invoked as part of the wrapped instance's validation process.
        /// </summary>
        public static Func<RiaSession, TestCaseControlLink, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange makes the field write atomic, but the read in += and -= is
            // separate, so two threads adding handlers at once can still lose one of them.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Adds a method that is being invoked as part of the wrapped instance's validation process.
        /// Please don't forget to remove this assigned method by using the RemoveValidationMethod(Func&lt;RiaSession, TestCaseControlLink, string) method.
        /// </summary>
        /// <param name="validationMethod">validation method to be assigned. Takes a RiaSession and the Wrapper as parameter and must return a string</param>
        public static void AddValidationMethod(Func<RiaSession, TestCaseControlLink, string> validationMethod)
        {
            // Delegate combination appends the handler to the end of the invocation list, so
            // validators run in the order they were added; adding the same handler twice makes it
            // run twice.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a method that is being invoked as part of the wrapped instance's validation process.
        /// </summary>
        /// <param name="validationMethod">method to be removed. Takes a RiaSession and the Wrapper as parameter and must return a string</param>
        public static void RemoveValidationMethod(Func<RiaSession, TestCaseControlLink, string> validationMethod)
        {
            // Removing takes off the last matching occurrence only; removing a handler that was
            // never added leaves the list unchanged, and removing the last one sets the slot back
            // to null.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Method that is being invoked as part of the wrapped instance's validation process.
        /// </summary>
        /// <returns>The collected validation messages or an empty string</returns>
        public override string Validate()
        {
            #pragma warning restore 1591

            // With no validators registered the result is an empty string, which is the same
            // result as all validators passing.
            if (ValidationMethod != null)
            {
                string validMessages = string.Empty;

                // Each validator is called through the invocation list on its own; invoking the
                // combined delegate directly would return only the last validator's string.
                foreach (Func<RiaSession, TestCaseControlLink, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, TestCaseControlLink, string>>())
                {
                    // A newline is put in front of a result only when the text gathered so far is
                    // not empty, so empty results at the start add nothing. An empty result after
                    // a non-empty one still adds a trailing newline. For results "", "A", "" the
                    // text is "A" followed by a newline.
                    validMessages += (string.IsNullOrEmpty(validMessages) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
                }

                return validMessages;
            }

            return string.Empty;
        }

        #endregion Validation

        #region EntityUpdated

        /// <summary>
        /// Gets or sets the method that is being invoked as part of the wrapped instance's property changed event.
        /// </summary>
        public static Action<RiaSession, TestCaseControlLink, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        #pragma warning disable 1591
        /// <summary>
        /// Method that is being invoked as part of the wrapped instance's property changed event.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            #pragma warning restore 1591

            // The combined delegate calls every registered handler in order; an exception in one
            // handler stops the handlers after it.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Invokes all methods that has to be executed if this enity is updated.
        /// </summary>
        /// <param name="propertyName">Name of the updated property</param>
        #pragma warning disable 1591
        public override void InvokeUpdatedMethods(string propertyName)
        {
            #pragma warning restore 1591

            // Same effect as EntityUpdated; the ?. reads the field once, so a handler removed
            // between the check and the call cannot cause a null call.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        /// <summary>
        /// Adds a method that is being invoked as part of the wrapped instance's property changed event.
        /// Please don't forget to remove this assigned method by using the RemoveUpdatedMethod(Action&lt;RiaSession, TestCaseControlLink, string) method.
        /// </summary>
        /// <param name="updatedMethod">updated method to be assigned. Takes a RiaSession and the Wrapper as parameter</param>
        public static void AddUpdatedMethod(Action<RiaSession, TestCaseControlLink, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes a method that is being invoked as part of the wrapped instance's property changed event.
        /// </summary>
        /// <param name="updatedMethod">method to be removed. Takes a RiaSession and the Wrapper as parameter</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, TestCaseControlLink, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        #endregion EntityUpdated

        #region Saved

        /// <summary>
        /// Gets or sets the method that is being invoked as part of the wrapped instance's saved event.
        /// </summary>
        public static Action<RiaSession, TestCaseControlLink> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Method that is being invoked as part of the wrapped instance's saved event.
        /// </summary>
        public override void EntitySaved()
        {
            // The property is read twice, once in the check and once in the call, so a concurrent
            // removal of the last handler between the two reads could leave the call on null.
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Adds a method that is being invoked as part of the wrapped instance's saved event.
        /// Please don't forget to remove this assigned method by using the RemoveSavedMethod(Action&lt;RiaSession, TestCaseControlLink&gt;) method.
        /// </summary>
        /// <param name="savedMethod">saved method to be assigned. Takes a RiaSession and the Wrapper as parameter</param>
        public static void AddSavedMethod(Action<RiaSession, TestCaseControlLink> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a method that is being invoked as part of the wrapped instance's saved event.
        /// </summary>
        /// <param name="savedMethod">method to be removed. Takes a RiaSession and the Wrapper as parameter</param>
        public static void RemoveSavedMethod(Action<RiaSession, TestCaseControlLink> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        #endregion Saved

        #region Deleted

        /// <summary>
        /// Gets or sets the method that is being invoked as part of the wrapped instance's deleted event.
        /// </summary>
        public static Action<RiaSession, TestCaseControlLink> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Method that is being invoked as part of the wrapped instance's deleted event.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Adds a method that is being invoked as part of the wrapped instance's deleted event.
        /// Please don't forget to remove this assigned method by using the RemoveDeletedMethod(Action&lt;RiaSession, TestCaseControlLink&gt;) method.
        /// </summary>
        /// <param name="deletedMethod">deleted method to be assigned. Takes a RiaSession and the Wrapper as parameter</param>
        public static void AddDeletedMethod(Action<RiaSession, TestCaseControlLink> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a method that is being invoked as part of the wrapped instance's deleted event.
        /// </summary>
        /// <param name="deletedMethod">method to be removed. Takes a RiaSession and the Wrapper as parameter</param>
        public static void RemoveDeletedMethod(Action<RiaSession, TestCaseControlLink> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        #endregion Deleted

        #region EntityLifecycleUpdated

        /// <summary>
        /// Gets or sets the method that is being invoked as part of the wrapped instance's LifecycleState updated event.
        /// </summary>
        public static Action<RiaSession, TestCaseControlLink> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds a method that is being invoked as part of the wrapped instance's LifecycleState updated event.
        /// Please don't forget to remove this assigned method by using the RemoveEntityLifecycleUpdatedMethod(Action&lt;RiaSession, TestCaseControlLink&gt;) method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">entity lifecycle updated method to be assigned. Takes a RiaSession and the Wrapper as parameter</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseControlLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes a method that is being invoked as part of the wrapped instance's LifecycleState updated event.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">method to be removed. Takes a RiaSession and the Wrapper as parameter</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseControlLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Method that is being invoked as part of the wrapped instance's LifecycleState updated event.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                // All lifecycle handlers get the same session and wrapper, in the order they were
                // added.
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        #endregion EntityLifecycleUpdated

        #region Poperties of DomainElement

        /// <summary>
        /// Returns the "Name" property of the wrapped instance
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }

        /// <summary>
        /// Returns the "StereoType" of the wrapped instance
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return Instance.StereoType;
            }
            set
            {
                Instance.StereoType = value;
            }
        }

        #region Associations Read-Only

        /// <summary>
        /// Returns the "AllProperties" of the wrapped instance
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        #endregion Associations Read-Only

        #region Item Manipulation

        /// <summary>
        /// Adds an instance of IProperty to "AllProperties"-collection
        /// </summary>
        /// <param name="item">Instance of IProperty to be added</param>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes an instance of IProperty from "AllProperties"-collection
        /// </summary>
        /// <param name="item">Instance of IProperty to be removed</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion Item Manipulation

        #endregion Poperties of DomainElement

        #region Constructors

        #pragma warning disable 1591
        /// <summary>
        /// Initializes a new instance of the TestCaseControlLink class.
        /// </summary>
        /// <param name="session">The RiaSession of the IEntity instance.</param>
        public TestCaseControlLink(RiaSession session)
        {
            // Every callback gets this session, so a wrapper without one is rejected at
            // construction.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;

            // Creates a new edge entity and tags it with this wrapper's subtype name; the getters
            // on other wrappers look for that exact string to recognise the edge as a
            // TestCaseControlLink.
            this.Instance = new IAbstractDiagramEdge();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink";
        }

        /// <summary>
        /// Initializes a new instance of the TestCaseControlLink class.
        /// </summary>
        /// <param name="session">The RiaSession of the IEntity instance.</param>
        /// <param name="instance">The underlying IEntity instance.</param>
        public TestCaseControlLink(RiaSession session, IAbstractDiagramEdge instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The cast to IElement makes the null check use the IElement view of the instance.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;

            // The session's unproxied entity is stored in place of the instance that was passed
            // in, so later casts and Equals checks work on the real entity.
            this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }

        #endregion Constructors

        #region SemanticElement

        /// <summary>
        /// Gets or sets a TestCaseControlFlow wrapping the SemanticElement of the wrapped IDiagramElement-instance.
        /// </summary>
        [Subsets(
            typeof(IDiagramElement),
            "SemanticElement",
            "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow")]
        public virtual TestCaseControlFlow TestCaseControlFlow
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The semantic element is only wrapped when its subtype name matches
                // TestCaseControlFlow exactly; any other dependency, or none, gives null.
                IDomainDependency semanticElementDependency = Instance.GetSemanticElementAs<IDomainDependency>();

                if (semanticElementDependency != null && semanticElementDependency.SubtypeName 
                    == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow")
                {
                    // Each read builds a new wrapper, so two reads give different wrapper objects
                    // over the same entity.
                    return new TestCaseControlFlow(this.RiaSession, semanticElementDependency);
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
                    Instance.SemanticElement = null;
                    return;
                }

                // The semantic element is only assigned when it actually changes, which avoids a
                // write, and any change notification that may come with it, when the same flow is
                // set again.
                if (Instance.SemanticElement == null
                    || !Instance.SemanticElement.Equals(value.Instance))
                {
                    Instance.SemanticElement = value.Instance;
                }
            }
        }

        #endregion SemanticElement

        #region DiagramOwner

        /// <summary>
        /// Gets or sets a RequirementsDiagram wrapping the DiagramOwner of the wrapped IDiagramElement-instance.
        /// </summary>
        #pragma warning restore 1591
        [Subsets(
            typeof(IElement),
            "Owner",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
        public virtual IDomainEntityWrapper RequirementsDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Only a parent with the RequirementsDiagram subtype name is returned. If the
                // parent is a use case diagram, this getter returns null and UseCaseDiagram
                // returns the wrapper.
                IDiagramElement diagramOwner = Instance.GetParentAs<IDiagramElement>();

                if (diagramOwner?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return EntityService.GetWrapperInstance(this.RiaSession, 
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", 
                        diagramOwner);
                }

                return null;
            }

            set
            {
                if (Instance == null)
                {
                    return;
                }

                // RequirementsDiagram and UseCaseDiagram write to the same Parent, so setting
                // either one to null detaches the edge from whichever diagram owns it.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }

                // A wrapper whose instance is not an IDiagramElement gives null from the as cast,
                // so the Parent ends up cleared instead of an error being thrown.
                if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
                {
                    Instance.Parent = value.GetInstance() as IDiagramElement;
                }
            }
        }
        #pragma warning disable 1591

        /// <summary>
        /// Gets or sets a UseCaseDiagram wrapping the DiagramOwner of the wrapped IDiagramElement-instance.
        /// </summary>
        [Subsets(
            typeof(IElement),
            "Owner",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
        public virtual IDomainEntityWrapper UseCaseDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                IDiagramElement diagramOwner = Instance.GetParentAs<IDiagramElement>();

                if (diagramOwner?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    return EntityService.GetWrapperInstance(this.RiaSession, 
                        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", 
                        diagramOwner);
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
                    Instance.Parent = null;
                    return;
                }

                if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
                {
                    Instance.Parent = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion DiagramOwner

        #region Source/Target

        /// <summary>
        /// Gets or sets the TestCasePredecessorNode wrapping the Source of the path element.
        /// </summary>
        #pragma warning restore 1591
        public virtual TestCaseNode TestCasePredecessorNode
        {
            get
            {
                IDiagramElement semanticElement = this.Instance?.Source;

                if (semanticElement == null)
                {
                    return null;
                }

                // The Source may come back as a more general diagram element; in that case the
                // node is loaded again by Id as an IAbstractDiagramNode before the subtype is
                // checked.
                IAbstractDiagramNode nodeElement = semanticElement as IAbstractDiagramNode;
                if (nodeElement == null)
                {
                    nodeElement = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, semanticElement.Id);
                }

                // A source node whose subtype is not TestCaseNode gives null, even though the edge
                // does have a source.
                if (nodeElement != null && nodeElement.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")
                {
                    return new TestCaseNode(this.RiaSession, nodeElement);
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
                    this.Instance.Source = null;
                    return;
                }

                // The value is compared with Equals on the underlying entities, so setting a
                // wrapper over the node that is already the source does not write it again.
                if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                {
                    this.Instance.Source = value.Instance;
                }
            }
        }

        /// <summary>
        /// Gets or sets the TestCaseSuccessorNode wrapping the Target of the path element.
        /// </summary>
        public virtual TestCaseNode TestCaseSuccessorNode
        {
            get
            {
                IDiagramElement semanticElement = this.Instance?.Target;

                if (semanticElement == null)
                {
                    return null;
                }

                // Works the same way as the predecessor lookup, but uses Target in place of
                // Source.
                IAbstractDiagramNode nodeElement = semanticElement as IAbstractDiagramNode;
                if (nodeElement == null)
                {
                    nodeElement = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, semanticElement.Id);
                }

                if (nodeElement != null && nodeElement.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")
                {
                    return new TestCaseNode(this.RiaSession, nodeElement);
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
                    this.Instance.Target = null;
                    return;
                }

                // As with the source, the write is skipped when the target entity is already equal
                // to the new value.
                if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                {
                    this.Instance.Target = value.Instance;
                }
            }
        }

        #endregion Source/Target
    }
}
