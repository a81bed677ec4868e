/*
 * Presents a generic domain element as a test case step, keeping the step's own fields as named
 * property rows on that element and forwarding the other members straight to it. Each wrapper
 * holds one session and one element. The session is passed to every hook, and every read and write
 * goes through the element. Validation, update, save, delete and lifecycle hooks are static
 * delegate chains shared by all wrappers of this type, registered through the Add/Remove methods
 * and fired by the base-class overrides. The property-row setters create a missing row or change
 * an existing one, then raise the update hook and touch the element. They do nothing when the
 * value is unchanged.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
    /// <summary>
    /// Marks the class as the wrapper for IDomainElement. Instances are told apart from other
    /// wrappers of the same element type by the SubtypeName string that the first constructor
    /// stamps.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    public class TestCaseStep : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Set only by the constructors and never null afterwards, because both constructors reject
        /// a null session. It is the first argument of every hook invocation.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// The wrapped element behind every accessor. Both constructors assign it, so it is
        /// non-null after construction, even though a few accessors still test for null.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Hands the framework the underlying element rather than the wrapper itself.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// The three state flags below are read live from the element, so they follow its
        /// persistence state without any copy held here.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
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

        /// <summary>
        /// Yields 0 when there is no element. Otherwise it returns the element's identifier
        /// unchanged.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public long Id
        {
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Id;
                }

                return default(long);
            }
        }

        /// <summary>
        /// Like Id, this falls back to 0 without an element.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public long Version
        {
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Version;
                }

                return default(long);
            }
        }

        /// <summary>
        /// Calls each registered validator one by one from the invocation list, because invoking a
        /// multicast Func directly would return only the last delegate's string. With validators
        /// returning "A" and "B", the result is "A", a newline, then "B". An empty first result
        /// adds no separator, so "" and "B" give "B". An empty later result still adds one, so "A"
        /// and "" give "A" followed by a newline. With no validators, the result is string.Empty.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                foreach (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> del in ValidationMethod.GetInvocationList())
                {
                    // The messages are joined with a line break between them.
                    result += (string.IsNullOrEmpty(result) ? "" : global::System.Environment.NewLine) + del(this.RiaSession, this);
                }

                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// Static, so one validator chain serves every TestCaseStep in the process, whatever its
        /// session.
        /// </summary>
        private static global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> _validationMethod;

        /// <summary>
        /// The private setter swaps the whole chain reference with Interlocked.Exchange. Callers
        /// change the chain only through the Add/Remove methods.
        /// </summary>
        public static global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                global::System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Delegate.Combine appends to the end of the chain, and combining with a null chain just
        /// yields the new delegate. Adding the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> validationMethod)
        {
            ValidationMethod = (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string>)global::System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence. Removing the only entry leaves null,
        /// which Validate treats as having no validators.
        /// </summary>
        public static void RemoveValidationMethod(global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> validationMethod)
        {
            ValidationMethod = (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string>)global::System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Passes the changed property's name to every registered update handler. The property
        /// setters below call this before they touch the element.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Static update chain, shared by all instances in the same way as the validator chain.
        /// </summary>
        private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> _updatedMethod;

        public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> UpdatedMethod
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

        /// <summary>
        /// Same append semantics as AddValidationMethod. Handlers run in the order they were added.
        /// </summary>
        public static void AddUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> updatedMethod)
        {
            UpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string>)global::System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removing a handler that was never added leaves the chain as it was.
        /// </summary>
        public static void RemoveUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string> updatedMethod)
        {
            UpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep, string>)global::System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Fires the save chain with this wrapper's session. Nothing happens when no handler is
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Static save chain, built with Combine and Remove.
        /// </summary>
        private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> _savedMethod;

        public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> SavedMethod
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

        public static void AddSavedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> savedMethod)
        {
            SavedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep>)global::System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> savedMethod)
        {
            SavedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep>)global::System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Fires the delete chain the same way as EntitySaved.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Static delete chain.
        /// </summary>
        private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> _deletedMethod;

        public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> DeletedMethod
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

        public static void AddDeletedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> deletedMethod)
        {
            DeletedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep>)global::System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> deletedMethod)
        {
            DeletedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep>)global::System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Static chain fired by EntityLifecycleUpdated, with its own Add/Remove pair like the
        /// other hooks.
        /// </summary>
        private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> _entityLifecycleUpdatedMethod;

        public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> EntityLifecycleUpdatedMethod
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

        public static void AddEntityLifecycleUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep>)global::System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, TestCaseStep>)global::System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invokes the lifecycle chain with the session and this wrapper when at least one handler
        /// is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Read and written directly on the element, with no property row, no update hook and no
        /// Touch.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public string Name
        {
            get
            {
                return this.Instance.Name;
            }
            set
            {
                this.Instance.Name = value;
            }
        }

        /// <summary>
        /// Maps the element's StereoType relation onto the wrapper, as declared by the Subsets
        /// attribute. The value is forwarded unchanged.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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

        /// <summary>
        /// Read-only view of the element's properties. Changes go through the two methods that
        /// follow, which delegate to the element.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;

            }
        }

        public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Creates a fresh element for a new step. Stamping SubtypeName lets code such as
        /// ParentTestCase tell which wrapper type an element belongs to.
        /// </summary>
        public TestCaseStep(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
            {
                throw new global::System.ArgumentNullException("session");
            }

            this.RiaSession = session;
            this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep";
        }

        /// <summary>
        /// Wraps an existing element. UnproxyEntity runs with the session before the result is
        /// stored, and both arguments must be non-null.
        /// </summary>
        public TestCaseStep(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
        {
            if (session == null)
            {
                throw new global::System.ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new global::System.ArgumentNullException("instance");
            }

            this.RiaSession = session;
            this.Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }

        /// <summary>
        /// Stored as the "IsDeleted" property row rather than on the element itself. A missing row
        /// or a null value reads as false.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public bool IsDeleted
        {
            get
            {
                bool result = default(bool);

                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsDeleted");
                if (prop != null)
                {
                    if (prop.ValueAsBool != null)
                    {
                        result = (bool)prop.ValueAsBool;
                    }
                }

                return result;
            }

            set
            {
                // Rows are found by exact name. With duplicate names, FirstOrDefault picks the
                // first row.
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsDeleted");
                // When the row is missing, it is created and the hook fires even when the value
                // written is false, the same as the default read.
                if (prop == null)
                {
                    prop = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    prop.PropertyName = "IsDeleted";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsBool = value;
                    this.EntityUpdated("IsDeleted");
                    this.Instance.Touch();
                }
                else if (prop.ValueAsBool != value)
                {
                    prop.ValueAsBool = value;
                    this.EntityUpdated("IsDeleted");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Resolves the owner relation to a TestCase only when the parent element's SubtypeName
        /// names the TestCase wrapper. Any other parent, or none, gives null. Each read builds a
        /// new TestCase wrapper, so two reads are different objects.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
        public virtual TestCase ParentTestCase
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }

                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement owner = Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();

                if (owner != null && owner.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    return new TestCase(this.RiaSession, owner);
                }

                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                // Assigning null detaches the step from its parent.
                if (value == null)
                {
                    this.Instance.Parent = null;
                }
                else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                {
                    this.Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// Kept as RTF text in the "StepDescription" row, with the format declared by
        /// LargeTextFormat. A missing row or a null value reads as an empty string, not null.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public string StepDescription
        {
            get
            {
                string result = "";

                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StepDescription");
                if (prop != null)
                {
                    if (prop.ValueAsRtf != null)
                    {
                        result = prop.ValueAsRtf;
                    }
                }

                return result;
            }

            set
            {
                // Follows the IsDeleted pattern: create the row if it is missing, otherwise write
                // only on change. Equality is ordinal string comparison of the RTF text.
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StepDescription");
                if (prop == null)
                {
                    prop = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    prop.PropertyName = "StepDescription";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsRtf = value;
                    this.EntityUpdated("StepDescription");
                    // Touch runs after the update hook, so handlers see the new value before the
                    // element is marked changed.
                    this.Instance.Touch();
                }
                else if (prop.ValueAsRtf != value)
                {
                    prop.ValueAsRtf = value;
                    this.EntityUpdated("StepDescription");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Same effect as EntityUpdated, written with the null-conditional operator.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        /// <summary>
        /// Derived, read-only text. An extension method converts the "StepDescription" row to plain
        /// text. The query access restriction uses the default kind value.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(default(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind))]
        public string StepDescriptionAsPlainText
        {
            get
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance = this.Instance;
                // Returns null, not an empty string, when there is no element, unlike
                // StepDescription's empty default.
                if (instance == null)
                {
                    return null;
                }

                return global::Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IDomainElementExtension.GetDomainPropertyValueAsPlainText(instance, "StepDescription");
            }
        }
    }
}
