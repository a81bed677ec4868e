using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
    /// <summary>
    /// Represents a TestCaseControlFlow instance in a domain data model.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class TestCaseControlFlow :
        AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Backing member of the <see cref="TestCaseControlFlow.ValidationMethod"/> property.
        /// </summary>
        private static Func<RiaSession, TestCaseControlFlow, string> _validationMethod;

        /// <summary>
        /// Backing member of the <see cref="TestCaseControlFlow.UpdatedMethod"/> property.
        /// </summary>
        private static Action<RiaSession, TestCaseControlFlow, string> _updatedMethod;

        /// <summary>
        /// Backing member of the <see cref="TestCaseControlFlow.SavedMethod"/> property.
        /// </summary>
        private static Action<RiaSession, TestCaseControlFlow> _savedMethod;

        /// <summary>
        /// Backing member of the <see cref="TestCaseControlFlow.DeletedMethod"/> property.
        /// </summary>
        private static Action<RiaSession, TestCaseControlFlow> _deletedMethod;
        
        /// <summary>
        /// Backing member of the <see cref="TestCaseControlFlow.EntityLifecycleUpdatedMethod"/> property.
        /// </summary>
        private static Action<RiaSession, TestCaseControlFlow> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets the <see cref="RiaSession"/> associated with this instance.
        /// </summary>
        /// <returns>The <see cref="RiaSession"/> associated with this instance.</returns>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the data model instance associated with this instance.
        /// </summary>
        /// <value>The data model instance associated with this instance.</value>
        public IDomainDependency Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Retrieves the data model instance associated with this instance.
        /// </summary>
        /// <returns>The data model instance associated with this instance.</returns>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Gets a flag indicating whether the instance is transient (<c>true</c>) or not (<c>false</c>).
        /// </summary>
        /// <value>A flag indicating whether the instance is transient (<c>true</c>) or not (<c>false</c>).</value>
        public override bool IsEntityTransient
        {
            get
            {
                // Transient, persistent and deleted states are all read from the stored instance,
                // with no null check.
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the instance is persistent (<c>true</c>) or not (<c>false</c>).
        /// </summary>
        /// <value>A flag indicating whether the instance is persistent (<c>true</c>) or not (<c>false</c>).</value>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the instance is deleted (<c>true</c>) or not (<c>false</c>).
        /// </summary>
        /// <value>A flag indicating whether the instance is deleted (<c>true</c>) or not (<c>false</c>).</value>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Gets the identifier of this instance.
        /// </summary>
        /// <value>The identifier of this instance.</value>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                // A null instance reads as Id 0 instead of throwing.
                if (Instance == null)
                {
                    return default(Int64);
                }
                return Instance.Id;
            }
        }

        /// <summary>
        /// Gets the concurrency version number of this instance.
        /// </summary>
        /// <value>The concurrency version number of this instance.</value>
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                // A null instance reads as Version 0.
                if (Instance == null)
                {
                    return default(Int64);
                }
                return Instance.Version;
            }
        }

        /// <summary>
        /// Makes the aggregated validations check the instance.
        /// </summary>
        /// <returns>An error message if validation fails or <see cref="System.String.Empty"/> if no validation failures occur.</returns>
        public override string Validate()
        {
            // ValidationMethod is read once here and again in the loop header. Another thread can
            // swap the static field between the two reads, and if it becomes null in that window,
            // GetInvocationList would be called on null.
            if (ValidationMethod != null) 
            {
                var errorSum = String.Empty;

                // Each registered validator is called separately, not through a single multicast
                // call, because a multicast Func returns only the last delegate's result. Calling
                // them one by one keeps the message from every validator.
                foreach (Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow, System.String> current in ValidationMethod.GetInvocationList().Cast<Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow, System.String>>())
                {
                    // The messages are joined with a line break between them.
                    errorSum += ((String.IsNullOrEmpty(errorSum)) ? "" : System.Environment.NewLine) + current(RiaSession, this);
                }
                
                // Returns String.Empty only when every registered validator returned null or an
                // empty string. A validator that throws stops the loop, and the exception reaches
                // the caller of Validate.
                return errorSum;
            }
            return String.Empty;
        }

        /// <summary>
        /// Gets or sets the validation delegate method associated with a TestCaseControlFlow class.
        /// </summary>
        public static Func<RiaSession, TestCaseControlFlow, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange makes the store of the new delegate reference atomic. The
                // read-combine-write in AddValidationMethod is still not a single atomic step, so
                // two concurrent registrations can lose one of the two delegates.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds the specified validation delegate method for this domain entity wrapper.
        /// </summary>
        /// <param name="validationMethod">The validation delegate method to execute.</param> 
        /// <remarks>
        /// Validation methods that have been registered with this domain entity wrapper type
        /// are executed each time <see cref="TestCaseControlFlow.Validate"/> is invoked.
        /// The validation methods are executed in the order that they are registered. 
        /// </remarks>
        public static void AddValidationMethod(Func<RiaSession, TestCaseControlFlow, string> validationMethod)
        {
            // Delegate.Combine skips a null operand, so the first registration simply stores the
            // given delegate. Registering the same delegate twice makes it run twice, and a null
            // argument leaves the list unchanged.
            ValidationMethod = (Func<RiaSession, TestCaseControlFlow, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the specified validation delegate method from this domain entity wrapper.
        /// </summary>
        /// <param name="validationMethod">The validation delegate method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, TestCaseControlFlow, string> validationMethod)
        {
            // Delegate.Remove takes out the last occurrence of the delegate and returns null once
            // nothing is left. That null is what makes Validate return String.Empty. Removing a
            // delegate that was never added leaves the list unchanged.
            ValidationMethod = (Func<RiaSession, TestCaseControlFlow, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Notifies that a wrapped property of the instance has changed.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property of the instance that has changed or <see cref="System.String.Empty"/> if more than
        /// one property has changed.
        /// </param>
        public override void EntityUpdated(String propertyName)
        {
            // The static _updatedMethod field is a set of delegate instances.
            // If the _updatedMethod field is null there are not any delegate instances registered on the class.
            // If the _updatedMethod field is non-null, the delegate instances are raised in the order that they were registered.
            if (UpdatedMethod != null) 
            {
                // A multicast Action runs its targets in order. If one target throws, the ones
                // after it do not run, and the exception reaches the code that reported the
                // change.
                UpdatedMethod.Invoke(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets or sets the updated delegate method associated with a TestCaseControlFlow class.
        /// </summary>
        public static Action<RiaSession, TestCaseControlFlow, string> UpdatedMethod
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
        /// Invokes the updated methods associated with this instance.
        /// </summary>
        /// <param name="propertyName">The name of the property of the instance that has changed or <see cref="System.String.Empty"/> if more than
        /// one property has changed.</param>
        /// <remarks>There is no need to call this method from generated code.</remarks>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                // This does the same thing as EntityUpdated: it raises the same static
                // UpdatedMethod with the same arguments.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Adds the specified updated delegate method for this domain entity wrapper.
        /// </summary>
        /// <param name="updatedMethod">The updated delegate method to execute.</param> 
        /// <remarks>
        /// Updated methods that have been registered with this domain entity wrapper type
        /// are executed whenever a property of the instance is changed.
        /// The updated methods are executed in the order that they are registered. 
        /// </remarks>
        public static void AddUpdatedMethod(Action<RiaSession, TestCaseControlFlow, string> updatedMethod)
        {
            // The handler list is static, so a registration applies to every TestCaseControlFlow
            // instance in the process, not only to the wrapper it was added through.
            UpdatedMethod = (Action<RiaSession, TestCaseControlFlow, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the specified updated delegate method from this domain entity wrapper.
        /// </summary>
        /// <param name="updatedMethod">The updated delegate method to remove.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, TestCaseControlFlow, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, TestCaseControlFlow, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Notifies that the instance has been successfully saved.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null) 
            {
                // The delegate is shared by all instances. Each target receives this wrapper and
                // its session to tell which entity was saved.
                SavedMethod.Invoke(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the saved delegate method associated with a TestCaseControlFlow class.
        /// </summary>
        public static Action<RiaSession, TestCaseControlFlow> SavedMethod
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
        /// Adds the specified saved delegate method for this domain entity wrapper.
        /// </summary>
        /// <param name="savedMethod">The saved delegate method to execute.</param> 
        /// <remarks>
        /// Saved methods are executed after the save operation successfully completed on the instance.
        /// The saved methods are executed in the order that they are registered. 
        /// </remarks>
        public static void AddSavedMethod(Action<RiaSession, TestCaseControlFlow> savedMethod)
        {
            SavedMethod = (Action<RiaSession, TestCaseControlFlow>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the specified save delegate method from this domain entity wrapper.
        /// </summary>
        /// <param name="savedMethod">The saved delegate method to remove.</param>
        public static void RemoveSavedMethod(Action<RiaSession, TestCaseControlFlow> savedMethod)
        {
            SavedMethod = (Action<RiaSession, TestCaseControlFlow>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Notifies that the instance has been deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null) 
            {
                DeletedMethod.Invoke(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the deleted delegate method associated with a TestCaseControlFlow class.
        /// </summary>
        public static Action<RiaSession, TestCaseControlFlow> DeletedMethod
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
        /// Adds the specified deleted delegate method for this domain entity wrapper.
        /// </summary>
        /// <param name="deletedMethod">The deleted delegate method to execute.</param> 
        /// <remarks>The deleted methods are executed in the order that they are registered.</remarks>
        public static void AddDeletedMethod(Action<RiaSession, TestCaseControlFlow> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, TestCaseControlFlow>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the specified deleted delegate method from this domain entity wrapper.
        /// </summary>
        /// <param name="deletedMethod">The deleted delegate method to remove.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, TestCaseControlFlow> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, TestCaseControlFlow>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Gets or sets the entity lifecycle updated method.
        /// </summary>
        /// <value>The entity lifecycle updated method.</value>
        public static Action<RiaSession, TestCaseControlFlow> EntityLifecycleUpdatedMethod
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
        /// Adds the specified entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseControlFlow> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseControlFlow>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the specified entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseControlFlow> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseControlFlow>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Notifies that the instance lifecycle has changed.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
            }
        }
  
        /// <summary>
        /// Gets or sets the <c>Name</c> property of an instance of the type <see cref="TestCaseControlFlow"/> in a domain data model.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name
        {
            get
            {
                // Unlike Note and Id, Name has no null check on Instance, so it throws if Instance
                // is null.
                return (Instance.Name);
            }
            set
            {
                Instance.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the <c>StereoType</c> property of an instance of the type <see cref="TestCaseControlFlow"/> in a domain data model.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return (Instance.StereoType);
            }
            set
            {
                Instance.StereoType = value;
            }
        }

        /// <summary>
        /// Gets the <c>AllProperties</c> property of an instance of the type <see cref="TestCaseControlFlow"/> in a domain data model.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return (Instance.AllProperties);
            }
        }

        /// <summary>
        /// Adds the <see cref="IProperty"/> instance to the <c>AllProperties</c> list 
        /// of a <see cref="TestCaseControlFlow"/> instance in a domain data model.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            // The change goes straight to the stored instance. The AllProperties collection seen
            // through this wrapper reflects it on the next read.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes the <see cref="IProperty"/> instance from the <c>AllProperties</c> list 
        /// of a <see cref="TestCaseControlFlow"/> instance in a domain data model.
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Initializes a new instance of an <see cref="TestCaseControlFlow"/> using the specified <see cref="RiaSession"/>.
        /// </summary>
        /// <param name="session">Contains objects necessary for the domain entity wrapper to process an instance.</param>
        public TestCaseControlFlow(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The session is kept before the instance is created so that every callback and
            // navigation wrapper built later can use it.
            RiaSession = session;
            // A new IDomainDependency is created for this wrapper. It is tagged with this
            // wrapper's full type name as SubtypeName, which is the same string the navigation
            // getters of other wrappers compare against to recognise a control flow.
            Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow";
        }

        /// <summary>
        /// Initializes a new instance of an <see cref="TestCaseControlFlow"/> with a <see cref="IDomainDependency"/> data model instance.
        /// </summary>
        /// <param name="session">Contains objects necessary for the domain entity wrapper to process an instance.</param>
        /// <param name="instance">The data model instance to accept the domain entity wrapper logic.</param>
        public TestCaseControlFlow(RiaSession session, IDomainDependency instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            // The stored instance is the result of EntityService.UnproxyEntity, not necessarily
            // the argument itself. Later Equals checks in the setters compare against this
            // unproxied object.
            Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Gets or sets the <c>Parent-Successor TestCase</c> navigation property of an instance 
        /// of the type <see cref="TestCaseControlFlow"/> in a domain data model.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
        public virtual TestCase ParentSuccessorTestCase
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var instance = Instance.GetParentAs<IDomainElement>();
                // The parent is wrapped as a TestCase only if its SubtypeName matches exactly. Any
                // other owner type yields null, so a null result does not mean the link has no
                // owner.
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    // Each read creates a new TestCase wrapper, so two reads return different
                    // objects for the same parent.
                    return new TestCaseEntityWrapper.TestCase (this.RiaSession, instance);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Do not set a relationship with a deleted entity instance.
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    // Assigning null clears the owner whatever its current type, even if the
                    // getter would return null for it.
                    Instance.Parent = null;
                }
                else
                {
                    // The assignment is skipped when the parent already equals the target, so
                    // setting the same test case again does not write to Instance.Parent.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the <c>Successor TestCase</c> navigation property of an instance 
        /// of the type <see cref="TestCaseControlFlow"/> in a domain data model.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
        public virtual TestCase SuccessorTestCase
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The client element of the dependency is presented as the successor, and the
                // getter below presents the server element as the predecessor.
                var instance = Instance.GetClientElementAs<IDomainElement>();
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    return new TestCaseEntityWrapper.TestCase (this.RiaSession, instance);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Do not set a relationship with a deleted entity instance.
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else
                {
                    // The assignment is skipped when the successor is unchanged, so repeated sets
                    // of the same test case leave ClientElement untouched.
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                    {
                        Instance.ClientElement = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the <c>Predecessor TestCase</c> navigation property of an instance 
        /// of the type <see cref="TestCaseControlFlow"/> in a domain data model.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
        public virtual TestCase PredecessorTestCase
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The server element is wrapped only when its SubtypeName identifies a TestCase.
                // Otherwise null is returned.
                var instance = Instance.GetServerElementAs<IDomainElement>();
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    return new TestCaseEntityWrapper.TestCase (this.RiaSession, instance);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Do not set a relationship with a deleted entity instance.
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    // The assignment is skipped when the predecessor is unchanged, so repeated
                    // sets of the same test case leave ServerElement untouched.
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                    {
                        Instance.ServerElement = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the <c>Note</c> property of an instance of the type <see cref="TestCaseControlFlow"/> in a domain data model.
        /// </summary>
        /// <remarks>The value of this property is interpreted as RTF (Rich Text Format) formatted text.</remarks>
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public String Note
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                return (Instance.Note);
            }
            // When Instance is null the assigned value is silently dropped.
            set
            {
                if (Instance != null)
                {
                    Instance.Note = value;
                }
            }
        }

        /// <summary>
        /// Gets the <c>TestCaseControlLink</c> list of <see cref="TestCaseEntityWrapper.TestCaseControlLink"/> instances 
        /// in a domain data model of the <see cref="TestCaseControlFlow"/> instance.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink")]
        public virtual global::System.Collections.Generic.IList<TestCaseEntityWrapper.TestCaseControlLink> TestCaseControlLink
        {
            get
            {
                // A new list is built on every read. Adding items to or removing items from it
                // does not change the model. An instance of null yields an empty list rather than
                // null.
                var instanceList = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink>();
                if (Instance == null)
                {
                    return instanceList;
                }
                // Only diagram edges tagged with the TestCaseControlLink subtype are kept. Other
                // diagram elements of this dependency are ignored.
                foreach (IAbstractDiagramEdge relatedInstance in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
                {
                    instanceList.Add(new global::Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink(this.RiaSession, relatedInstance));
                }
                return instanceList;
            }
        }

        /// <summary>
        /// Gets the <c>NoteAsPlainText</c> property of an instance of the type <see cref="TestCaseControlFlow"/> in a domain data model.
        /// </summary>
        /// <remarks>
        /// The value is derived from the 'Note' property. This property may be used in query expressions.
        /// </remarks>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public String NoteAsPlainText
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // This is read directly from the stored instance, and the remarks describe it as
                // derived from Note.
                return (Instance.NoteAsPlainText);
            }
        }
    }
}
