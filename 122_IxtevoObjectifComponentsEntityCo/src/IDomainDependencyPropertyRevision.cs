using System;
using NHibernate.Classic;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// The IDomainDependencyPropertyRevision class is a revision of entity type <see cref="IDomainDependencyProperty"/>.
	/// </summary>
	[RevisionedEntityTypeAttribute(typeof(IDomainDependencyProperty))]
	public class IDomainDependencyPropertyRevision : ILifecycle, IRevision
	{
		private long _id;
		private long _version;
		private long _entityVersion;
		private Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;
		private long _iDomainDependencyPropertyId;
		private bool _deletedRevisionStub;
		private System.Guid _uuid;
		private System.Guid _cuid;
		private string _propertyName;
		private long _iDomainDependencyPropertyRevisionPointId;
		private bool _stub;
		private System.Guid _ouid;
		/// <summary>
		/// Only the field matching the property's type is expected to hold the value; the others
		/// stay null.
		/// </summary>
		private string _valueAsString;
		private System.Nullable<bool> _valueAsBool;
		private System.Nullable<long> _valueAsLong;
		private System.Nullable<double> _valueAsDouble;
		private System.Nullable<System.DateTime> _valueAsDateTime;
		private byte[] _valueAsByteArray;

		/// <summary>
		/// This holds the key of the owning dependency and is resolved to a revision at a revision
		/// point when read.
		/// </summary>
		protected long _domainDependency;

		/// <summary>
		/// The session of this entity revision.
		/// </summary>
		protected ISession _session;

		private string _valueAsRtf;
		/// <summary>
		/// This holds the key of a referenced element, or null, and is resolved to an element
		/// revision when read.
		/// </summary>
		protected System.Nullable<long> _valueAsReference;

		/// <summary>
		/// Ignore this constructor; it is used by the persistence framework.
		/// </summary>
		/// <remarks>
		/// Users of this class should not use this constructor.
		/// </remarks>
		// Only NHibernate should use a default constructor.
		public IDomainDependencyPropertyRevision() { }

        /// <summary>
        /// Gets the generic identifier that uniquely identifies this object.
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }

        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>		/// Gets the version of this revision's entity at the time of its creation.
        /// 		/// 
        /// </summary>
        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        /// <summary>		/// Gets the value that tells how this revision affects the presence of an entity in a context.
        /// 		/// 
        /// </summary>
        public virtual Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>		/// Gets the identifier of the IDomainDependencyProperty entity this revision corresponds to.
        /// 		/// 
        /// </summary>
        public virtual long IDomainDependencyPropertyId
        {
            get { return _iDomainDependencyPropertyId; }
        }

        /// <summary>
        /// Gets the context revision point identifier of this entity revision.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// Gets the identifier of the entity this revision corresponds to.
        /// </summary>
        public virtual long OriginalId
        {
            // This is the same value as IDomainDependencyPropertyId, exposed under the IRevision
            // name.
            get { return IDomainDependencyPropertyId; }
        }

        /// <summary>		/// Gets/sets whether this revision is a revision stub that identifies a deleted entity.
        /// 		/// 
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            // Unlike the other fields this one has a setter, so code outside loading can mark the
            // revision as a deleted stub.
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        public virtual System.Guid Cuid
        {
            get { return _cuid; }
        }

        /// <summary>		/// Gets the Uuid of this revision's entity.
        /// 		/// 
        /// </summary>
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
        }

        /// <summary>		/// Gets the Ouid of this revision's entity.
        /// 		/// 
        /// </summary>
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
        }

        /// <summary>		/// Gets the property name of this revision's entity.
        /// 		/// 
        /// </summary>
        public virtual string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>		/// Gets the the revision point identifier of this revision.
        /// 		/// 
        /// </summary>
        public virtual long IDomainDependencyPropertyRevisionPointId
        {
            get { return _iDomainDependencyPropertyRevisionPointId; }
        }

        /// <summary>		/// Tells whether this revision only contains properties that identify the entity.
        /// 		/// 
        /// </summary>
        public virtual bool Stub
        {
            get { return _stub; }
        }

        [LargeTextFormatAttribute("Undefined")]
        public virtual string ValueAsString
        {
            get { return _valueAsString; }
        }

        public virtual System.Nullable<bool> ValueAsBool
        {
            get { return _valueAsBool; }
        }

        /// <summary>		/// Gets the revision point identifier of this revision.
        /// 		/// 
        /// </summary>
        public virtual long RevisionPointId
        {
            // This is the same value as IDomainDependencyPropertyRevisionPointId, exposed under
            // the IRevision name.
            get { return IDomainDependencyPropertyRevisionPointId; }
        }

        public virtual System.Nullable<long> ValueAsLong
        {
            get { return _valueAsLong; }
        }

        public virtual System.Nullable<double> ValueAsDouble
        {
            get { return _valueAsDouble; }
        }

        public virtual System.Nullable<System.DateTime> ValueAsDateTime
        {
            get { return _valueAsDateTime; }
        }

        [ByteArrayFormatAttribute("Undefined")]
        public virtual byte[] ValueAsByteArray
        {
            get { return _valueAsByteArray; }
        }

		/// <summary>
		/// Gets DomainDependency value of current context.
		/// </summary>
        public virtual IDomainDependencyRevision DomainDependency
        {
			get
			{
				// This resolves the owning dependency as of ContextRevisionPointId, so the result
				// changes whenever that point is moved, even though _domainDependency itself stays
				// the same.
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IDomainDependencyRevision>(_session, "IElementRevision", "IDomainDependencyRevision", "IDomainDependencyId", "IDomainDependencyRevisionPointId", _domainDependency, ContextRevisionPointId);
			}
        }

		/// <summary>
		/// Implement this method, if needed.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			IDomainDependencyPropertyRevision typedObj = obj as IDomainDependencyPropertyRevision;
			if ((object)typedObj == null)
			{
				return false;
			}
			return this.Id == typedObj.Id;
		}

		/// <summary>
		/// Implement this method, if needed.
		/// </summary>
		/// <param name="item1"></param>
		/// <param name="item2"></param>
		/// <returns></returns>
		public static bool operator ==(IDomainDependencyPropertyRevision item1, IDomainDependencyPropertyRevision item2)
		{
			// The casts to object call reference equality, so this operator does not recurse into
			// itself while checking for null.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			if ((object)item2 != null)
			{
				return item2.Equals(item1);
			}
			// Both operands are null here, which counts as equal.
			return true;
		}

		/// <summary>
		/// Implement this method, if needed.
		/// </summary>
		/// <param name="item1"></param>
		/// <param name="item2"></param>
		/// <returns></returns>
		public static bool operator !=(IDomainDependencyPropertyRevision item1, IDomainDependencyPropertyRevision item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Implement this method, if needed.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The type name is prefixed so that the hash follows Id alone, matching Equals; the
			// resulting value differs from that of a bare long with the same Id.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IDomainDependencyPropertyRevision" + "|" + Id.ToString()).GetHashCode();
		}

		void ILifecycle.OnLoad(ISession s, object id)
		{
			// The session is stored because the navigation properties query through it; an
			// instance that was never loaded keeps a null session.
			if (this._session != s)
			{
				this._session = s;
			}
			// Loading resets the context to this revision's own revision point, so the navigation
			// properties resolve the related revisions as they stood when this one was written
			// until a caller moves ContextRevisionPointId.
			ContextRevisionPointId = _iDomainDependencyPropertyRevisionPointId;
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession ssession;
			// Saving is allowed only when the session can be read as a RiaSession whose Mode
			// includes the insert flag; any other session, or a plain NHibernate one, gets a veto.
			if (s.TryGetRiaSession(out ssession) && (ssession.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd)
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession ssession;
			// Updates follow the same rule as saves but need the separate update flag, so a
			// session may insert revisions and still be unable to change them.
			if (s.TryGetRiaSession(out ssession) && (ssession.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate)
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession ssession;
			// Deletes need their own flag as well; without it the revision stays in the database.
			if (s.TryGetRiaSession(out ssession) && (ssession.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete)
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}

		/// <summary>
		/// Gets the value of the 'DomainDependency' property of the entity revision constrained by <paramref name="contextRevisionPointId"/>.
		/// </summary>
		/// <param name="contextRevisionPointId">The revision point to constrain the query.</param>
		public virtual IDomainDependencyRevision GetDomainDependency(long contextRevisionPointId)
		{
			// Same lookup as the DomainDependency property, but at the given point, and
			// ContextRevisionPointId is left unchanged.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IDomainDependencyRevision>(_session, "IElementRevision", "IDomainDependencyRevision", "IDomainDependencyId", "IDomainDependencyRevisionPointId", this._domainDependency, contextRevisionPointId);
		}

		[LargeTextFormatAttribute("RTF")]
		public virtual string ValueAsRtf
		{
			get { return _valueAsRtf; }
		}

		/// <summary>
		/// Gets the value of the 'DomainDependencyId' field of the entity revision (without being constrained by a revision point).
		/// </summary>
		public virtual long? GetDomainDependencyId()
		{
			// This returns the stored key without any lookup, so it is never null even though the
			// return type allows null.
			return _domainDependency;
		}
		/// <summary>
		/// Gets the value of the 'DomainDependency' property of the entity revision constrained by the context revision point identifier and
		/// an entity revision cache.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache to use for the operation.</param>
		public virtual IDomainDependencyRevision GetDomainDependency(IEntityRevisionCache entityRevisionCache)
		{
			// Same lookup as the DomainDependency property, with the cache handed through so that
			// repeated lookups can be answered from it.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IDomainDependencyRevision>(_session, "IElementRevision", "IDomainDependencyRevision", "IDomainDependencyId", "IDomainDependencyRevisionPointId", this._domainDependency, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual IElementRevision ValueAsReference
        {
			get
			{
				// A property value that points at an element is stored only as an id; the element
				// revision is looked up as of ContextRevisionPointId and may be null when the
				// field is null.
				return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _valueAsReference, ContextRevisionPointId);
			}
        }

		/// <summary>
		/// Gets the value of the 'ValueAsReference' property of the entity revision constrained by <paramref name="contextRevisionPointId"/>.
		/// </summary>
		/// <param name="contextRevisionPointId">The revision point to constrain the query.</param>
		public virtual IElementRevision GetValueAsReference(long contextRevisionPointId)
		{
			// This looks up at the given point and does not move ContextRevisionPointId.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._valueAsReference, contextRevisionPointId);
		}
		/// <summary>
		/// Gets the value of the 'ValueAsReference' property of the entity revision constrained by the context revision point identifier and
		/// an entity revision cache.
		/// </summary>
		/// <param name="entityRevisionCache">The entity revision cache to use for the operation.</param>
		public virtual IElementRevision GetValueAsReference(IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._valueAsReference, ContextRevisionPointId, entityRevisionCache);
		}
		/// <summary>
		/// Gets the value of the 'ValueAsReference' field of the entity revision (without being constrained by a revision point).
		/// </summary>
		public virtual long? GetValueAsReferenceId()
		{
			// This returns the raw key without a lookup; it is null when the value is not a
			// reference.
			return _valueAsReference;
		}
    }
}
