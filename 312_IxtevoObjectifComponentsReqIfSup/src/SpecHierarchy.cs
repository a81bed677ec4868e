using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers {
    /// <summary>
    /// Wraps a DomainElement that represents a spec hierarchy.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
	public class SpecHierarchy : AbstractDomainEntityWrapper
    {

        private static Func<RiaSession, SpecHierarchy, string> _validationMethod;
        private static Action<RiaSession, SpecHierarchy, string> _updatedMethod;
        private static Action<RiaSession, SpecHierarchy> _savedMethod;
        private static Action<RiaSession, SpecHierarchy> _deletedMethod;
        private static Action<RiaSession, SpecHierarchy> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets the session of the instance wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the IDomainElement instance.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Gets the instance of the DomainElement that is wrapped.
        /// </summary>
        /// <returns>Ths instance of the DomainElement that is wrapped by this instance of the AbstractDomainEntityWrapper class.</returns>
        public override object GetInstance() => this.Instance;

        /// <summary>
        /// Gets a value that indicates if the entity is in transient lifecycle state.
        /// </summary>
        public override bool IsEntityTransient => this.Instance.IsEntityTransient;

        /// <summary>
        /// Gets a value that indicates if the entity is in persistent lifecycle state.
        /// </summary>
        public override bool IsEntityPersistent => this.Instance.IsEntityPersistent;

        /// <summary>
        /// Gets a value that indicates if the entity is in deleted lifecycle state.
        /// </summary>
        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        /// <summary>
        /// Gets the contextual ID of the wrapped DomainElement.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => this.Instance == null ? 0 : this.Instance.Id;

        /// <summary>
        /// Gets the version of the wrapped DomainElement.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version => this.Instance == null ? 0 : this.Instance.Version;

        /// <summary>
        /// Validates the element using assigned delegates.
        /// </summary>
        /// <returns>Concatenation of any message returned by the validation delegates. An empty string if no validation function are specified.</returns>
        public override string Validate()
        {
            // Each delegate in the invocation list is called separately because invoking a
            // multicast Func directly would return only the last delegate's message.
            if (ValidationMethod != null)
            {
                string message = string.Empty;

                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SpecHierarchy, string>>())
                {
                    // Every registered validator runs, even after an earlier one has returned a
                    // message. A validator that returns null or an empty string adds nothing but
                    // its separator, if any.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this.RiaSession, this);
                }

                return message;
            }

            // Returns an empty string rather than null when no validator is registered, so callers
            // can test the result with string.IsNullOrEmpty.
            return string.Empty;
        }

        /// <summary>
        /// Gets the delegate to be executed during validation of SpecHierarchy.
        /// </summary>
        public static Func<RiaSession, SpecHierarchy, string> ValidationMethod
        {
            get { return SpecHierarchy._validationMethod; }
            private set
            {
                // The setter is private, so callbacks can only be added or removed through the Add
                // and Remove methods. All callback fields are static, so a registration applies to
                // every SpecHierarchy in every session.
                Interlocked.Exchange(ref SpecHierarchy._validationMethod, value);
            }
        }

        /// <summary>
        /// Adds a validation method to be executed during the validation of SpecHierarchy.
        /// </summary>
        /// <param name="validationMethod">A delegate to be invoked during validation.</param>
        public static void AddValidationMethod(Func<RiaSession, SpecHierarchy, string> validationMethod)
        {
            // Adding the same delegate twice registers it twice, so it then runs twice per
            // validation.
            SpecHierarchy.ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a validation method for the SpecHierarchy validation.
        /// </summary>
        /// <param name="validationMethod">Validation method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, SpecHierarchy, string> validationMethod)
        {
            // Removing a delegate that was never added leaves the list unchanged. Removing the
            // last one sets the property back to null.
            SpecHierarchy.ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Invoked by generated code when SpecHierarchy was updated.
        /// </summary>
        /// <param name="propertyName">Name of the property that got changed.</param>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // The property name passed here is the one the changed setter reports, for example
                // "Description".
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets the delegate to be executed whenever SpecHierarchy is updated.
        /// </summary>
        public static Action<RiaSession, SpecHierarchy, string> UpdatedMethod
        {
            get { return SpecHierarchy._updatedMethod; }
            private set
            {
                Interlocked.Exchange(ref SpecHierarchy._updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds an updated method to be executed when SpecHierarchy is updated.
        /// </summary>
        /// <param name="updatedMethod">A delegate to be invoked when SpecHierarchy is updated.</param>
        public static void AddUpdatedMethod(Action<RiaSession, SpecHierarchy, string> updatedMethod)
        {
            SpecHierarchy.UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes an updated method to be executed when the SpecHierarchy is updated.
        /// </summary>
        /// <param name="updatedMethod">The updated method to remove.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, SpecHierarchy, string> updatedMethod)
        {
            SpecHierarchy.UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Invoked by generated code when SpecHierarchy have been saved.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets the delegate to be executed whenever SpecHierarchy is saved.
        /// </summary>
        public static Action<RiaSession, SpecHierarchy> SavedMethod
        {
            get { return SpecHierarchy._savedMethod; }
            private set
            {
                Interlocked.Exchange(ref SpecHierarchy._savedMethod, value);
            }
        }

        /// <summary>
        /// Adds a saved method to be executed when SpecHierarchy is saved.
        /// </summary>
        /// <param name="savedMethod">A delegate to be invoked when SpecHierarchy is saved.</param>
        public static void AddSavedMethod(Action<RiaSession, SpecHierarchy> savedMethod)
        {
            SpecHierarchy.SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a saved method to be executed when the SpecHierarchy is saved.
        /// </summary>
        /// <param name="savedMethod">The saved method to remove.</param>
        public static void RemoveSavedMethod(Action<RiaSession, SpecHierarchy> savedMethod)
        {
            SpecHierarchy.SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Invoked by generated code when SpecHierarchy was deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets the delegate to be executed whenever SpecHierarchy is deleted.
        /// </summary>
        public static Action<RiaSession, SpecHierarchy> DeletedMethod
        {
            get { return SpecHierarchy._deletedMethod; }
            private set
            {
                Interlocked.Exchange(ref SpecHierarchy._deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds a deleted method to be executed when SpecHierarchy is deleted.
        /// </summary>
        /// <param name="deletedMethod">A delegate to be invoked when SpecHierarchy is deleted.</param>
        public static void AddDeletedMethod(Action<RiaSession, SpecHierarchy> deletedMethod)
        {
            SpecHierarchy.DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a deleted method to be executed when the SpecHierarchy is deleted.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to remove.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, SpecHierarchy> deletedMethod)
        {
            SpecHierarchy.DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Gets or sets the Name part of the Identifier.<br/>
        /// <para>Identifier: Primary identifier of the element.</para>
        /// </summary>
        [DomainElementInstanceProperty]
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
        /// Gets or sets the StereoType of the element, which determines a subtype of the element.<br/>
        /// <para>StereoType: StereoType of the element.</para>
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType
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
        /// Gets a list of all properties belonging to the element.<br/>
        /// <para>AllProperties: All properties of the element, i.e. both DomainElementProperty and RelationProperty.</para>
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds a new relation to AllProperties.<br/>
        /// <para>AllProperties: All properties of the element, i.e. both DomainElementProperty and RelationProperty.</para>
        /// </summary>
        /// <param name="item">New relation.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes a relation from AllProperties.<br/>
        /// <para>AllProperties: All properties of the element, i.e. both DomainElementProperty and RelationProperty.</para>
        /// </summary>
        /// <param name="item">Relation to remove.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Initializes a new instance of the SpecHierarchy class. Use this to create a transient instance.
        /// </summary>
        /// <param name="session">The session under which the wrapped instance is placed.</param>
        public SpecHierarchy(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            // A fresh element starts transient. SubtypeName must be set here because Requirement,
            // SpecHierarchies and the parent getters identify wrapper types only by comparing this
            // exact string.
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy";
            this.RiaSession = session;
        }

        /// <summary>
        /// Initializes a new instance of the SpecHierarchy class.
        /// </summary>
        /// <param name="session">The session under which the wrapped instance is placed.</param>
        /// <param name="instance">The wrapped instance.</param>
        public SpecHierarchy(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            // The wrapper holds the element returned by UnproxyEntity, so Instance may be a
            // different object from the argument passed in.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Gets or sets the Description of SpecHierarchy.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                var result = "";
                // The value lives in a named entry of DomainElementProperties rather than on the
                // element itself. If no entry exists yet, the getter returns an empty string,
                // never null.
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Description");
                if (p != null && p.ValueAsRtf != null)
                    result = p.ValueAsRtf;

                return result;
            }
            set
            {
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "Description");
                if (p == null)
                {
                    // The first write creates the named entry and attaches it to this element
                    // through DomainElement. Reads find the entry again by its PropertyName.
                    p = new IDomainElementProperty();
                    p.PropertyName = "Description";
                    p.DomainElement = this.Instance;
                    p.ValueAsRtf = value;
                    // The update callback runs before Touch, and the callback sees the new value
                    // already stored.
                    EntityUpdated("Description");
                    this.Instance.Touch();
                }
                else
                {
                    // Writing the same value again does nothing, so no callback fires and Touch is
                    // not called.
                    if (p.ValueAsRtf != value)
                    {
                        p.ValueAsRtf = value;
                        EntityUpdated("Description");
                        this.Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the Table internal identification of SpecHierarchy.
        /// </summary>
        [DomainElementProperty]
        public bool IsTableInternal
        {
            get
            {
                // A missing entry and an entry with a null ValueAsBool both read as false.
                var result = false;
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "IsTableInternal");
                if (p != null)
                    if (p.ValueAsBool != null)
                        result = p.ValueAsBool.Value;

                return result;
            }
            set
            {
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "IsTableInternal");
                if (p == null)
                {
                    p = new IDomainElementProperty();
                    p.PropertyName = "IsTableInternal";
                    p.DomainElement = this.Instance;
                    // The first write creates the entry even when the value is false. As a result,
                    // a later read of false comes from a stored value rather than from the
                    // default.
                    p.ValueAsBool = value;
                    EntityUpdated("IsTableInternal");
                  this.Instance.Touch();
                }
                else
                {
                    // The comparison is against a nullable bool, so a stored null differs from
                    // false. Setting false on such an entry stores the value and raises the
                    // update.
                    if (p.ValueAsBool != value)
                    {
                        p.ValueAsBool = value;
                        EntityUpdated("IsTableInternal");
                        this.Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the IsEditable of the spec hierarchy.
        /// </summary>
        [DomainElementProperty]
        public bool IsEditable
        {
            get
            {
                // A missing entry and an entry with a null ValueAsBool both read as false.
                var result = false;
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "IsEditable");
                if (p != null)
                    if (p.ValueAsBool != null)
                        result = p.ValueAsBool.Value;

                return result;
            }
            set
            {
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "IsEditable");
                if (p == null)
                {
                    p = new IDomainElementProperty();
                    p.PropertyName = "IsEditable";
                    p.DomainElement = this.Instance;
                    p.ValueAsBool = value;
                    EntityUpdated("IsEditable");
                  this.Instance.Touch();
                }
                else
                {
                    if (p.ValueAsBool != value)
                    {
                        p.ValueAsBool = value;
                        EntityUpdated("IsEditable");
                        this.Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the EditableAtts of the spec hierarchy.
        /// </summary>
        [DomainElementProperty]
        public string EditableAtts
        {
            get
            {
                // A missing entry or a null stored string reads as an empty string.
                var result = "";
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "EditableAtts");
                if (p != null && p.ValueAsString != null)
                    result = p.ValueAsString;

                return result;
            }
            set
            {
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "EditableAtts");
                if (p == null)
                {
                    p = new IDomainElementProperty();
                    p.PropertyName = "EditableAtts";
                    p.DomainElement = this.Instance;
                    p.ValueAsString = value;
                    EntityUpdated("EditableAtts");
                    this.Instance.Touch();
                }
                else
                {
                    // An existing entry holding null, compared with a new value of "", counts as a
                    // change, so the assignment stores "" and raises the update.
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
                        EntityUpdated("EditableAtts");
                        this.Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// The referenced element of SpecHierarchy a reference of type Requirement.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "ReferencedElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual IDomainEntityWrapper Requirement
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // A reference is exposed only when its target has the Requirement subtype name. A
                // target of any other subtype reads as null even though ReferencedElement is set.
                var target = this.Instance.GetReferencedElementAs<IDomainElement>();
                if (target?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", target);

                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    // Assigning null clears the reference regardless of what it pointed to.
                    this.Instance.ReferencedElement = null;
                    return;
                }
                // The element is reassigned only when it differs from the current target. A value
                // whose GetInstance does not return an IDomainElement sets the reference to null.
                if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value.GetInstance() as IDomainElement))
                    this.Instance.ReferencedElement = value.GetInstance() as IDomainElement;
            }
        }
        /// <summary>
        /// A list of sub elements of SpecHierarchy.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
        public virtual IList<SpecHierarchy> SpecHierarchies
        {
            get
            {
                // A new list and new wrappers are built on every read. Adding to or removing from
                // the returned list does not change the children of this element.
                IList<SpecHierarchy> wrappers = new List<SpecHierarchy>();
                if (this.Instance == null)
                    return wrappers;

                // Only children whose SubtypeName is exactly the SpecHierarchy name are included.
                // Children of other subtypes are skipped.
                foreach (var target in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy"))
                {
                    wrappers.Add(new SpecHierarchy(this.RiaSession, target));
                }
                return wrappers;
            }
        }
        /// <summary>
        /// Gets or sets the ReqIfIdentifier of the spec hierarchy.
        /// </summary>
        [DomainElementProperty]
        public string ReqIfIdentifier
        {
            get
            {
                var result = "";
                // A missing entry or a null stored string reads as an empty string.
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "ReqIfIdentifier");
                if (p != null && p.ValueAsString != null)
                    result = p.ValueAsString;

                return result;
            }
            set
            {
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "ReqIfIdentifier");
                if (p == null)
                {
                    p = new IDomainElementProperty();
                    p.PropertyName = "ReqIfIdentifier";
                    p.DomainElement = this.Instance;
                    p.ValueAsString = value;
                    EntityUpdated("ReqIfIdentifier");
                    this.Instance.Touch();
                }
                else
                {
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
                        EntityUpdated("ReqIfIdentifier");
                        this.Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// The parent is of type Specification.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
        public virtual Specification Specification
        {
            get
            {
                if (this.Instance == null)
                    return null;

                // Specification and ParentSpecHierarchy share the single Parent slot. The getter
                // that does not match the parent's subtype returns null.
                var parent = this.Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")
                    return new Specification(this.RiaSession, parent);
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;

                if (value == null)
                {
                    // Assigning null clears Parent, including a parent that was set through
                    // ParentSpecHierarchy.
                    this.Instance.Parent = null;
                    return;
                }

                // Setting a Specification replaces any parent SpecHierarchy, because both
                // properties write the same Parent.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                    this.Instance.Parent = value.Instance;
            }
        }
        /// <summary>
        /// The parent is of same type.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
        public virtual SpecHierarchy ParentSpecHierarchy
        {
            get
            {
                if (this.Instance == null)
                    return null;

                var parent = this.Instance.GetParentAs<IDomainElement>();
                // Each read returns a new wrapper, so reference equality between two reads does
                // not hold.
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")
                    return new SpecHierarchy(this.RiaSession, parent);
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;

                if (value == null)
                {
                    // Assigning null clears Parent, including a parent that was set through
                    // Specification.
                    this.Instance.Parent = null;
                    return;
                }

                // Setting a parent SpecHierarchy replaces any owning Specification, because both
                // properties write the same Parent.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                    this.Instance.Parent = value.Instance;
            }
        }
        /// <summary>
        /// Gets or sets the ReqIfAlternativeID of the spec hierarchy.
        /// </summary>
        [DomainElementProperty]
        public string ReqIfAlternativeID
        {
            get
            {
                var result = "";
                // A missing entry or a null stored string reads as an empty string.
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "ReqIfAlternativeID");
                if (p != null && p.ValueAsString != null)
                    result = p.ValueAsString;

                return result;
            }
            set
            {
                var p = this.Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "ReqIfAlternativeID");
                if (p == null)
                {
                    p = new IDomainElementProperty();
                    p.PropertyName = "ReqIfAlternativeID";
                    p.DomainElement = this.Instance;
                    p.ValueAsString = value;
                    EntityUpdated("ReqIfAlternativeID");
                    this.Instance.Touch();
                }
                else
                {
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
                        EntityUpdated("ReqIfAlternativeID");
                        this.Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Gets the delegate to be executed whenever object lifecycle state is updated.
        /// </summary>
        public static Action<RiaSession, SpecHierarchy> EntityLifecycleUpdatedMethod
        {
            get { return SpecHierarchy._entityLifecycleUpdatedMethod; }
            private set
            {
                Interlocked.Exchange(ref SpecHierarchy._entityLifecycleUpdatedMethod, value);
            }
        }

        /// <summary>
        /// Adds an updated method to be executed when object lifecycle state is updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">A delegate to be invoked when the object lifecycle state is updated.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SpecHierarchy> entityLifecycleUpdatedMethod)
        {
            SpecHierarchy.EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes an updated method to be executed when the object lifecycle state is updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The updated method to remove.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SpecHierarchy> entityLifecycleUpdatedMethod)
        {
            SpecHierarchy.EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }
        
        /// <summary>
        /// Invoked by generated code when object lifecycle state is updated.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (SpecHierarchy.EntityLifecycleUpdatedMethod != null)
            {
                SpecHierarchy.EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Invokes the updated methods for the wrapper instance.
        /// </summary>
        /// <param name="propertyName">Property name to pass as an argument to the updated methods.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The registered update callbacks run here without any property having changed on this
            // wrapper. Unlike EntityUpdated, this uses the null-conditional call.
            SpecHierarchy.UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
        
        /// <summary>
        /// Gets plaintext Description.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string DescriptionAsPlainText
        {
            get
            {
                // Returns null when there is no wrapped instance, unlike Description, which
                // returns an empty string.
                return this.Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }

    }
}
