/*
 * Wraps one IDomainElement as a typed requirement: its text, number and flag fields live as named
 * property records in DomainElementProperties, while Name, StereoType, Id and Version are read
 * straight from the element. Relationship getters scan the element's Servers, Clients,
 * Dependencies, DomainElements or DiagramElements collections, keep only entries whose SubtypeName
 * matches a full wrapper type name, and wrap each match in a new wrapper object. Every setter that
 * changes a property record calls EntityUpdated and then Instance.Touch. Lifecycle hooks
 * (validate, updated, deleted, saved, lifecycle updated) are static multicast delegates, so
 * handlers registered through the Add methods fire for every Requirement in the process. The
 * explicit ISimilaritySearchElement members build search text from Name and the plain-text form of
 * Content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;



namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers { 
    /// <summary>
	/// Domain Entity Wrapper Class for Entity "Requirement".
	/// </summary>
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.Copy | CopyMoveAction.Move | CopyMoveAction.Link, false)]
    public class Requirement : AbstractDomainEntityWrapper, ISimilaritySearchElement
    {
        #region Fields
    	
        /// <summary>
        /// Static hook for Validate; it holds every registered validator as one multicast delegate
        /// and is shared by all Requirement instances. It changes only through AddValidationMethod
        /// and RemoveValidationMethod, because the ValidationMethod setter is private.
        /// </summary>
        private static Func<RiaSession, Requirement, string> _validationMethod; 
        /// <summary>
        /// Static multicast hook called by EntityUpdated and InvokeUpdatedMethods with the session,
        /// the wrapper and the name of the changed property; null when no handler is registered.
        /// </summary>
        private static Action<RiaSession, Requirement, string> _updatedMethod; 
        /// <summary>
        /// Static multicast hook called by EntityDeleted; changed only through AddDeletedMethod and
        /// RemoveDeletedMethod.
        /// </summary>
        private static Action<RiaSession, Requirement> _deletedMethod; 
        /// <summary>
        /// Static multicast hook called by EntitySaved; changed only through AddSavedMethod and
        /// RemoveSavedMethod.
        /// </summary>
        private static Action<RiaSession, Requirement> _savedMethod; 
        /// <summary>
        /// Static multicast hook called by EntityLifecycleUpdated; changed only through
        /// AddEntityLifecycleUpdatedMethod and RemoveEntityLifecycleUpdatedMethod.
        /// </summary>
        private static Action<RiaSession, Requirement> _entityLifecycleUpdatedMethod; 

        /// <summary>
        /// Session passed to every hook and to every wrapper built by the relationship getters, so
        /// related wrappers share the session of the requirement that produced them.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped element that every property reads and writes; both constructors set it and
        /// it is never replaced afterwards, since the setter is private.
        /// </summary>
        public IDomainElement Instance { get; private set; }
        
        #endregion

        #region Instance Access

        /// <summary>
        /// Returns the wrapped IDomainEntity
        /// </summary>
        public override object GetInstance()
        {
            // Returns the wrapped element typed as object, which lets base-class code reach it
            // without knowing the concrete wrapper type.
            return Instance;
        }

        #endregion

        #region Transient and Deletion Handling

        /// <summary>
        /// The transient, persistent and deleted flags are not stored by the wrapper; each read
        /// forwards to the wrapped element, so it always reflects that element's current state.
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

        #endregion

        #region Identity

        /// <summary>
        /// Id and Version come straight from the wrapped element; both return 0 when no element is
        /// wrapped rather than throwing.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public long Id
        {
            get
            {
                if (Instance == null)
                    return 0;

                return Instance.Id;
            }
        }

        [DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get
            {
                if (Instance == null)
                    return 0;

                return Instance.Version;
            }
        }

        #endregion

        #region Constructors
        
        /// <summary>
		/// Initializes a new instance of the Requirement class that wraps the given RiaFramework IDomainEntity instance.
		/// Wrapped functionality is initialized based on the properties of the given IDomainEntity.
		/// </summary>
		public Requirement(RiaSession session, IDomainElement instance)
        {
            // Both arguments are required; a null session or element fails immediately with
            // ArgumentNullException naming the bad parameter, before any state is assigned.
            if (session == null)
                throw new ArgumentNullException("session");
            if(instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            // The wrapper keeps the element returned by EntityService.UnproxyEntity, not the
            // object passed in, so Instance may be a different reference from the instance
            // argument.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
		/// Initializes a new instance of the Requirement class and wraps a new RiaFramework IDomainEntity instance.
		/// </summary>
		public Requirement(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            RiaSession = session;
            // Creates a fresh element for a requirement that does not yet exist in the store; the
            // session is still required because later hooks and relationship wrappers use it.
            Instance = new IDomainElement();
            // The subtype name is the full type name of this wrapper, the same string format the
            // relationship getters compare SubtypeName against when they pick out entries of one
            // kind.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stored as a string property record named "Identifier"; the getter returns an empty
        /// string when no record exists or its value is null, so callers never see null.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public string Identifier
        {
            get
            {
                // Empty string is the default; it is replaced only when a record is found and its
                // ValueAsString is not null.
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (_myProperty != null && (_myProperty.ValueAsString != null))
                {
                    _propertyValue = _myProperty.ValueAsString;
                }
                return _propertyValue;
            }
            set
            {
                // Looks up the first record with this name; if several records share the name,
                // only the first is read or written.
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (_myProperty == null)
                {
                    // When no record exists yet, a new one is created and the value is written
                    // without comparing. Example: setting "" on a requirement with no record still
                    // creates the record and notifies listeners, even though the getter already
                    // returned "".
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "Identifier";
                    // The new record is tied to this requirement by setting its DomainElement
                    // reference to the wrapped element.
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsString = value;

                    // Listeners are notified before Touch, so an updated handler sees the new
                    // value already stored on the record.
                    EntityUpdated("Identifier");
                    Instance.Touch();
                }
                else
                {
                    // An existing record is written only when the value differs by string
                    // equality; setting the same text again neither notifies nor touches. Setting
                    // null over "abc" counts as a change, stores null and makes the getter return
                    // "".
                    if (_myProperty.ValueAsString != value)
                    {
                        _myProperty.ValueAsString = value;

                        EntityUpdated("Identifier");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Rich-text property stored in the record's ValueAsRtf field; the getter returns an empty
        /// string when the record or its RTF value is missing.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string Content
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
                // Only ValueAsRtf is consulted, so a record named "Content" that holds its text in
                // another value field reads back as an empty string.
                if (_myProperty != null && (_myProperty.ValueAsRtf != null))
                {
                    _propertyValue = _myProperty.ValueAsRtf;
                }
                return _propertyValue;
            }
            set
            {
                // Same pattern as Identifier but on ValueAsRtf: create and notify when absent,
                // otherwise notify only when the stored RTF differs from the new value.
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "Content";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsRtf = value;

                    EntityUpdated("Content");
                    Instance.Touch();
                }
                else
                {
                    // The comparison is on the raw RTF text, so two RTF strings that render the
                    // same but differ in markup count as a change and trigger EntityUpdated.
                    if (_myProperty.ValueAsRtf != value)
                    {
                        _myProperty.ValueAsRtf = value;

                        EntityUpdated("Content");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Provides access to the element which contains this requirement
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            // The parent is read through GetParentAs with IPackage; Package and ParentAsPattern
            // both read and write the same Instance.Parent, so assigning one replaces the other.
            get
            {
                if(Instance == null)
                    return null;
			
                return Instance.GetParentAs<IPackage>();
            }
            set
            {
                // Assignment is ignored when no element is wrapped.
                if(Instance == null)
                    return;
			
                // Null clears the parent; a non-null value is assigned only when there is no
                // parent yet or the current one is not Equal to it, so setting the same package
                // twice writes once.
                if(value == null)
                    Instance.Parent = null;

                else if(Instance.Parent == null || !(Instance.Parent.Equals(value)))
                    Instance.Parent = value;
            }
        }
        
        /// <summary>
		///derived derive relationship from requirement to requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship")]
        public virtual IList<DerivedReqRship> OutgoingDerivedReqRships
        {
            // Each read builds a new list of new wrapper objects; adding to or removing from the
            // returned list does not change the model. An empty list comes back when no element is
            // wrapped.
            get
            {
                IList<DerivedReqRship> list = new List<DerivedReqRship>();
				if (Instance == null) {
						return list;
				}

                // Outgoing relationships come from Servers; OfType drops entries that are not
                // IDomainDependency, and the Where keeps only those whose SubtypeName equals the
                // DerivedReqRship wrapper's full type name.
                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship"))
                {
                    // Each match is wrapped with this requirement's session, so two reads return
                    // distinct wrapper objects for the same underlying dependency.
                    list.Add(new DerivedReqRship(RiaSession, instance));
                }
                return list;
            }
        }

        /// <summary>
		///container relationship from a requirement to a requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship")]
        public virtual IList<ContainsReqRship> OutgoingContainsReqRship
        {
            // Same scan as OutgoingDerivedReqRships over Servers, keeping entries with the
            // ContainsReqRship subtype name.
            get
            {
                IList<ContainsReqRship> list = new List<ContainsReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship"))
                {
                    list.Add(new ContainsReqRship(RiaSession, instance));
                }
                return list;
            }
        }

        /// <summary>
		///refines relationship from requirement to requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")]
        public virtual IList<RefinesReqRship> IncomingRefinesReqRships
        {
            // Incoming relationships come from the Clients collection rather than Servers; the
            // filter keeps entries whose SubtypeName is the RefinesReqRship type name.
            get
            {
                IList<RefinesReqRship> list = new List<RefinesReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
                {
                    list.Add(new RefinesReqRship(RiaSession, instance));
                }
                return list;
            }
        }

        /// <summary>
		///quality feature satisfies relationship from quality feature to requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship")]
        public virtual IList<SatisfiesReqRship> SatisfiesReqRship
        {
            // Scans Clients for SatisfiesReqRship entries and wraps each; an empty list is
            // returned when no element is wrapped or nothing matches.
            get
            {
                IList<SatisfiesReqRship> list = new List<SatisfiesReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship"))
                {
                    list.Add(new SatisfiesReqRship(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///reverse access to req relationship from requirement to requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship")]
        public virtual IList<DerivedReqRship> IncomingDerivedReqRships
        {
            // Counterpart of OutgoingDerivedReqRships: the same subtype filter applied to Clients,
            // so a derive relationship between two requirements appears outgoing on one side and
            // incoming on the other.
            get
            {
                IList<DerivedReqRship> list = new List<DerivedReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship"))
                {
                    list.Add(new DerivedReqRship(RiaSession, instance));
                }
                return list;
            }
        }

        /// <summary>
        /// Scans Clients for ContainsReqRship entries, the incoming side of
        /// OutgoingContainsReqRship.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship")]
        public virtual IList<ContainsReqRship> IncomingContainsReqRship
        {
            get
            {
                IList<ContainsReqRship> list = new List<ContainsReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship"))
                {
                    list.Add(new ContainsReqRship(RiaSession, instance));
                }
                return list;
            }
        }

        /// <summary>
        /// Diagram nodes come from DiagramElements; only IAbstractDiagramNode entries with the
        /// RequirementNode subtype name are wrapped.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")]
        public virtual IList<RequirementNode> RequirementNodes
        {
            get
            {
                IList<RequirementNode> list = new List<RequirementNode>();
				if (Instance == null) {
						return list;
				}

                // OfType here filters to IAbstractDiagramNode, not IDomainDependency, because
                // DiagramElements holds diagram nodes rather than dependencies.
                foreach (IAbstractDiagramNode instance in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
                {
                    list.Add(new RequirementNode(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///element name
		/// </summary>
        [DomainElementInstancePropertyAttribute()]
        public string Name
        {
            // Name lives on the element itself, not in a property record, so there is no
            // empty-string default; whatever the element holds, including null, is returned.
            get
            {
				return Instance.Name;
            }
            set
            {
				// Unlike the property-record setters, this writes straight to the element and
				// neither calls EntityUpdated nor Touch here.
				Instance.Name = value;
            }
        }
        
        /// <summary>
        /// StereoType is read and written directly on the element; like Name, its setter raises no
        /// updated notification from this class.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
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

        /// <summary>
        /// All user properties of the element - access is read only.
        /// For a specific property and value use GetProperty(name of your
        /// property) or use AddItemToAllProperties and RemoveItemFromAllProperties to
        /// add/remove the property item.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get 
            {
                // Returns the element's read-only collection, so callers change it only through
                // AddItemToAllProperties and RemoveItemFromAllProperties.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds an item to the AllProperties collection.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            // Forwards to the wrapped element; this class adds no check and no notification of its
            // own.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes an item from the AllProperties collection.
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            // Forwards the removal to the wrapped element without raising EntityUpdated.
            Instance.RemoveItemFromAllProperties(item);
        }
        
        /// <summary>
        /// Scans Dependencies instead of Servers or Clients, keeping ContainsReqRship entries and
        /// wrapping each in a new object per read.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship")]
        public virtual IList<ContainsReqRship> ChildContainsReqRships
        {
            get
            {
                IList<ContainsReqRship> list = new List<ContainsReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship"))
                {
                    list.Add(new ContainsReqRship(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Scans Dependencies for DerivedReqRship entries; the same subtype is also reachable
        /// through Servers and Clients in the Outgoing and Incoming getters.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship")]
        public virtual IList<DerivedReqRship> ChildDerivedReqRships
        {
            get
            {
                IList<DerivedReqRship> list = new List<DerivedReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship"))
                {
                    list.Add(new DerivedReqRship(RiaSession, instance));
                }
                return list;
            }
        }
        

        #endregion

        #region Events

		/// <summary>
		/// Calls all registered validation methods and returns their combined messages.
		/// </summary>
		public override string Validate()
		{
			// With no validator registered, validation yields an empty string.
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				// GetInvocationList splits the multicast delegate so each validator runs on its
				// own and its message can be joined; invoking the combined delegate directly would
				// keep only the last return value.
				foreach (Func<RiaSession, Requirement, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, Requirement, string>>())
				{
					// A newline goes before a message only when the text so far is non-empty.
					// Example: validators returning "", "B", "C" give "B" + NewLine + "C";
					// returning "A", "", "B" gives "A", then "A" + NewLine, then that text +
					// NewLine + "B", leaving an empty line in the middle.
					result = result + (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}
		
        /// <summary>
        /// Sets or gets the validation method to call in method Validate.
        /// </summary>
        public static Func<RiaSession, Requirement, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The private setter stores the new delegate with Interlocked.Exchange; only the
            // static Add and Remove methods call it.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
		/// <summary>
        /// Notifies listeners of entity changes.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // Called by every property-record setter with the property name; each registered
            // handler receives the session, this wrapper and that name.
            if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
        }


        /// <summary>
        /// Sets or gets the update method to call when an entity is updated.
        /// </summary>
        public static Action<RiaSession, Requirement, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            // The stored delegate is the combined list built by AddUpdatedMethod, so one invoke
            // runs every registered handler in the order of registration.
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }


        /// <summary>
		/// Notifies listeners of entity deletion.
        /// </summary>
        public override void EntityDeleted()
        {
            // Runs all registered delete handlers with the session and this wrapper; does nothing
            // when none are registered.
            if (DeletedMethod != null) DeletedMethod(RiaSession, this);
        }
        /// <summary>
        /// Sets or gets the delete method to call when an entity is deleted.
        /// </summary>
        public static Action<RiaSession, Requirement> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
		
        
        /// <summary>
		///attributee from a goal or use case to a requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp")]
        public virtual IList<GoalDerivedReqRshp> ChildGoalDeriveReqRshps
        {
            // Scans Dependencies for GoalDerivedReqRshp entries and wraps each with this
            // requirement's session.
            get
            {
                IList<GoalDerivedReqRshp> list = new List<GoalDerivedReqRshp>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp"))
                {
                    list.Add(new GoalDerivedReqRshp(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///derived derive relationship from use case to requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp")]
        public virtual IList<UseCaseDerivedReqRshp> ChildUseCaseDerivedReqRshps
        {
            get
            {
                IList<UseCaseDerivedReqRshp> list = new List<UseCaseDerivedReqRshp>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp"))
                {
                    list.Add(new UseCaseDerivedReqRshp(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///derived relationship from goal to requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp")]
        public virtual IList<GoalDerivedReqRshp> GoalDeriveReqRshps
        {
            // Scans Servers for GoalDerivedReqRshp entries; the Dependencies-based view of the
            // same subtype is ChildGoalDeriveReqRshps.
            get
            {
                IList<GoalDerivedReqRshp> list = new List<GoalDerivedReqRshp>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp"))
                {
                    list.Add(new GoalDerivedReqRshp(RiaSession, instance));
                }
                return list;
            }
        }

        
        /// <summary>
		///derived relationship from use case to requirement
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp")]
        public virtual IList<UseCaseDerivedReqRshp> UseCaseDerivedReqRshp
        {
            // Scans Servers for UseCaseDerivedReqRshp entries; the Dependencies-based view is
            // ChildUseCaseDerivedReqRshps.
            get
            {
                IList<UseCaseDerivedReqRshp> list = new List<UseCaseDerivedReqRshp>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp"))
                {
                    list.Add(new UseCaseDerivedReqRshp(RiaSession, instance));
                }
                return list;
            }
        }

        /// <summary>
        /// Child elements come from DomainElements, which already holds IDomainElement entries, so
        /// only the subtype filter is applied.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ReqDescriptiveUrl")]
        public virtual IList<ReqDescriptiveUrl> ChildReqDescriptiveLinks
        {
            get
            {
                IList<ReqDescriptiveUrl> list = new List<ReqDescriptiveUrl>();
				if (Instance == null) {
						return list;
				}

                // Keeps entries whose SubtypeName is the ReqDescriptiveUrl type name and wraps
                // each in a new ReqDescriptiveUrl.
                foreach (IDomainElement instance in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ReqDescriptiveUrl"))
                {
                    list.Add(new ReqDescriptiveUrl(RiaSession, instance));
                }
                return list;
            }
        }


        /// <summary>
        /// Rich-text record named "SourceOther"; getter and setter follow the Content pattern on
        /// ValueAsRtf, with an empty-string default.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string SourceOther
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceOther");
                if (_myProperty != null && (_myProperty.ValueAsRtf != null))
                {
                    _propertyValue = _myProperty.ValueAsRtf;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceOther");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "SourceOther";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsRtf = value;

                    EntityUpdated("SourceOther");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsRtf != value)
                    {
                        _myProperty.ValueAsRtf = value;

                        EntityUpdated("SourceOther");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Rich-text record named "ApproachAndReason", read and written through ValueAsRtf like
        /// Content.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string ApproachAndReason
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ApproachAndReason");
                if (_myProperty != null && (_myProperty.ValueAsRtf != null))
                {
                    _propertyValue = _myProperty.ValueAsRtf;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ApproachAndReason");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "ApproachAndReason";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsRtf = value;

                    EntityUpdated("ApproachAndReason");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsRtf != value)
                    {
                        _myProperty.ValueAsRtf = value;

                        EntityUpdated("ApproachAndReason");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Rich-text record named "RiskDescription"; a set with an unchanged value does nothing, a
        /// changed or first value notifies and touches.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string RiskDescription
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RiskDescription");
                if (_myProperty != null && (_myProperty.ValueAsRtf != null))
                {
                    _propertyValue = _myProperty.ValueAsRtf;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RiskDescription");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "RiskDescription";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsRtf = value;

                    EntityUpdated("RiskDescription");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsRtf != value)
                    {
                        _myProperty.ValueAsRtf = value;

                        EntityUpdated("RiskDescription");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Rich-text record named "RiskEstimation"; stored as RTF text like the other large-text
        /// fields, not as a number.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string RiskEstimation
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RiskEstimation");
                if (_myProperty != null && (_myProperty.ValueAsRtf != null))
                {
                    _propertyValue = _myProperty.ValueAsRtf;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RiskEstimation");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "RiskEstimation";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsRtf = value;

                    EntityUpdated("RiskEstimation");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsRtf != value)
                    {
                        _myProperty.ValueAsRtf = value;

                        EntityUpdated("RiskEstimation");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Rich-text record named "Procedures"; the matching plain-text reader is
        /// ProceduresAsPlainText.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string Procedures
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Procedures");
                if (_myProperty != null && (_myProperty.ValueAsRtf != null))
                {
                    _propertyValue = _myProperty.ValueAsRtf;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Procedures");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "Procedures";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsRtf = value;

                    EntityUpdated("Procedures");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsRtf != value)
                    {
                        _myProperty.ValueAsRtf = value;

                        EntityUpdated("Procedures");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Rich-text record named "OtherAcceptanceCriteria", following the same create-or-compare
        /// setter pattern as Content.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string OtherAcceptanceCriteria
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OtherAcceptanceCriteria");
                if (_myProperty != null && (_myProperty.ValueAsRtf != null))
                {
                    _propertyValue = _myProperty.ValueAsRtf;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OtherAcceptanceCriteria");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "OtherAcceptanceCriteria";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsRtf = value;

                    EntityUpdated("OtherAcceptanceCriteria");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsRtf != value)
                    {
                        _myProperty.ValueAsRtf = value;

                        EntityUpdated("OtherAcceptanceCriteria");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Rich-text record named "RemarksToAcceptance", following the same create-or-compare
        /// setter pattern as Content.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string RemarksToAcceptance
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RemarksToAcceptance");
                if (_myProperty != null && (_myProperty.ValueAsRtf != null))
                {
                    _propertyValue = _myProperty.ValueAsRtf;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RemarksToAcceptance");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "RemarksToAcceptance";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsRtf = value;

                    EntityUpdated("RemarksToAcceptance");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsRtf != value)
                    {
                        _myProperty.ValueAsRtf = value;

                        EntityUpdated("RemarksToAcceptance");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Relationship whose wrapper type belongs to the use-case component, so the list is typed
        /// as IDomainEntityWrapper and each entry is created by name through EntityService.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship")]
        public virtual IList<IDomainEntityWrapper> NeedsRships
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                // The null-conditional read yields null when no element is wrapped, and that null
                // is turned into an empty result list just below.
                ReadOnlyCollection<IDependsRelationship> clients = Instance?.Clients;
				if (clients == null) {
						return list;
				}

                foreach (IDomainDependency instance in clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship"))
                {
                    // GetWrapperInstance receives the same full type name used in the filter, so
                    // the subtype checked and the wrapper built are kept in step by that one
                    // string.
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship", instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Same pattern as NeedsRships for the goal component's stakeholder-interest relationship:
        /// Clients are filtered by subtype name and wrapped by name.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship")]
        public virtual IList<IDomainEntityWrapper> StakeholderReqInterestRelationships
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDependsRelationship> clients = Instance?.Clients;
				if (clients == null) {
						return list;
				}

                foreach (IDomainDependency instance in clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship", instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Scans Dependencies for DependsReqRship entries; Servers and Clients views of the same
        /// subtype follow as OutgoingDependsReqRships and IncomingDependsReqRships.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship")]
        public virtual IList<DependsReqRship> DependsReqRships
        {
            get
            {
                IList<DependsReqRship> list = new List<DependsReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship"))
                {
                    list.Add(new DependsReqRship(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Test-case verification relationships are found in Clients and built by name through
        /// EntityService, returned as IDomainEntityWrapper.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp")]
        public virtual IList<IDomainEntityWrapper> TestCaseVerifyReqRshps
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDependsRelationship> clients = Instance?.Clients;
				if (clients == null) {
						return list;
				}

                foreach (IDomainDependency instance in clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp", instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Scans Servers for DependsReqRship entries.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship")]
        public virtual IList<DependsReqRship> OutgoingDependsReqRships
        {
            get
            {
                IList<DependsReqRship> list = new List<DependsReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship"))
                {
                    list.Add(new DependsReqRship(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Scans Clients for DependsReqRship entries.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship")]
        public virtual IList<DependsReqRship> IncomingDependsReqRships
        {
            get
            {
                IList<DependsReqRship> list = new List<DependsReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship"))
                {
                    list.Add(new DependsReqRship(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Scans Clients for RequirementReference entries and wraps each with this requirement's
        /// session.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference")]
        public virtual IList<RequirementReference> RequirementReferences
        {
            get
            {
                IList<RequirementReference> list = new List<RequirementReference>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference"))
                {
                    list.Add(new RequirementReference(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Provides access to the element which contains this requirement
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            // Reads the parent as a Pattern through GetParentAs; it shares Instance.Parent with
            // Package.
            get
            {
                if(Instance == null)
                    return null;
			
                return Instance.GetParentAs<Pattern>();
            }
            set
            {
                // Ignored when no element is wrapped; otherwise null clears the parent and a
                // different value replaces it, while an Equal value leaves the parent untouched.
                if(Instance == null)
                    return;
			
                if(value == null)
                    Instance.Parent = null;

                else if(Instance.Parent == null || !(Instance.Parent.Equals(value)))
                    Instance.Parent = value;
            }
        }
        
        /// <summary>
        /// Scans Clients for ActivityRealizeReqRship entries.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship")]
        public virtual IList<ActivityRealizeReqRship> ActivityRealizeReqRships
        {
            get
            {
                IList<ActivityRealizeReqRship> list = new List<ActivityRealizeReqRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship"))
                {
                    list.Add(new ActivityRealizeReqRship(RiaSession, instance));
                }
                return list;
            }
        }
        


        #region Methods

        /// <summary>
        /// Adds the specified validation method
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, Requirement, string> validationMethod)
        {
            // Delegate.Combine appends the new validator; combining with a null current value
            // yields just the new one. Adding the same method twice makes it run twice per
            // Validate.
            ValidationMethod = (Func<RiaSession, Requirement, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Removes the specified validation method
        /// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, Requirement, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching entry; removing the only one sets the
            // hook back to null, and removing a method never added leaves it unchanged.
            ValidationMethod = (Func<RiaSession, Requirement, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Whole-number record named "PlannedWorkload" stored in ValueAsLong; the getter returns 0
        /// when the record is missing or its value is null.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [RelatedUnitAttribute(typeof(WorkloadUnit))]
        public long PlannedWorkload
        {
            get
            {
                // Zero is the default, so a missing record and a stored 0 read back the same.
                long _propertyValue = 0;
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PlannedWorkload");
                if (_myProperty != null)
                {
					if( _myProperty.ValueAsLong.HasValue) {
						_propertyValue = _myProperty.ValueAsLong.Value;
					}
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PlannedWorkload");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "PlannedWorkload";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsLong = value;

                    EntityUpdated("PlannedWorkload");
                    Instance.Touch();
                }
                else
                {
                    // ValueAsLong is nullable, so this is a lifted comparison: a record holding
                    // null compared with 0 is unequal, so setting 0 stores 0 and notifies even
                    // though the getter already returned 0.
                    if (_myProperty.ValueAsLong != value)
                    {
                        _myProperty.ValueAsLong = value;

                        EntityUpdated("PlannedWorkload");
                        Instance.Touch();
                    }
                }
            }
        }
        

        /// <summary>
        /// Adds the specified update method
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, Requirement, string> updatedMethod)
        {
            // Appends an updated handler with Delegate.Combine; handlers run in the order added.
            UpdatedMethod = (Action<RiaSession, Requirement, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Removes the specified update method
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, Requirement, string> updatedMethod)
        {
            // Removes the last matching updated handler; removing the final one leaves the hook
            // null, and EntityUpdated then does nothing.
            UpdatedMethod = (Action<RiaSession, Requirement, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
		/// Notifies listeners of entity storage.
        /// </summary>
        public override void EntitySaved()
        {
            // Runs all registered save handlers with the session and this wrapper; nothing happens
            // when none are registered.
            if (SavedMethod != null) SavedMethod(RiaSession, this);
        }
        /// <summary>
        /// Sets or gets the saved method to call when an entity is saved.
        /// </summary>
        public static Action<RiaSession, Requirement> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds the specified save method
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, Requirement> savedMethod)
        {
            // Appends a save handler with Delegate.Combine.
            SavedMethod = (Action<RiaSession, Requirement>)Delegate.Combine(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Removes the specified save method
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, Requirement> savedMethod)
        {
            // Removes the last matching save handler with Delegate.Remove.
            SavedMethod = (Action<RiaSession, Requirement>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Adds the specified delete method
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, Requirement> deletedMethod)
        {
            // Appends a delete handler with Delegate.Combine.
            DeletedMethod = (Action<RiaSession, Requirement>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Removes the specified delete method
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, Requirement> deletedMethod)
        {
            // Removes the last matching delete handler with Delegate.Remove.
            DeletedMethod = (Action<RiaSession, Requirement>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
		///links a requirement to a requirement attachment
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship")]
        public virtual IList<RequirementAttachRship> ChildRequirementAttachRships
        {
            // Scans Dependencies for RequirementAttachRship entries.
            get
            {
                IList<RequirementAttachRship> list = new List<RequirementAttachRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship"))
                {
                    list.Add(new RequirementAttachRship(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///links a requirement to a requirement attachment
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship")]
        public virtual IList<RequirementAttachRship> RequirementAttachRships
        {
            // Scans Servers for RequirementAttachRship entries.
            get
            {
                IList<RequirementAttachRship> list = new List<RequirementAttachRship>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship"))
                {
                    list.Add(new RequirementAttachRship(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///requirement to link requirement to userstory
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp")]
        public virtual IList<UseCaseSliceStoryRshp> ChildUseCaseSliceStoryRshps
        {
            // Scans Dependencies for UseCaseSliceStoryRshp entries.
            get
            {
                IList<UseCaseSliceStoryRshp> list = new List<UseCaseSliceStoryRshp>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp"))
                {
                    list.Add(new UseCaseSliceStoryRshp(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///requirement to link requirement to userstory
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp")]
        public virtual IList<UseCaseSliceStoryRshp> UseCaseSliceStoryRshps
        {
            // Scans Servers for UseCaseSliceStoryRshp entries.
            get
            {
                IList<UseCaseSliceStoryRshp> list = new List<UseCaseSliceStoryRshp>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp"))
                {
                    list.Add(new UseCaseSliceStoryRshp(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///shows if a requirement in ReqIF was maked as IsFixed or not
		/// </summary>
        [DomainElementPropertyAttribute()]
        public bool IsFixed
        {
            // Boolean record named "IsFixed" in ValueAsBool; the getter returns false when the
            // record is missing or holds null.
            get
            {
                bool _propertyValue = false;
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFixed");
                if (_myProperty != null)
                {
					if( _myProperty.ValueAsBool.HasValue) {
						_propertyValue = _myProperty.ValueAsBool.Value;
					}
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFixed");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "IsFixed";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsBool = value;

                    EntityUpdated("IsFixed");
                    Instance.Touch();
                }
                else
                {
                    // Lifted comparison on a nullable bool: a stored null compared with false is
                    // unequal, so setting false writes false and notifies even though the getter
                    // already returned false.
                    if (_myProperty.ValueAsBool != value)
                    {
                        _myProperty.ValueAsBool = value;

                        EntityUpdated("IsFixed");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Unlike the collection scans above, these elements are found by asking the element which
        /// domain elements of the SpecHierarchy subtype refer to it, using the session for that
        /// lookup.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> SpecHierarchies
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                // The result is null when no element is wrapped, because of the null-conditional
                // call.
                List<IDomainElement> _myDomainElements =
					Instance?.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy", RiaSession);

                // Null and an empty list are handled the same way: an empty wrapper list is
                // returned.
                if (_myDomainElements == null || _myDomainElements.Count == 0)
                {
                    return list;
                }
                else
                {
                    foreach (IDomainElement instance in _myDomainElements)
                    {
                        list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy", instance));
                    }
                    return list;
                }
            }
        }
        
        /// <summary>
        /// Same referencing lookup as SpecHierarchies, for elements of the ReqIfExchangeReference
        /// subtype, each wrapped by name through EntityService.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> ReqIfExchangeReference
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                List<IDomainElement> _myDomainElements =
					Instance?.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference", RiaSession);

                if (_myDomainElements == null || _myDomainElements.Count == 0)
                {
                    return list;
                }
                else
                {
                    foreach (IDomainElement instance in _myDomainElements)
                    {
                        list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference", instance));
                    }
                    return list;
                }
            }
        }


        /// <summary>
        /// Scans Dependencies for AssociatedProjectUser entries.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser")]
        public virtual IList<AssociatedProjectUser> ChildAssociatedProjectUsers
        {
            get
            {
                IList<AssociatedProjectUser> list = new List<AssociatedProjectUser>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser"))
                {
                    list.Add(new AssociatedProjectUser(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
		///association between a requirement and the associated project user
		/// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser")]
        public virtual IList<AssociatedProjectUser> AssociatedProjectUsers
        {
            // Scans Servers for AssociatedProjectUser entries.
            get
            {
                IList<AssociatedProjectUser> list = new List<AssociatedProjectUser>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser"))
                {
                    list.Add(new AssociatedProjectUser(RiaSession, instance));
                }
                return list;
            }
        }

        
        /// <summary>
        /// String record named "ReqIfIdentifier" in ValueAsString, with the same empty-string
        /// default and change check as Identifier.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public string ReqIfIdentifier
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
                if (_myProperty != null && (_myProperty.ValueAsString != null))
                {
                    _propertyValue = _myProperty.ValueAsString;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "ReqIfIdentifier";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsString = value;

                    EntityUpdated("ReqIfIdentifier");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsString != value)
                    {
                        _myProperty.ValueAsString = value;

                        EntityUpdated("ReqIfIdentifier");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// String record named "ReqIfAlternativeID" in ValueAsString, with the same empty-string
        /// default and change check as Identifier.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public string ReqIfAlternativeID
        {
            get
            {
                string _propertyValue = "";
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
                if (_myProperty != null && (_myProperty.ValueAsString != null))
                {
                    _propertyValue = _myProperty.ValueAsString;
                }
                return _propertyValue;
            }
            set
            {
                IDomainElementProperty _myProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
                if (_myProperty == null)
                {
                    _myProperty = new IDomainElementProperty();
                    _myProperty.PropertyName = "ReqIfAlternativeID";
                    _myProperty.DomainElement = Instance;
                    _myProperty.ValueAsString = value;

                    EntityUpdated("ReqIfAlternativeID");
                    Instance.Touch();
                }
                else
                {
                    if (_myProperty.ValueAsString != value)
                    {
                        _myProperty.ValueAsString = value;

                        EntityUpdated("ReqIfAlternativeID");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Notifies listeners of entity lifecycle update.
        /// </summary>
        public static Action<RiaSession, Requirement> EntityLifecycleUpdatedMethod
        {
            // Read-only from outside; the private setter stores the delegate with
            // Interlocked.Exchange and is used only by the Add and Remove methods below.
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds the specified entity lifecycle update method
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Requirement> entityLifecycleUpdatedMethod)
        {
            // Appends a lifecycle handler with Delegate.Combine.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, Requirement>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Removes the specified entity lifecycle update method
        /// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Requirement> entityLifecycleUpdatedMethod)
        {
            // Removes the last matching lifecycle handler with Delegate.Remove.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, Requirement>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

    	/// <summary>
    	/// Runs all registered lifecycle handlers with the session and this wrapper; nothing
    	/// happens when none are registered.
    	/// </summary>
    	public override void EntityLifecycleUpdated()
    	{
    		if(EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
    	}

        /// <summary>
        /// Scans Dependencies for MailDerivedReqRshp entries.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp")]
        public virtual IList<MailDerivedReqRshp> ChildMailDerivedReqRshps
        {
            get
            {
                IList<MailDerivedReqRshp> list = new List<MailDerivedReqRshp>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp"))
                {
                    list.Add(new MailDerivedReqRshp(RiaSession, instance));
                }
                return list;
            }
        }
        
        /// <summary>
        /// Scans Servers for MailDerivedReqRshp entries.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp")]
        public virtual IList<MailDerivedReqRshp> MailDerivedReqRshps
        {
            get
            {
                IList<MailDerivedReqRshp> list = new List<MailDerivedReqRshp>();
				if (Instance == null) {
						return list;
				}

                foreach (IDomainDependency instance in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp"))
                {
                    list.Add(new MailDerivedReqRshp(RiaSession, instance));
                }
                return list;
            }
        }
        /// <summary>
        /// Raises the updated hook for a given property name, the same call EntityUpdated makes,
        /// written with a null-conditional invoke.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
             UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        


		/// <summary>
		/// Iterator that yields "Name" and then "Content", the two properties that
		/// GetSimilaritySearchString reads.
		/// </summary>
		IEnumerable<string> ISimilaritySearchElement.ObservedSimilaritySearchPropertyNames
		{
			get
            {
				yield return "Name";
				yield return "Content";
            }
		}

		/// <summary>
		/// Builds the search text from the name and the plain-text content. Example: name "R1" and
		/// content text "Must log" give "R1", a newline, then "Must log"; when the content text is
		/// null or empty only "R1" is returned.
		/// </summary>
		string ISimilaritySearchElement.GetSimilaritySearchString()
		{
			// The plain-text value is read once here and again when building the result, so the
			// conversion runs twice when content exists.
			if (!String.IsNullOrEmpty(ContentAsPlainText))
			{
				return Name + Environment.NewLine + ContentAsPlainText;
			}
			else
            {
				return Name;
            }
		}

		/// <summary>
		/// Returns the plain-text form of Content, which is null when no element is wrapped.
		/// </summary>
		string ISimilaritySearchElement.GetContentString()
		{
			return ContentAsPlainText;
		}
		
        /// <summary>
        /// Converts the RTF Content record to plain text through the element's
        /// GetDomainPropertyValueAsPlainText; the result is null when no element is wrapped.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string ContentAsPlainText
        {
            get
            {
					IDomainElement _myEntity = Instance;

                    // The null-conditional call makes a missing element yield null rather than an
                    // empty string, which differs from the RTF getters.
                    return _myEntity?.GetDomainPropertyValueAsPlainText("Content");
            }
        }
        
        /// <summary>
        /// Plain-text view of the SourceOther rich-text record; null when no element is wrapped.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string SourceOtherAsPlainText
        {
            get
            {
					IDomainElement _myEntity = Instance;

                    return _myEntity?.GetDomainPropertyValueAsPlainText("SourceOther");
            }
        }
        
        /// <summary>
        /// Plain-text view of the ApproachAndReason rich-text record.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string ApproachAndReasonAsPlainText
        {
            get
            {
					IDomainElement _myEntity = Instance;

                    return _myEntity?.GetDomainPropertyValueAsPlainText("ApproachAndReason");
            }
        }
        
        /// <summary>
        /// Plain-text view of the RiskDescription rich-text record.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string RiskDescriptionAsPlainText
        {
            get
            {
					IDomainElement _myEntity = Instance;

                    return _myEntity?.GetDomainPropertyValueAsPlainText("RiskDescription");
            }
        }
        
        /// <summary>
        /// Plain-text view of the RiskEstimation rich-text record.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string RiskEstimationAsPlainText
        {
            get
            {
					IDomainElement _myEntity = Instance;

                    return _myEntity?.GetDomainPropertyValueAsPlainText("RiskEstimation");
            }
        }
        
        /// <summary>
        /// Plain-text view of the Procedures rich-text record.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string ProceduresAsPlainText
        {
            get
            {
					IDomainElement _myEntity = Instance;

                    return _myEntity?.GetDomainPropertyValueAsPlainText("Procedures");
            }
        }
        
        /// <summary>
        /// Plain-text view of the OtherAcceptanceCriteria rich-text record.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string OtherAcceptanceCriteriaAsPlainText
        {
            get
            {
					IDomainElement _myEntity = Instance;

                    return _myEntity?.GetDomainPropertyValueAsPlainText("OtherAcceptanceCriteria");
            }
        }
        
        /// <summary>
        /// Plain-text view of the RemarksToAcceptance rich-text record.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string RemarksToAcceptanceAsPlainText
        {
            get
            {
					IDomainElement _myEntity = Instance;

                    return _myEntity?.GetDomainPropertyValueAsPlainText("RemarksToAcceptance");
            }
        }
        #endregion

        #endregion


	}
}
