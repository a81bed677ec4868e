/*
 * Presents a generic revision element as one of three typed, read-only views: a unit property, a
 * quantity-kind property or a value property. Each view is built from a session and an
 * IDomainElementRevision; both are required, and neither changes after construction. Plain members
 * pass straight through to the wrapped instance. Named values are looked up in the instance's
 * DomainElementProperties list by property name, and an empty string is returned when no value is
 * found. Related elements are reached through ReferencedElement or Parent, fetched through
 * EntityService.QueryEntity when needed, and wrapped only when their SubtypeName matches an exact
 * string. Nothing is cached, so every navigation getter builds new wrapper objects on each call.
 */
using System;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// The two attributes name the revision interface this class wraps and the non-revision
    /// UnitProperty wrapper it corresponds to. All state is set once by the constructor through
    /// private setters.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty))]
    public class UnitPropertyRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only so that references which are not already loaded domain elements can be fetched
        /// through EntityService.QueryEntity. It is also passed on to every wrapper that the
        /// navigation getters create.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession
        {
            get;
            private set;
        }
        /// <summary>
        /// Never null once construction succeeds, because the constructor rejects null and the
        /// setter is private.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance
        {
            get;
            private set;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Id;
                }
                return 0;
            }
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Version;
                }
                return 0;
            }
        }
        /// <summary>
        /// Overrides the base hook so callers can reach the raw revision object without knowing
        /// this wrapper's type.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public string Name
        {
            // Unlike Id and Version, this getter has no null guard and relies on the constructor's
            // rule that Instance is set.
            get
            {
                return this.Instance.Name;
            }
        }
        /// <summary>
        /// The Subsets attribute maps this member onto IElementRevision.StereoType, and the getter
        /// returns the instance's value unchanged.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            // Returns the instance's read-only collection itself, and this getter builds no new
            // list.
            get
            {
                return this.Instance.AllProperties;
            }
        }
        /// <summary>
        /// The session is checked before the instance, so if both are null the exception names
        /// "session".
        /// </summary>
        public UnitPropertyRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if ((session == null))
            {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null))
            {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public string Description
        {
            // Looks up the value by its stored name instead of reading a typed member.
            get
            {
                // Starts as an empty string, so callers never get null. A missing "Description"
                // entry gives "", and so does an entry whose ValueAsString is null.
                string value = "";
                // The name comparison is exact and case-sensitive. If several entries share the
                // name, only the first in enumeration order is used.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision prop = System.Linq.Enumerable.FirstOrDefault(this.Instance.DomainElementProperties, p => (p.PropertyName == "Description"));
                if (((prop != null) 
                            && (prop.ValueAsString != null)))
                {
                    value = prop.ValueAsString;
                }
                return value;
            }
        }
        /// <summary>
        /// Navigates the reference stored on this element, and the third Subsets argument names the
        /// wrapper type expected on the far side.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitRevi" +
            "sion")]
        public virtual UnitRevision Unit
        {
            get
            {
                // The null-conditional yields null if the instance is missing, so this getter
                // returns null instead of throwing.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision r = this.Instance?.ReferencedElement;
                if ((r == null))
                {
                    return null;
                }
                // A reference that is already a domain element is used directly. Otherwise it is
                // fetched by Id within the reference's own revision point, so the result comes
                // from the same revision context.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision entity = (r as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
                if ((entity == null))
                {
                    entity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(RiaSession, r.Id, r.ContextRevisionPointId);
                }
                // The subtype must match the full type-name string exactly. For a reference to
                // some other subtype, the getter returns null just as it does for a missing
                // reference.
                if (((entity != null) 
                            && (entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")))
                {
                    // A new wrapper is built on each call, so two reads of Unit do not return the
                    // same object.
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitRevision(RiaSession, entity);
                }
                return null;
            }
        }
        /// <summary>
        /// Differs from Unit by walking to the owning Parent instead of following
        /// ReferencedElement. It accepts the owner only when its subtype is BlockValueType.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.Block" +
            "ValueTypeRevision")]
        public virtual BlockValueTypeRevision BlockValueType
        {
            get
            {
                // A top-level element with no Parent yields null here.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision o = this.Instance?.Parent;
                if ((o == null))
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision entity = (o as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
                if ((entity == null))
                {
                    // Resolves a non-domain parent through the same Id and revision-point lookup
                    // used for references.
                    entity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(RiaSession, o.Id, o.ContextRevisionPointId);
                }
                if (((entity != null) 
                            && (entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType"))
                            )
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision(RiaSession, entity);
                }
                return null;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// Same structure as UnitPropertyRevision, but for the QuantityKindProperty wrapper. Its
    /// outgoing reference resolves to a quantity kind instead of a unit.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindProperty))]
    public class QuantityKindPropertyRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Holds the session used for QueryEntity lookups and hands it to the QuantityKindRevision
        /// and BlockValueTypeRevision objects created below.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession
        {
            get;
            private set;
        }
        /// <summary>
        /// Read-only after construction, and the constructor guarantees it is non-null.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance
        {
            get;
            private set;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Id;
                }
                return 0;
            }
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Version;
                }
                return 0;
            }
        }
        /// <summary>
        /// Hands back the wrapped revision as a plain object for generic framework code.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public string Name
        {
            get
            {
                // Reads straight through with no guard, which is safe only because construction
                // rejects a null instance.
                return this.Instance.Name;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
        /// <summary>
        /// Both arguments are validated before anything is stored, so a failed call leaves no
        /// partly built object behind.
        /// </summary>
        public QuantityKindPropertyRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if ((session == null))
            {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null))
            {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        /// <summary>
        /// Follows ReferencedElement and yields a QuantityKindRevision, or null when there is no
        /// reference or its subtype is different.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.Quant" +
            "ityKindRevision")]
        public virtual QuantityKindRevision QuantityKind
        {
            get
            {
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision r = this.Instance?.ReferencedElement;
                if ((r == null))
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision entity = (r as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
                if ((entity == null))
                {
                    // Only reached when the reference is not already an IDomainElementRevision. If
                    // the query finds nothing, the null result falls through to the final return
                    // null.
                    entity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(RiaSession, r.Id, r.ContextRevisionPointId);
                }
                // Example: if the referenced entity's SubtypeName is the Unit type name instead of
                // the QuantityKind type name, this test fails and the getter returns null.
                if (((entity != null) 
                            && (entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")))
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindRevision(RiaSession, entity);
                }
                return null;
            }
        }
        /// <summary>
        /// The owner is reached through Parent and must be a BlockValueType, which matches the
        /// same-named getter on UnitPropertyRevision.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.Block" +
            "ValueTypeRevision")]
        public virtual BlockValueTypeRevision BlockValueType
        {
            get
            {
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision o = this.Instance?.Parent;
                if ((o == null))
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision entity = (o as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
                if ((entity == null))
                {
                    entity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(RiaSession, o.Id, o.ContextRevisionPointId);
                }
                // The exact type-name comparison is the only check that the owner really is a
                // block value type.
                if (((entity != null) 
                            && (entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType"))
                            )
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision(RiaSession, entity);
                }
                return null;
            }
        }
    }
}
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// Wraps a value-property revision. Besides the common pass-through members, it reads two named
    /// values and exposes the elements that reference it. Its outgoing reference points to a
    /// BlockValueType, and its owner is a Block.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty))]
    public class ValuePropertyRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session is needed here both for QueryEntity lookups and for GetReferencingElements
        /// in InitialValueProperties.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession
        {
            get;
            private set;
        }
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision Instance
        {
            get;
            private set;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Id;
                }
                return 0;
            }
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Version;
                }
                return 0;
            }
        }
        public override object GetInstance()
        {
            return this.Instance;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public string Name
        {
            get
            {
                return this.Instance.Name;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
        /// <summary>
        /// Rejects a null session or instance with ArgumentNullException, so the getters below can
        /// use both without checking.
        /// </summary>
        public ValuePropertyRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision instance)
        {
            if ((session == null))
            {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null))
            {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        public string DefaultValue
        {
            // Follows the same lookup-by-name pattern as Description, using the "DefaultValue"
            // entry.
            get
            {
                // If the entry is missing or its string value is null, the result is "", so an
                // unset default and an empty default look the same.
                string value = "";
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision prop = System.Linq.Enumerable.FirstOrDefault(this.Instance.DomainElementProperties, p => (p.PropertyName == "DefaultValue"));
                if (((prop != null) 
                            && (prop.ValueAsString != null)))
                {
                    value = prop.ValueAsString;
                }
                return value;
            }
        }
        /// <summary>
        /// The LargeTextFormat attribute marks this text as RTF, and the getter reads the value's
        /// RTF form to match.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public string Description
        {
            get
            {
                string value = "";
                // Takes the first entry named exactly "Description"; it reads ValueAsRtf where
                // UnitPropertyRevision reads ValueAsString.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementPropertyRevision prop = System.Linq.Enumerable.FirstOrDefault(this.Instance.DomainElementProperties, p => (p.PropertyName == "Description"));
                // A present entry whose RTF form is null still yields "".
                if (((prop != null) 
                            && (prop.ValueAsRtf != null)))
                {
                    value = prop.ValueAsRtf;
                }
                return value;
            }
        }
        /// <summary>
        /// Collects, in the order GetReferencingElements returns them, every element that points at
        /// this value property and has the InitialValueProperty subtype. A new list is built on
        /// every read.
        /// </summary>
        public virtual System.Collections.Generic.IList<InitialValuePropertyRevision> InitialValueProperties
        {
            get
            {
                // Created before the null check, so a caller always gets a list, empty at the
                // least, that it may change without affecting the instance.
                System.Collections.Generic.IList<InitialValuePropertyRevision> rel = new System.Collections.Generic.List<InitialValuePropertyRevision>();
                if ((Instance == null))
                {
                    return rel;
                }
                // Elements that are not IDomainElementRevision are dropped by OfType before the
                // subtype filter runs. For example, three referencing elements of which one is an
                // InitialValueProperty produce a one-item list.
                foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision o in System.Linq.Enumerable.Where(System.Linq.Enumerable.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions.IElementRevisionExtension.GetReferencingElements(Instance, RiaSession)), p => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty")))
                {
                    // Each match becomes a new wrapper that shares this object's session.
                    rel.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InitialValuePropertyRevision(RiaSession, o));
                }
                return rel;
            }
        }
        /// <summary>
        /// Here the outgoing reference itself, not the owner, must be a BlockValueType, which
        /// reverses the roles used in the two classes above.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.Block" +
            "ValueTypeRevision")]
        public virtual BlockValueTypeRevision BlockValueType
        {
            get
            {
                // Returns null when there is no reference, so callers must check the result.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision r = this.Instance?.ReferencedElement;
                if ((r == null))
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision entity = (r as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
                if ((entity == null))
                {
                    // Fetches the referenced entity in the revision point stored on the reference
                    // itself.
                    entity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(RiaSession, r.Id, r.ContextRevisionPointId);
                }
                if (((entity != null) 
                            && (entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")))
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision(RiaSession, entity);
                }
                return null;
            }
        }
        /// <summary>
        /// The owner of a value property must be a Block. Any other parent subtype gives null.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.Block" +
            "Revision")]
        public virtual BlockRevision Block
        {
            get
            {
                // A missing parent ends the lookup with null and no query.
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision o = this.Instance?.Parent;
                if ((o == null))
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision entity = (o as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
                if ((entity == null))
                {
                    // The fallback lookup only runs when the parent is not already a domain
                    // element, and it may also return null.
                    entity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(RiaSession, o.Id, o.ContextRevisionPointId);
                }
                // The subtype test is an exact string match on the Block type name. Any other
                // owner gives null, the same as having no owner.
                if (((entity != null) 
                            && (entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")))
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision(RiaSession, entity);
                }
                return null;
            }
        }
    }
}
