/*
 * Represents one stored revision of an element–property reference. It holds the ids of the
 * referenced element and property, and resolves them to revisions on demand through
 * RevisionQueryService. NHibernate's classic lifecycle callbacks give it its session on load. On
 * load it also sets ContextRevisionPointId to the instance's own revision point, so navigation
 * defaults to the state as of this revision. Save, update and delete are vetoed unless the session
 * carries a RiaSession whose mode grants the matching revision permission. Equality and hashing
 * depend only on Id.
 */
using System;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof (ElementPropertyReference))]
	public class ElementPropertyReferenceRevision : NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{

		/// <summary>
		/// Row identity of this revision; Equals, the == operator and GetHashCode depend only on
		/// this value.
		/// </summary>
		private long _id;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;

		private long _elementPropertyReferenceId;

		private System.Guid _uuid;

		public ElementPropertyReferenceRevision(){  } // public default constructor needed by NHibernate

		/// <summary>
		/// The only field in this class with a public setter, through DeletedRevisionStub.
		/// </summary>
		private bool _deletedRevisionStub;

		private System.Guid _cuid;

		private long _position;
		private long _elementPropertyReferenceRevisionPointId;

		private System.Guid _ouid;
		private bool _stub;

		/// <summary>
		/// Raw ids of the related element and property. Navigation members pass them to the query
		/// service, and GetReferencedElementId and GetPropertyId return them directly.
		/// </summary>
		protected long _referencedElement;
		protected long _property;
		/// <summary>
		/// Assigned in OnLoad; every navigation member queries through it, so they rely on OnLoad
		/// having run first.
		/// </summary>
		protected ISession _session;

		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		public virtual long EntityVersion
		{
			get
			{
				return _entityVersion;
			}
		}

		public virtual EntityRevisionKind RevisionKind
		{
			get
			{
				return _revisionKind;
			}
		}

		public virtual long ElementPropertyReferenceId
		{
			get
			{
				return _elementPropertyReferenceId;
			}
		}



		/// <summary>
		/// OnLoad initialises this to the instance's own revision point. Callers may set it to
		/// another point so that ReferencedElement and Property resolve as of that point.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		/// <summary>
		/// Reports the entity id rather than the revision row id, tying this revision to the entity
		/// it versions.
		/// </summary>
		public virtual long OriginalId
		{
			get
			{
				return ElementPropertyReferenceId;
			}
		}

		public virtual System.Guid Uuid
		{
			get
			{
				return _uuid;
			}
		}
		
		public virtual System.Guid Cuid
		{
			get
			{
				return _cuid;
			}
		}

		public virtual bool DeletedRevisionStub
		{
			get
			{
				return _deletedRevisionStub;
			}
			set
			{
				_deletedRevisionStub = value;
			}
		}

		public virtual bool Stub
		{
			get
			{
				return _stub;
			}
		}

		public virtual System.Guid Ouid
		{
			get
			{
				return _ouid;
			}
		}

		public virtual long ElementPropertyReferenceRevisionPointId
		{
			get
			{
				return _elementPropertyReferenceRevisionPointId;
			}
		}

		public virtual long Position
		{
			get
			{
				return _position;
			}
		}

		public virtual long RevisionPointId
		{
			get
			{
				return ElementPropertyReferenceRevisionPointId;
			}
		}


		public virtual IElementRevision ReferencedElement
		{
			get
			{
				// Resolves _referencedElement to the element revision valid at
				// ContextRevisionPointId, querying through _session on every read.
				return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _referencedElement, ContextRevisionPointId);
			}
		}

		public virtual IPropertyRevision Property
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "IPropertyRevisionPointId", _property, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Any object that is not an ElementPropertyReferenceRevision, including null, yields
		/// false. Two separately loaded instances with the same Id compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			ElementPropertyReferenceRevision item = obj as ElementPropertyReferenceRevision;
			if (item == null)
			{
				return false;
			}
			return this.Id == item.Id;
		}

		public static bool operator ==(ElementPropertyReferenceRevision item1, ElementPropertyReferenceRevision item2) 
		{
			// Casting to object makes this a reference null check rather than a recursive call of
			// this operator. Two nulls compare equal; null against a non-null instance gives
			// false.
			if (((object)item1) != null)
			{
				return item1.Equals(item2);
			}
			return ((object)item2) == null;
		}

		public static bool operator !=(ElementPropertyReferenceRevision item1, ElementPropertyReferenceRevision item2) 
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Hashes a fixed type string joined to Id, so equal Ids always give equal hashes,
			// consistent with Equals. For example, Id 42 hashes the fixed string followed by
			// "|42".
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.ElementPropertyReferenceRevision" + "|" + Id.ToString()).GetHashCode();
		}

		void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
		{
			// Keeps the existing session reference when NHibernate passes the same one, and
			// replaces it otherwise.
			if (ReferenceEquals(_session, s) == false)
			{
				_session = s;
			}
			// Resets the navigation point to this revision's own point on every load, discarding
			// any value set before the load.
			ContextRevisionPointId = _elementPropertyReferenceRevisionPointId;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave (ISession s)
		{
			RiaSession riaSession;
			// Allows the insert only if a RiaSession is attached and its Mode includes the
			// AllowRevisionAdd bit. A plain session, or a mode holding only the update or delete
			// bits, results in Veto.
			if (s.TryGetRiaSession(out riaSession) == true && (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != RiaSessionMode.None)
			{
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			}
			return NHibernate.Classic.LifecycleVeto.Veto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s)
		{
			RiaSession riaSession;
			// Same gate as OnSave but checks the AllowRevisionUpdate bit.
			if (s.TryGetRiaSession(out riaSession) == true && (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != RiaSessionMode.None)
			{
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			}
			return NHibernate.Classic.LifecycleVeto.Veto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete (ISession s)
		{
			RiaSession riaSession;
			// Same gate as OnSave but checks the AllowRevisionDelete bit.
			if (s.TryGetRiaSession(out riaSession) == true && (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != RiaSessionMode.None)
			{
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			}
			return NHibernate.Classic.LifecycleVeto.Veto;
		}

		#region Fields and Properties
		
		/// <summary>
		/// ElementPropertyReference to which this reference belongs.
		/// </summary>
		public virtual IElementRevision GetReferencedElement (long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _referencedElement, contextRevisionPointId);
		}

		/// <summary>
		/// PropertyRevision containing this reference.
		/// </summary>
		public virtual IPropertyRevision GetProperty (long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "IPropertyRevisionPointId", _property, contextRevisionPointId);
		}

		/// <summary>
		/// ElementPropertyReference to which this reference belongs.
		/// </summary>
		public virtual long? GetReferencedElementId ()
		{
			// Wraps the stored long as long?, so this code never returns null, even when the id is
			// 0.
			return _referencedElement;
		}

		/// <summary>
		/// PropertyRevision containing this reference.
		/// </summary>
		public virtual long? GetPropertyId ()
		{
			return _property;
		}

		/// <summary>
		/// ElementPropertyReference to which this reference belongs.
		/// </summary>
		public virtual IElementRevision GetReferencedElement (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			// Evaluates at ContextRevisionPointId and lets the query service use
			// entityRevisionCache.
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _referencedElement, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// PropertyRevision containing this reference.
		/// </summary>
		public virtual IPropertyRevision GetProperty (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "IPropertyRevisionPointId", _property, ContextRevisionPointId, entityRevisionCache);
		}
		#endregion
	}
}
