/*
 * Wraps one IDomainDependency entity as a view-group reference item, exposing its name, kind,
 * property list, owning view group, client element and many typed views of its single server
 * element. Every instance member reads or writes through Instance, which a constructor fills
 * either with an unproxied existing entity or with a fresh entity tagged with this wrapper's
 * subtype name. All the server-element properties share Instance.ServerElement, so setting any one
 * of them replaces whatever another had set. Validation, update, delete, save and lifecycle hooks
 * are static delegates shared by all instances. The Add and Remove methods compose those
 * delegates, and the overridden entity methods run them with this instance's session.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    using System;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using global::Ixtevo.RiaFramework.RiaAccessScopes;
    using global::Ixtevo.RiaFramework.RiaEntityAttributes;
    using global::Ixtevo.RiaFramework.RiaServices;
    using global::Ixtevo.RiaFramework.RiaServices.AccessScope;
    using global::Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using global::Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// These attributes describe the wrapper to the surrounding framework: it wraps
    /// IDomainDependency, counts as a reference of IElement and carries read/write access markings.
    /// What each marking enforces is decided where the attributes are read, not in this class.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    [GuaranteedAcceessKind(AccessKind.Read | AccessKind.Write)]
    [IsReferenceOfElement(typeof(IElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public class ViewGroupReferenceItem : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one delegate (possibly multicast) serves every ViewGroupReferenceItem. It
        /// stays null until the first AddValidationMethod call and becomes null again once the last
        /// registered method is removed.
        /// </summary>
        private static Func<RiaSession, ViewGroupReferenceItem, string> _validationMethod;
        /// <summary>
        /// Receives the session, the instance and the name of the changed property. EntityUpdated
        /// and InvokeUpdatedMethods both run this same delegate.
        /// </summary>
        private static Action<RiaSession, ViewGroupReferenceItem, string> _updatedMethod;
        /// <summary>
        /// Called with the session and the instance only, from EntityDeleted.
        /// </summary>
        private static Action<RiaSession, ViewGroupReferenceItem> _deletedMethod;
        /// <summary>
        /// Called with the session and the instance only, from EntitySaved.
        /// </summary>
        private static Action<RiaSession, ViewGroupReferenceItem> _savedMethod;
        /// <summary>
        /// Called with the session and the instance only, from EntityLifecycleUpdated.
        /// </summary>
        private static Action<RiaSession, ViewGroupReferenceItem> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The RiaSession for this instance.
        /// </summary>
        protected RiaSession RiaSession
        {
            // Assigned only by the constructors, which reject a null session. Every hook
            // invocation and every GetWrapperInstance call in this class passes this value on.
            get;
            private set;
        }

        /// <summary>
        /// Gets an object representing this type's contributed instance.
        /// </summary>
        public IDomainDependency Instance
        {
            // Assigned only by the constructors. The first stores the unproxied form of the entity
            // it is given; the second stores a newly created entity. The private setter keeps code
            // outside this class from swapping the wrapped entity.
            get;
            private set;
        }

        /// <summary>
        /// Gets an object that represents the contributed instance.
        /// </summary>
        /// <returns>An object that represents the contributed instance.</returns>
        public override object GetInstance()
        {
            // Hands out the raw entity rather than the wrapper. The server-element setters in this
            // class call GetInstance on other wrappers to unwrap them the same way before storing
            // them.
            return Instance;
        }

        /// <summary>
        /// Gets whether the underlying entity is transient.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                // Forwards straight to Instance with no null guard, unlike Id and Version.
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>
        /// Gets whether the underlying entity is persistent.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get
            {
                // Read live from the entity on every access; nothing is cached in the wrapper.
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>
        /// Gets whether the underlying entity is deleted.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get
            {
                // Read live from the entity on every access, so it reflects a deletion as soon as
                // the entity records it.
                return Instance.IsEntityDeleted;
            }
        }

        #region Properties
        #region Id

        /// <summary>
        /// The System-assigned value identifying the object.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                // With no entity the result is 0, the same value an unsaved id could hold, so
                // callers cannot tell the two apart from this property alone.
                if (this.Instance != null)
                    return this.Instance.Id;

                return default(Int64);
            }
        }

        #endregion
        #region Version

        /// <summary>
        /// Current version of the object.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                // Same fallback as Id: 0 when there is no wrapped entity.
                if (this.Instance != null)
                    return this.Instance.Version;

                return default(Int64);
            }
        }

        #endregion
        #region ValidationMethod

        /// <summary>
        /// Gets the validation method of the entity that is triggered
        /// when SubmitChanges is called.
        /// To modify this, you can add, replace or remove validation methods
        /// using AddValidationMethod, RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, ViewGroupReferenceItem, string> ValidationMethod
        {
            // Returns the current combined delegate, or null when no validation method is
            // registered.
            get { return _validationMethod; }
            // Interlocked.Exchange makes storing the new delegate a single atomic write. The +=
            // and -= in AddValidationMethod and RemoveValidationMethod still read the old value,
            // combine it and then write the result through this setter.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Validate the current object against the current rules.
        /// </summary>
        /// <returns>Empty string if successful, else validation errormessages.</returns>
        public override string Validate()
        {
            // No registered validators counts as success, so the method returns an empty string.
            if (ValidationMethod != null)
            {
                // Accumulates every validator's message. It starts empty so the first result is
                // not preceded by a newline.
                var allValidationResults = string.Empty;

                // Iterate through the various validationmethods and combine return values.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ViewGroupReferenceItem, string>>())
                {
                    // A newline is inserted only when something has already been collected.
                    // Validators returning "", "A" and "B" produce "A" + NewLine + "B". Validators
                    // returning "X", "" and "Y" produce "X", then "X" + NewLine, then "X" +
                    // NewLine + NewLine + "Y", so a later empty result still adds a line break. A
                    // null result concatenates as empty.
                    allValidationResults += (string.IsNullOrEmpty(allValidationResults) ? string.Empty : Environment.NewLine) + validationMethod(this.RiaSession, this);
                }

                // An empty string here means success. A non-empty string holds the combined
                // messages, one validator per line.
                return allValidationResults;
            }

            return string.Empty;
        }

        #endregion
        #region Name

        /// <summary>
        /// textual identifier
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name
        {
            get
            {
                // Direct pass-through with no null check on Instance, unlike the relationship
                // properties below.
                return this.Instance.Name;
            }

            set
            {
                // Writes straight onto the entity; no validation runs here. Validate applies the
                // registered rules later.
                this.Instance.Name = value;
            }
        }

        #endregion
        #region StereoType

        /// <summary>
        /// kind of the element
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                // Both accessors delegate to the entity's StereoType. The Subsets marking maps
                // this property onto IElement's StereoType.
                return this.Instance.StereoType;
            }

            set
            {
                this.Instance.StereoType = value;
            }
        }

        #endregion
        #region AllProperties

        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                // Returns the entity's read-only view, so callers cannot add or remove through it.
                // Changes go through AddItemToAllProperties and RemoveItemFromAllProperties.
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds an item to the AllProperties collection.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            // Delegates the add to the entity. Any handling of duplicate or null items is left to
            // the entity's own method.
            this.Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes an item from the AllProperties collection.
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            // Delegates the removal to the entity. What happens for an item that is not in the
            // collection is decided there.
            this.Instance.RemoveItemFromAllProperties(item);
        }

        #endregion
        #region ParentViewGroup

        [Subsets(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup ParentViewGroup
        {
            get
            {
                // Each relationship getter returns null when there is no entity rather than
                // throwing.
                if (this.Instance == null)
                    return null;
                // The owner is read from the generic Parent slot and requested as a ViewGroup.
                // Subsets maps this property onto IElement's Owner.
                return this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                // Assigning null clears the entity's Parent outright, without checking its current
                // value.
                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }
            
                // Parent is written only when it is empty or differs by Equals, so assigning the
                // view group already held leaves the entity untouched.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
                {
                    this.Instance.Parent = value;
                }
            }
        }

        #endregion
        #region ViewGroup

        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup ViewGroup
        {
            get
            {
                // The client side of the dependency is read from ClientElement. Every other
                // relationship property below reads or writes ServerElement instead.
                if (this.Instance == null)
                    return null;
                // Requests the client element as a ViewGroup, matching the Subsets mapping onto
                // IDependsRelationship's ClientElement.
                return this.Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ClientElement = null;
                    return;
                }
            
                // Like the parent setter, this writes only when the value is new by Equals.
                // Setting ViewGroup therefore never disturbs ServerElement or Parent.
                if (this.Instance.ClientElement == null || !this.Instance.ClientElement.Equals(value))
                {
                    this.Instance.ClientElement = value;
                }
            }
        }

        #endregion
        #region EarnedValueChartInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")]
        public virtual IDomainEntityWrapper EarnedValueChartInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Wrapper-typed properties like this one look at the untyped server element and
				// identify the target by its SubtypeName string rather than by a CLR type.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				// The ?. operator makes a missing server element compare as null, so the check
				// fails and the getter returns null. The string must match the third argument of
				// this property's Subsets attribute, so both have to change together on a rename.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")
				{
                    // Only on a name match is the entity handed to EntityService to obtain the
                    // wrapper registered under that name, along with this instance's session.
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                // Clearing any server-element property empties the one shared ServerElement slot,
                // whichever property last set it.
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The incoming wrapper is unwrapped with GetInstance and an as cast. An object
                // that is not an IDomainElement casts to null, and that null is what the
                // comparison and the assignment then use.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	// Overwrites the shared slot. After this assignment, every other
                	// server-element property whose subtype name differs reads back as null.
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region ClassDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
        public virtual IDomainEntityWrapper ClassDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Diagram targets are read as IDiagramElement, while chart and board targets such
				// as EarnedValueChartInstance are read as IDomainElement. The subtype-name test
				// works the same way for both.
				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				// Example: if ServerElement holds a diagram whose SubtypeName is the ClassDiagram
				// name, this getter returns a wrapper, while PackageDiagram, BlockDiagram and
				// every other wrapper-typed property here return null.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The unwrapped diagram is compared by Equals, so reassigning a wrapper around the
                // same diagram causes no write.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region CustomizedViewType

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType CustomizedViewType
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Typed targets such as CustomizedViewType need no name check; the entity's
                // GetServerElementAs is asked for that CLR type directly.
                return this.Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // A typed target is stored as given, with no unwrapping, because it is already an
                // entity rather than a wrapper.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                {
                    this.Instance.ServerElement = value;
                }
            }
        }

        #endregion
        #region OrganizationResourceChartInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")]
        public virtual IDomainEntityWrapper OrganizationResourceChartInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// The same untyped read-and-match pattern as EarnedValueChartInstance, with this
				// property's own subtype name.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Setting this replaces whatever diagram, chart or query another server-element
                // property had stored.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region StateMachine

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine StateMachine
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Reads the server element as IStateMachine, an interface rather than a concrete
                // entity class.
                return this.Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Written only when empty or different by Equals. An assignment of the state
                // machine already held is a no-op.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                {
                    this.Instance.ServerElement = value;
                }
            }
        }

        #endregion
        #region QueryInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance QueryInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Requests the server element as a QueryInstance. QueryInstanceReference and
                // HierarchicalQuery below read the same slot as their own types.
                return this.Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Assigning a QueryInstance here replaces any Document, FileProduct or other
                // target held in the same slot.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                {
                    this.Instance.ServerElement = value;
                }
            }
        }

        #endregion
        #region OrganizationPerformanceChartInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance")]
        public virtual IDomainEntityWrapper OrganizationPerformanceChartInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// The component path in the matched name, RequirementComponent here, is part of
				// the string. A name from another component will not match.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance")
				{
                    // The subtype name passed to GetWrapperInstance is the same literal the
                    // condition tested, so the two must be kept identical.
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Unwraps with GetInstance before comparing, so the comparison is between
                // entities, not between wrapper objects.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region RequirementsDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
        public virtual IDomainEntityWrapper RequirementsDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Read as IDiagramElement, like the other diagram-typed properties.
				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				// An element of any other subtype, even another diagram kind, falls through to the
				// null return below.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The as IDiagramElement cast is applied twice, once for the comparison and once
                // for the assignment, and both see the same unwrapped object.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region GoalDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
        public virtual IDomainEntityWrapper GoalDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				// Note the singular GoalEntityWrapper namespace segment in this name; the match is
				// an exact string comparison, so the spelling must agree with the stored
				// SubtypeName.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Null input was handled above, so here value is non-null and only the unwrapped
                // entity decides whether a write happens.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region SystemContextDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
        public virtual IDomainEntityWrapper SystemContextDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				// The same goal namespace as GoalDiagram; only the final type name tells the two
				// apart.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Writing a system context diagram makes GoalDiagram read back as null, since both
                // share ServerElement.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region PackageDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
        public virtual IDomainEntityWrapper PackageDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				// Each match tests exactly one name. A server element holding a subclass-like
				// variant with a different SubtypeName is not recognised.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The setter itself checks no subtype. Any diagram wrapper assigned here is
                // stored, even one whose SubtypeName belongs to another property.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region BlockDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual IDomainEntityWrapper BlockDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				// BlockDiagram and InternalBlockDiagram share the BlockEntityWrappers namespace
				// and differ only by the final segment of the name.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // When the unwrapped value differs by Equals, it replaces the current server
                // element; otherwise the entity is left as it was.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region ProjectResourceWorkloadChartInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")]
        public virtual IDomainEntityWrapper ProjectResourceWorkloadChartInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;

				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				// A workload chart is read as IDomainElement, not IDiagramElement, even though it
				// is displayed in a view group.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The as IDomainElement cast yields null for an object of another kind. The slot
                // would then be cleared whenever it currently holds something.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region UseCaseDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
        public virtual IDomainEntityWrapper UseCaseDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				// Use case diagrams come from the UseCaseComponent namespace given in the Subsets
				// attribute above.
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The comparison guards against rewriting the same diagram, as in the other
                // diagram setters.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region UpdatedMethod

        /// <summary>
        /// Invoked when the entity is updated.
        /// To modify this, you can add, replace or remove update methods
        /// using AddUpdatedMethod, RemoveUpdatedMethod.
        /// </summary>
        public static Action<RiaSession, ViewGroupReferenceItem, string> UpdatedMethod
        {
            // Null until AddUpdatedMethod registers something.
            get { return _updatedMethod; }
            // Stores the combined delegate with one atomic exchange.
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Trigger this instance's update methods
        /// when this instance has been updated.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // With no subscribers, nothing happens and no exception is raised.
            if (UpdatedMethod != null)
            {
                // A multicast Action runs every subscriber in the order it was added. If one
                // throws, the remaining ones do not run and the exception reaches the caller.
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Invokes this instance's update methods for the given property.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the same static delegate as EntityUpdated. The ?. form reads UpdatedMethod once
            // and skips the call when it is null.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        #endregion
        #region DeletedMethod

        /// <summary>
        /// Invoked when the entity is deleted.
        /// To modify this, you can add, replace or remove delete methods
        /// using AddDeletedMethod, RemoveDeletedMethod.
        /// </summary>
        public static Action<RiaSession, ViewGroupReferenceItem> DeletedMethod
        {
            // Null until AddDeletedMethod registers something.
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Trigger this instance's delete methods
        /// when this instance has been deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            // Deletion hooks run only if at least one is registered; otherwise this method does
            // nothing.
            if (DeletedMethod != null)
            {
                // Subscribers receive the wrapper rather than the raw entity, with the session
                // taken from this instance.
                DeletedMethod(this.RiaSession, this);
            }
        }

        #endregion
        #region Add custom methods
        /// <summary>
        /// Adds a validation method that is called when a user submits changes to
        /// save entities.
        /// </summary>
        /// <param name="validationMethod">Method that validates an instance of the ViewGroupReferenceItem and return 
        /// list of violations, or empty string if successful.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void AddValidationMethod(Func<RiaSession, ViewGroupReferenceItem, string> validationMethod)
        {
            // Combining onto a null delegate yields the added method itself. Adding the same
            // method twice registers it twice, so it runs twice and its message appears twice in
            // Validate's output.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a validation method previously added as using the AddValidationMethod.
        /// </summary>
        /// <param name="validationMethod">Method to remove.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void RemoveValidationMethod(Func<RiaSession, ViewGroupReferenceItem, string> validationMethod)
        {
            // Removes the last matching registration only. Removing a method that was never added
            // changes nothing, and removing the final one leaves ValidationMethod null.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Add an update method that is called when an underlying element is updated.
        /// </summary>
        /// <param name="updatedMethod">Method to invoke when the underlying element is updated.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void AddUpdatedMethod(Action<RiaSession, ViewGroupReferenceItem, string> updatedMethod)
        {
            // Registration is process-wide because the delegate is static, so the method runs for
            // updates on every ViewGroupReferenceItem.
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes an update method previously added by using AddUpdatedMethod.
        /// </summary>
        /// <param name="updatedMethod">Method to remove.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void RemoveUpdatedMethod(Action<RiaSession, ViewGroupReferenceItem, string> updatedMethod)
        {
            // Removes the last matching occurrence. Any duplicate registrations still fire until
            // each one is removed.
            UpdatedMethod -= updatedMethod;
        }
        #endregion
        #region SavedMethod

        /// <summary>
        /// Invoked when the entity is saved.
        /// To modify this, you can add, replace or remove save methods
        /// using AddSavedMethod, RemoveSavedMethod.
        /// </summary>
        public static Action<RiaSession, ViewGroupReferenceItem> SavedMethod
        {
            // Null until AddSavedMethod registers something.
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Trigger this instance's save methods
        /// when this instance has been saved.
        /// </summary>
        public override void EntitySaved()
        {
            // No registered save hooks means the call returns without effect.
            if (SavedMethod != null)
            {
                // Each subscriber runs synchronously on the calling thread, in order of
                // registration.
                SavedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Add a save method that is called when an underlying element is saved.
        /// </summary>
        /// <param name="savedMethod">Method to invoke when the underlying element is saved.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void AddSavedMethod(Action<RiaSession, ViewGroupReferenceItem> savedMethod)
        {
            // Adding null leaves the existing delegate unchanged, because combining with null
            // returns the other operand.
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a save method previously added by using AddSavedMethod.
        /// </summary>
        /// <param name="savedMethod">Method to remove.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void RemoveSavedMethod(Action<RiaSession, ViewGroupReferenceItem> savedMethod)
        {
            // Removal goes through the private setter, so the stored delegate is replaced with one
            // atomic write.
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Add a delete method that is called when an underlying element is deleted.
        /// </summary>
        /// <param name="deletedMethod">Method to invoke when the underlying element is deleted.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void AddDeletedMethod(Action<RiaSession, ViewGroupReferenceItem> deletedMethod)
        {
            // Delete hooks added here are invoked by EntityDeleted for every instance of this
            // wrapper.
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a delete method previously added by using AddDeletedMethod.
        /// </summary>
        /// <param name="deletedMethod">Method to remove.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void RemoveDeletedMethod(Action<RiaSession, ViewGroupReferenceItem> deletedMethod)
        {
            // Once the last delete method is removed, DeletedMethod is null again and
            // EntityDeleted does nothing.
            DeletedMethod -= deletedMethod;
        }
        #endregion
        #region OrganizationRoadMapChartInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")]
        public virtual IDomainEntityWrapper OrganizationRoadMapChartInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Road-map charts for organizations are matched by their ActivityComponent name;
				// ProjectRoadMapChartInstance below uses a different name and so a separate
				// property.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // If the unwrapped value equals the current server element, the entity is not
                // written.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region ActivityDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
        public virtual IDomainEntityWrapper ActivityDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Activity diagrams come from the ModelActivityComponent namespace, distinct from
				// the ActivityComponent used by the chart properties.
				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Unwrapped and compared like the other diagram setters; the same diagram assigned
                // again causes no change.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region EarnedValueAnalysis

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis")]
        public virtual IDomainEntityWrapper EarnedValueAnalysis
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// EarnedValueAnalysis and EarnedValueChartInstance share a namespace but have
				// different final names, so at most one of them is non-null at a time.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Storing this target clears every other server-element view, since they all read
                // the same slot.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region UserStoryBoard

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")]
        public virtual IDomainEntityWrapper UserStoryBoard
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// A user story board is an IDomainElement target matched by its full
				// ActivityComponent name.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // A non-null wrapper whose instance is not an IDomainElement ends up storing null
                // through the cast.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region BurnupChartInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")]
        public virtual IDomainEntityWrapper BurnupChartInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Burn-up charts follow the same name-matching read as the other chart properties.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Written only when empty or different by Equals.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }   
            }
        }

        #endregion
        #region EntityLifecycleUpdatedMethod

        /// <summary>
        /// Invoked when the entity is Updated.
        /// To modify this, you can add, replace or remove update methods
        /// using AddEntityLifecycleUpdatedMethod, RemoveEntityLifecycleUpdatedMethod.
        /// </summary>
        public static Action<RiaSession, ViewGroupReferenceItem> EntityLifecycleUpdatedMethod
        {
            // Null until AddEntityLifecycleUpdatedMethod registers something.
            get { return _entityLifecycleUpdatedMethod; }
            // Atomic store of the combined delegate, like the other hook properties.
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Trigger this instance's lifecycle update methods
        /// when this instance has been updated.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // This hook is separate from UpdatedMethod and receives no property name. Subscribers
            // to one are not called for the other.
            if (EntityLifecycleUpdatedMethod != null)
            {
                // Runs every registered lifecycle method in order; an exception stops the
                // remaining ones.
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Add an update method that is called when an underlying element is updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Method to invoke when the underlying element is updated.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ViewGroupReferenceItem> entityLifecycleUpdatedMethod)
        {
            // The registration applies to all instances in the running application, not to one
            // entity.
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes an update method previously added by using AddEntityLifecycleUpdatedMethod.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Method to remove.</param>
        /// <remarks>Caution! This is only applied to the current application instance.
        /// </remarks>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ViewGroupReferenceItem> entityLifecycleUpdatedMethod)
        {
            // Removes the last matching registration; an unknown method leaves the delegate
            // unchanged.
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        #endregion
        #region DashBoard

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
        public virtual IDomainEntityWrapper DashBoard
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Dashboards live in the ReportingComponent namespace, spelled with a singular
				// ReportingEntityWrapper segment.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The dashboard wrapper is unwrapped to its IDomainElement before the comparison.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region CumulativeFlowDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")]
        public virtual IDomainEntityWrapper CumulativeFlowDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Cumulative flow diagrams are read as IDomainElement despite the name, matching
				// the IDomainElement cast in the setter.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Assigning here replaces any board, chart, diagram or typed target held in
                // ServerElement.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region FileProduct

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct FileProduct
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // A typed target read directly as FileProduct, with no subtype-name matching.
                return this.Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The FileProduct is stored as given, since it is already an entity rather than a
                // wrapper.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                {
                    this.Instance.ServerElement = value;
                }
            }
        }

        #endregion
        #region InternalBlockDiagram

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
        public virtual IDomainEntityWrapper InternalBlockDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// The read is typed as IDiagramElement; the name test then separates it from
				// BlockDiagram.
				var serverElement = this.Instance.GetServerElementAs<IDiagramElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The same unwrap, compare and assign steps as BlockDiagram. Both write the one
                // shared slot.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDiagramElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDiagramElement;
                }
            }
        }

        #endregion
        #region KanbanBoard

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]
        public virtual IDomainEntityWrapper KanbanBoard
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// KanbanBoard and ElementKanbanBoard come from different components,
				// ActivityComponent and CoreComponent, so a board matches at most one of them.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Written only when the unwrapped board differs from what is stored.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region ElementKanbanBoard

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
        public virtual IDomainEntityWrapper ElementKanbanBoard
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// A CoreComponent name is required here; an ActivityComponent Kanban board returns
				// null from this property.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // As with every server-element setter, the value's subtype is not checked before
                // storing.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region QueryInstanceReference

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceReference QueryInstanceReference
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Read as QueryInstanceReference, a different entity type from QueryInstance,
                // though both come from the same slot.
                return this.Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceReference>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Written only when empty or different by Equals.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                {
                    this.Instance.ServerElement = value;
                }
            }
        }

        #endregion
        #region HierarchicalQuery

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery HierarchicalQuery
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Read as HierarchicalQuery through the typed accessor.
                return this.Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // A hierarchical query stored here makes QueryInstance and QueryInstanceReference
                // read whatever their typed accessors give for it.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                {
                    this.Instance.ServerElement = value;
                }
            }
        }

        #endregion
        #region Document

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Document Document
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // A Document is read as a typed entity through GetServerElementAs.
                return this.Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Document>();
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The Document is stored directly when it differs from the current server element.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                {
                    this.Instance.ServerElement = value;
                }
            }
        }

        #endregion
        #region ProjectRoadMapChartInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance")]
        public virtual IDomainEntityWrapper ProjectRoadMapChartInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Project road-map charts are matched separately from the organization road-map
				// charts above, by their own name.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // The unwrapped chart is compared and stored like the other chart setters.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }

        #endregion
        #region EarnedValueTreeMapChartInstance

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance")]
        public virtual IDomainEntityWrapper EarnedValueTreeMapChartInstance
        {
            get
            {
                if (this.Instance == null)
                    return null;

				// Another ActivityComponent chart matched by exact subtype name.
				var serverElement = this.Instance.GetServerElementAs<IDomainElement>();
				if (serverElement?.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance")
				{
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance", serverElement);
				}
				return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
            
                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
            
                // Stores the unwrapped chart, replacing whatever server element another property
                // had set.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                	this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }   
            }
        }

        #endregion

        #endregion
        
        /// <summary>
        /// Wraps an existing dependency entity. Both arguments are required, and the wrapper adds
        /// no hooks of its own during construction.
        /// </summary>
        public ViewGroupReferenceItem(RiaSession session, IDomainDependency instance)
        {
            // Checked before anything is assigned, so a failed construction leaves no
            // half-initialised wrapper.
            if(session == null)
            {
                throw new ArgumentNullException("session");
            }
            if(instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            // The entity is passed through EntityService.UnproxyEntity with the session before
            // being stored, so Instance holds whatever form that call returns rather than the
            // argument itself.
            this.Instance = EntityService.UnproxyEntity<IDomainDependency>( session, instance );
        }

		/// <summary>
		/// Creates a wrapper around a brand-new dependency entity. Only the session is required.
		/// </summary>
		public ViewGroupReferenceItem(RiaSession session)
        {
            if(session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
			// A new entity is created here, so this wrapper starts with no parent, client or
			// server element until they are assigned.
			this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency();
			// Tags the new entity with this wrapper's full type name. That is the same kind of
			// string the wrapper-typed getters compare SubtypeName against when deciding which
			// wrapper an element belongs to.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem";
        }
    }
}
