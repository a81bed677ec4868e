/*
 * Wraps a domain dependency entity held in Instance and presents it as a typed aggregation between
 * blocks. Scalar values such as role names, cardinalities, flags and RTF descriptions are not
 * fields of the entity. Each one lives in a record in DomainDependencyProperties, keyed by its
 * property name. A getter finds that record; a setter creates or changes it, then calls
 * EntityUpdated and Instance.Touch. Related elements are read by filtering the entity's
 * collections on an exact SubtypeName string, and each match is wrapped in a new wrapper bound to
 * the same RiaSession. Static multicast delegates, shared by every instance and built through the
 * Add and Remove methods, are run by Validate and by the Entity lifecycle overrides.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// The attribute names IDomainDependency, the entity type this wrapper keeps in Instance. Apart
    /// from static handlers, the only state is the session and that entity, so two wrappers holding
    /// the same Instance read and write the same data.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]
    public class BlockAggregation : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Combined validation function, static so every registration applies to all
        /// BlockAggregation instances. It stays null until AddValidationMethod adds a first
        /// handler, and Validate treats null as nothing to check.
        /// </summary>
        private static global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
            string
        > _validationMethod;

        /// <summary>
        /// Receives the session, the wrapper and the name of the changed property; both
        /// EntityUpdated and InvokeUpdatedMethods invoke it.
        /// </summary>
        private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
            global::System.String
        > _updatedMethod;

        /// <summary>
        /// Invoked by EntityDeleted; null means no deletion handlers are registered.
        /// </summary>
        private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > _deletedMethod;

        /// <summary>
        /// Invoked by EntitySaved. Like the other static delegates, this class writes it only
        /// through its property's private setter.
        /// </summary>
        private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > _savedMethod;

        /// <summary>
        /// Invoked by EntityLifecycleUpdated with the session and the wrapper, but no property
        /// name.
        /// </summary>
        private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Session passed to every handler and to each wrapper created by the relation getters; the
        /// constructors set it.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped entity, through which every scalar property and relation reads. The first
        /// constructor rejects a null argument and the second creates a new entity. The Id, Version
        /// and relation getters still check for null, falling back to 0, an empty list or null.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency Instance { get; private set; }
        /// <summary>
        /// Returns the underlying entity rather than the wrapper, for code that works with the base
        /// wrapper type.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        /// <summary>
        /// The lifecycle flags are read straight from the entity on every call, with nothing cached
        /// in the wrapper.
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
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public long Id
        {
            // Yields 0 when Instance is null instead of throwing.
            get { return Instance != null ? Instance.Id : 0; }
        }

        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public long Version
        {
            // Same null fallback as Id: 0 when no entity is held.
            get { return Instance != null ? Instance.Version : 0; }
        }

        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public string Name
        {
            get
            {
                // Name is a field of the entity, not a DomainDependencyProperties record, so this
                // accessor passes straight through and raises no EntityUpdated call itself.
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }

        /// <summary>
        /// The attribute ties this property to the StereoType member of IElement. Both get and set
        /// pass directly to the entity.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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
        /// Returns the entity's read-only collection. Because it cannot be changed through this
        /// reference, the wrapper offers AddItemToAllProperties and RemoveItemFromAllProperties for
        /// changes.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Forwards to the entity; no EntityUpdated notification or Touch call is made here.
        /// </summary>
        public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Forwards removal to the entity, again without notification.
        /// </summary>
        public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Wraps an existing entity. A null session or instance throws ArgumentNullException naming
        /// that parameter, before anything is stored.
        /// </summary>
        public BlockAggregation(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency instance)
        {
            if (session == null)
            {
                throw new global::System.ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new global::System.ArgumentNullException("instance");
            }
            RiaSession = session;
            // The stored entity is whatever EntityService.UnproxyEntity returns for this session,
            // not necessarily the reference passed in, so later comparisons should use Instance
            // rather than the constructor argument.
            Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Creates a wrapper around a brand-new entity; only a session is required.
        /// </summary>
        public BlockAggregation(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
            {
                throw new global::System.ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency();
            // SubtypeName is set to this class's full name. The relation getters in this class
            // pick out elements by exactly this kind of string, so the new entity can be
            // recognised as a BlockAggregation by such filters.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation";
        }

        /// <summary>
        /// Stored as a string record named ContainerRoleName in DomainDependencyProperties, not as
        /// an entity field. The getter and setter each find the record by that literal, so the two
        /// literals must stay identical or the value would be read and written in different
        /// records.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public string ContainerRoleName
        {
            get
            {
                // This default is returned when no record exists or its ValueAsString is null, so
                // this getter never returns null.
                string returnValue = "";
                // FirstOrDefault takes the first record with this name; if duplicates exist, reads
                // and writes both use that first one and ignore the rest.
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "ContainerRoleName");
                if (domainDependencyProperty != null && domainDependencyProperty.ValueAsString != null)
                {
                    returnValue = domainDependencyProperty.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "ContainerRoleName");
                // If no record exists, one is created, named, linked to Instance through
                // DomainDependency and given the value. Creation counts as a change even for null
                // or "". For example, setting "" with no record creates a record and notifies;
                // setting "" again finds the record, sees no difference and does nothing.
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
                    domainDependencyProperty.PropertyName = "ContainerRoleName";
                    domainDependencyProperty.DomainDependency = Instance;
                    domainDependencyProperty.ValueAsString = value;
                    // Notification comes before Touch, and update handlers receive
                    // "ContainerRoleName" as the property name.
                    EntityUpdated("ContainerRoleName");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsString != value)
                {
                    // A value is written only when it differs, by ordinal string comparison.
                    // Repeated sets of the same string raise no notification and do not touch the
                    // entity.
                    domainDependencyProperty.ValueAsString = value;
                    EntityUpdated("ContainerRoleName");
                    Instance.Touch();
                }
            }
        }


        /// <summary>
        /// Same record pattern as ContainerRoleName under the key ContainerCardinality. The
        /// attribute adds a query access restriction with the settings ReadOnly, ReadOnly and
        /// NoAccess.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public string ContainerCardinality
        {
            get
            {
                string returnValue = "";
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "ContainerCardinality");
                if (domainDependencyProperty != null && domainDependencyProperty.ValueAsString != null)
                {
                    returnValue = domainDependencyProperty.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "ContainerCardinality");
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
                    domainDependencyProperty.PropertyName = "ContainerCardinality";
                    domainDependencyProperty.DomainDependency = Instance;
                    domainDependencyProperty.ValueAsString = value;
                    EntityUpdated("ContainerCardinality");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsString != value)
                {
                    domainDependencyProperty.ValueAsString = value;
                    EntityUpdated("ContainerCardinality");
                    Instance.Touch();
                }
            }
        }


        /// <summary>
        /// Same string-record pattern under the key PartRoleName. It has no query access attribute,
        /// unlike the two cardinality properties.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        public string PartRoleName
        {
            get
            {
                string returnValue = "";
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "PartRoleName");
                if (domainDependencyProperty != null && domainDependencyProperty.ValueAsString != null)
                {
                    returnValue = domainDependencyProperty.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "PartRoleName");
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
                    domainDependencyProperty.PropertyName = "PartRoleName";
                    domainDependencyProperty.DomainDependency = Instance;
                    domainDependencyProperty.ValueAsString = value;
                    EntityUpdated("PartRoleName");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsString != value)
                {
                    domainDependencyProperty.ValueAsString = value;
                    EntityUpdated("PartRoleName");
                    Instance.Touch();
                }
            }
        }


        /// <summary>
        /// String record under PartCardinality, with the same query restriction as
        /// ContainerCardinality. The value is kept as free text, with no parsing or range check in
        /// this wrapper.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public string PartCardinality
        {
            get
            {
                string returnValue = "";
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "PartCardinality");
                if (domainDependencyProperty != null && domainDependencyProperty.ValueAsString != null)
                {
                    returnValue = domainDependencyProperty.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "PartCardinality");
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
                    domainDependencyProperty.PropertyName = "PartCardinality";
                    domainDependencyProperty.DomainDependency = Instance;
                    domainDependencyProperty.ValueAsString = value;
                    EntityUpdated("PartCardinality");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsString != value)
                {
                    domainDependencyProperty.ValueAsString = value;
                    EntityUpdated("PartCardinality");
                    Instance.Touch();
                }
            }
        }


        /// <summary>
        /// Boolean record under IsComposition, held in the record's nullable ValueAsBool rather
        /// than in ValueAsString.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public bool IsComposition
        {
            get
            {
                // Two cases both read as false here: a missing record, and a record whose
                // ValueAsBool has no value.
                bool returnValue = false;
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "IsComposition");
                if (domainDependencyProperty != null)
                {
                    if (domainDependencyProperty.ValueAsBool.HasValue)
                    {
                        returnValue = domainDependencyProperty.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
            set
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "IsComposition");
                // Setting false with no record still creates one and notifies. The stored value
                // becomes an explicit false instead of an absent one.
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
                    domainDependencyProperty.PropertyName = "IsComposition";
                    domainDependencyProperty.DomainDependency = Instance;
                    domainDependencyProperty.ValueAsBool = value;
                    EntityUpdated("IsComposition");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsBool != value)
                {
                    // The test compares a bool? with a bool. A record holding null differs from
                    // both true and false, so setting false on it writes false and notifies, even
                    // though the getter already returned false.
                    domainDependencyProperty.ValueAsBool = value;
                    EntityUpdated("IsComposition");
                    Instance.Touch();
                }
            }
        }


        /// <summary>
        /// RTF text kept in ValueAsRtf under the key Description; the attribute marks it as large
        /// text in RTF format. DescriptionAsPlainText reads the same key.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public string Description
        {
            get
            {
                string returnValue = "";
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "Description");
                // Only ValueAsRtf is consulted; a null RTF value reads as "".
                if (domainDependencyProperty != null && domainDependencyProperty.ValueAsRtf != null)
                {
                    returnValue = domainDependencyProperty.ValueAsRtf;
                }
                return returnValue;
            }
            set
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "Description");
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
                    domainDependencyProperty.PropertyName = "Description";
                    domainDependencyProperty.DomainDependency = Instance;
                    // The new record stores its value in ValueAsRtf, matching the getter. Changes
                    // are detected by exact string comparison, so any difference in the RTF markup
                    // counts as a change.
                    domainDependencyProperty.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsRtf != value)
                {
                    domainDependencyProperty.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Lists the edges among the entity's DiagramElements whose SubtypeName is exactly
        /// BlockAggregationLink's full name. The attribute arguments repeat that member and that
        /// subtype.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink> BlockAggregationLinks
        {
            get
            {
                // A fresh list is built on each read, so adding to or removing from the returned
                // list does not change the entity.
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink>();
                // With no entity, the empty list is returned rather than null.
                if (Instance == null)
                {
                    return returnValue;
                }
                // OfType drops diagram elements that are not edges before the subtype test. The ==
                // test is ordinal, so a subtype name differing only in case does not match.
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge> list = Instance.DiagramElements.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity in list)
                {
                    // Each read wraps every matching edge in a new BlockAggregationLink, so two
                    // reads return different wrapper objects over the same entities.
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink(RiaSession, entity));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// The entity's parent, exposed only when it is an IDomainElement with the Block subtype
        /// name; any other parent reads as null.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block ParentBlock
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement parent = Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                // A null parent and a parent of another subtype are handled alike: the getter
                // returns null.
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, parent);
                }
                return null;
            }
            // Setting null clears Parent; setting a Block stores that Block's Instance. Unlike the
            // record-backed setters, this one calls neither EntityUpdated nor Touch.
            set
            {
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    // Parent is reassigned only when it differs from the new Block's entity under
                    // Equals, so setting the current parent again leaves the entity unchanged.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Runs every registered validation function and joins their messages; with none registered
        /// it returns "".
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string returnValue = string.Empty;
                // The invocation list is walked one delegate at a time. Invoking a multicast Func
                // directly would return only the last handler's string.
                foreach (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                             global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation, string
                         > validationMethod in ValidationMethod.GetInvocationList().Cast<global::System.Func<
                             global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                             global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation, string
                         >>())
                {
                    // A newline is added only once something has been collected. Handlers
                    // returning "A", "" and "B" give "A" + NewLine + "" + NewLine + "B". If the
                    // first returns "" and the second "B", the result is just "B" with no leading
                    // newline.
                    returnValue += (string.IsNullOrEmpty(returnValue) ? "" : global::System.Environment.NewLine) + validationMethod(RiaSession, this);
                }
                return returnValue;
            }
            return string.Empty;
        }
        /// <summary>
        /// Part is the entity's ServerElement, but only when that element has the Block subtype
        /// name. A server element of another subtype reads as null, though it stays set on the
        /// entity.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block Part
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // GetServerElementAs returns the server end as an IDomainElement, so a subtype
                // check can be made before wrapping.
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement server = Instance.GetServerElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (server != null && server.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, server);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                // Null clears ServerElement. A Block replaces it only when that Block's entity
                // differs under Equals, as in the ParentBlock setter.
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                    {
                        Instance.ServerElement = value.Instance;
                    }
                }
            }
        }
        /// <summary>
        /// Public read, private write. Outside code changes the shared validator only through
        /// AddValidationMethod and RemoveValidationMethod.
        /// </summary>
        public static global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
            string
        > ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange makes each assignment an atomic swap of the whole delegate
            // reference.
            private set { global::System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Container is the entity's ClientElement, the other end from Part, with the same Block
        /// subtype check and null result for any other subtype.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block Container
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // The client end is fetched as an IDomainElement so its SubtypeName can be tested
                // before a Block wrapper is made.
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement client = Instance.GetClientElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (client != null && client.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, client);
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
                    Instance.ClientElement = null;
                }
                else
                {
                    // ClientElement is reassigned only when it differs, so setting the current
                    // container again changes nothing on the entity.
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                    {
                        Instance.ClientElement = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Lists diagram nodes, not edges, whose subtype is PartNode; OfType removes edges and
        /// other elements from DiagramElements first.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode> PartNodes
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode> list = Instance.DiagramElements.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode(RiaSession, entity));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// DomainElements are already IDomainElement, so no OfType step is needed; only the exact
        /// SubtypeName test selects FlowPortPart entries.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart> FlowPortParts
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement> list = Instance.DomainElements
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart(RiaSession, entity));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Same DomainElements filter keyed on StandardPortPart. An element appears here only if
        /// its subtype name is exactly StandardPortPart, not FlowPortPart or PortPart.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart> StandardPortParts
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement> list = Instance.DomainElements
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart(RiaSession, entity));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Owned domain elements whose subtype is InitialValueProperty, each wrapped anew on every
        /// read.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty> InitialValueProperties
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement> list = Instance.DomainElements
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty(RiaSession, entity));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Dependencies in the entity's Servers collection whose subtype is ConnectorRelationship.
        /// OfType keeps only IDomainDependency items before the name test.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship> OutgoingConnectorRelationships
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency> list = Instance.Servers.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship(RiaSession, entity));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Same selection as OutgoingConnectorRelationships, but drawn from the entity's Clients
        /// collection.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship> IncomingConnectorRelationships
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency> list = Instance.Clients.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship(RiaSession, entity));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Same selection again, drawn from the entity's Dependencies collection; a relationship
        /// can appear here and in one of the other two lists.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship> ChildConnectorRelationships
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency> list = Instance.Dependencies.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship(RiaSession, entity));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Boolean record under ContainerIsNavigable, with the same query restriction as
        /// IsComposition; a missing record or a null value reads as false.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly, global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public bool ContainerIsNavigable
        {
            get
            {
                bool returnValue = false;
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "ContainerIsNavigable");
                if (domainDependencyProperty != null)
                {
                    if (domainDependencyProperty.ValueAsBool.HasValue)
                    {
                        returnValue = domainDependencyProperty.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
            set
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "ContainerIsNavigable");
                // As with IsComposition, a missing record is created and announced even when the
                // value is false.
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
                    domainDependencyProperty.PropertyName = "ContainerIsNavigable";
                    domainDependencyProperty.DomainDependency = Instance;
                    domainDependencyProperty.ValueAsBool = value;
                    EntityUpdated("ContainerIsNavigable");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsBool != value)
                {
                    domainDependencyProperty.ValueAsBool = value;
                    EntityUpdated("ContainerIsNavigable");
                    Instance.Touch();
                }
            }
        }


        /// <summary>
        /// Owned domain elements whose subtype is ReferencePropertyReference, selected by the same
        /// exact-name filter as the port lists.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference> ReferencePropertyReferences
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement> list = Instance.DomainElements
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference(RiaSession, entity));
                }
                return returnValue;
            }
        }



        /// <summary>
        /// RTF record under the key PartDescription, kept apart from Description;
        /// PartDescriptionAsPlainText reads the same key.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public string PartDescription
        {
            get
            {
                string returnValue = "";
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "PartDescription");
                if (domainDependencyProperty != null && domainDependencyProperty.ValueAsRtf != null)
                {
                    returnValue = domainDependencyProperty.ValueAsRtf;
                }
                return returnValue;
            }
            set
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty domainDependencyProperty =
                    Instance.DomainDependencyProperties.FirstOrDefault(p =>
p.PropertyName == "PartDescription");
                // Creating the record writes ValueAsRtf and notifies with "PartDescription"; a
                // later set with an identical RTF string does nothing.
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty();
                    domainDependencyProperty.PropertyName = "PartDescription";
                    domainDependencyProperty.DomainDependency = Instance;
                    domainDependencyProperty.ValueAsRtf = value;
                    EntityUpdated("PartDescription");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsRtf != value)
                {
                    domainDependencyProperty.ValueAsRtf = value;
                    EntityUpdated("PartDescription");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Runs every registered update handler in registration order, passing this wrapper and the
        /// property name. The record setters call it before Touch. An exception from one handler
        /// stops the handlers after it.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Shared update handler list. Writes go through Interlocked.Exchange, and outside code
        /// changes it only through AddUpdatedMethod and RemoveUpdatedMethod.
        /// </summary>
        public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
            global::System.String
        > UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { global::System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }


        /// <summary>
        /// Runs the deletion handlers with this wrapper; nothing happens when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Shared deletion handler list, swapped atomically by its private setter.
        /// </summary>
        public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > DeletedMethod
        {
            get { return _deletedMethod; }
            private set { global::System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Appends the function to the shared list with Delegate.Combine. If the list is null, the
        /// result is just the new function. Adding the same function twice makes Validate run it
        /// twice.
        /// </summary>
        public static void AddValidationMethod(global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
            string
        > validationMethod)
        {
            // Delegate.Combine returns a plain Delegate, hence the cast back to the Func type
            // before storing.
            ValidationMethod = (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
                string>)global::System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last occurrence of the given function. Removing one not
        /// registered leaves the list unchanged. Removing the only one sets ValidationMethod back
        /// to null, so Validate returns "".
        /// </summary>
        public static void RemoveValidationMethod(global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
            string
        > validationMethod)
        {
            ValidationMethod = (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
                string>)global::System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Appends an update handler; handlers run in the order they were added whenever a
        /// record-backed setter changes a value.
        /// </summary>
        public static void AddUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
            global::System.String
        > updatedMethod)
        {
            UpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
                global::System.String>)global::System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the last matching update handler; when the list becomes empty, UpdatedMethod
        /// returns to null and EntityUpdated does nothing.
        /// </summary>
        public static void RemoveUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
            global::System.String
        > updatedMethod)
        {
            UpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation,
                global::System.String>)global::System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Runs the save handlers with this wrapper; no property name is passed.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Shared save handler list, swapped atomically by its private setter.
        /// </summary>
        public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > SavedMethod
        {
            get { return _savedMethod; }
            private set { global::System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Appends a save handler with Delegate.Combine; registering the same handler twice runs it
        /// twice per save.
        /// </summary>
        public static void AddSavedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > savedMethod)
        {
            SavedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation>)global::System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the last matching save handler; a handler not in the list leaves it unchanged.
        /// </summary>
        public static void RemoveSavedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > savedMethod)
        {
            SavedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation>)global::System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Appends a deletion handler for EntityDeleted to run.
        /// </summary>
        public static void AddDeletedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > deletedMethod)
        {
            DeletedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation>)global::System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the last matching deletion handler; an empty result sets DeletedMethod to null.
        /// </summary>
        public static void RemoveDeletedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > deletedMethod)
        {
            DeletedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation>)global::System.Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Shared lifecycle handler list, swapped atomically by its private setter and changed from
        /// outside only through the Add and Remove methods below.
        /// </summary>
        public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { global::System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Appends a lifecycle handler with Delegate.Combine.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation>)global::System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the last matching lifecycle handler; removing the only one makes
        /// EntityLifecycleUpdated a no-op.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation
        > entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,
                global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation>)global::System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs the lifecycle handlers with this wrapper when any are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        /// <summary>
        /// Owned elements whose subtype name is exactly PortPart. FlowPortPart and StandardPortPart
        /// entries have other names and do not appear here.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart> PortParts
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart> returnValue = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart>();
                if (Instance == null)
                {
                    return returnValue;
                }
                global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement> list = Instance.DomainElements
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart");
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement entity in list)
                {
                    returnValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart(RiaSession, entity));
                }
                return returnValue;
            }
        }
        /// <summary>
        /// Runs the same UpdatedMethod handlers as EntityUpdated with the given property name,
        /// without changing any value.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Read-only plain-text view of the Description record; the attribute sets ReadWrite query
        /// access.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public string DescriptionAsPlainText
        {
            get
            {
                // The null-conditional yields null when no entity is held. Otherwise it asks
                // GetDomainPropertyValueAsPlainText for the record keyed Description, the key the
                // Description property writes.
                return this.Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
        public string PartDescriptionAsPlainText
        {
            get
            {
                // Same as DescriptionAsPlainText, but for the PartDescription key; null when
                // Instance is null.
                return this.Instance?.GetDomainPropertyValueAsPlainText("PartDescription");
            }
        }

    }
}
