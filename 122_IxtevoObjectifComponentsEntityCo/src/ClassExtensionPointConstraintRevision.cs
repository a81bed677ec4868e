/*
 * Holds one stored revision of a ClassExtensionPointConstraint: read-only copies of its fields,
 * plus the stored ids of a related element and a related class extension point. When NHibernate
 * loads the object, OnLoad keeps the session and sets ContextRevisionPointId to this revision's
 * own point. The relation getters then pass that session, a stored id and a revision point to
 * RevisionQueryService to fetch the related revision. Save, update and delete are each vetoed
 * unless the session yields a RiaSession whose Mode holds the matching Allow flag. Equality and
 * hashing depend on Id alone.
 */
using System;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(ClassExtensionPointConstraint))]
	public class ClassExtensionPointConstraintRevision : ILifecycle, IRevision
	{
		private  long _id;

		private  long _version;

		private  long _entityVersion;

		private  EntityRevisionKind _revisionKind;

		private  long _classExtensionPointConstraintId;

		private  bool _deletedRevisionStub;

		private  Guid _uuid;

		private  Guid _cuid;

		private  ClassExtensionPointConstraintKind _kind;

		private  bool _stub;

		private  string _value;

		private  Guid _ouid;

		private  long _classExtensionPointConstraintRevisionPointId;

		/// <summary>
		/// Nullable stored id of the related element; GetReferenceId hands it out unchanged, so a
		/// null here reaches callers as null.
		/// </summary>
		protected Nullable<long> _reference;

		/// <summary>
		/// Stored id of the related class extension point; it is not nullable, so
		/// GetClassExtensionPointId always returns a value, never null.
		/// </summary>
		protected long _classExtensionPoint;

		/// <summary>
		/// Null until OnLoad runs; every relation getter passes it to RevisionQueryService, so an
		/// instance built with the constructor and never loaded has no session for those lookups.
		/// </summary>
		protected ISession _session = null;

		public override bool Equals(Object obj)
		{
			var other = obj as ClassExtensionPointConstraintRevision;
			if (other == null)
				return false;
			// Only Id is compared, so two instances that both still hold Id 0 count as equal.
			return Id == other.Id;
		}

		public static bool operator ==(ClassExtensionPointConstraintRevision item1, ClassExtensionPointConstraintRevision item2)
		{
			// The casts to object keep the null checks from calling this operator again; two nulls
			// are equal, and one null against a non-null is not.
			if ((object)item1 != null)
				return item1.Equals(item2);
			else
				return ((object)item2 == null);
		}

		public static bool operator !=(ClassExtensionPointConstraintRevision item1, ClassExtensionPointConstraintRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Joins a fixed type-name prefix with Id; for Id 42 it hashes the text ending in
			// "|42". Because Equals also looks only at Id, equal instances get equal hashes.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.ClassExtensionPointConstraintRevision|" + (Id).ToString()).GetHashCode();
		}

		void ILifecycle.OnLoad(ISession s, Object id)
		{
			if (_session != s)
				_session = s;
			// Points the context at this revision's own point, so Reference and
			// ClassExtensionPoint resolve related revisions as they stood at this revision unless
			// a caller later changes ContextRevisionPointId.
			ContextRevisionPointId = _classExtensionPointConstraintRevisionPointId;
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession session;
			// Mode is a bit set: with AllowRevisionAdd set but not AllowRevisionUpdate, a save
			// passes while an update is vetoed. A session that yields no RiaSession vetoes save,
			// update and delete alike.
			if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
				return LifecycleVeto.NoVeto;
			else
				return LifecycleVeto.Veto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
				return LifecycleVeto.NoVeto;
			else
				return LifecycleVeto.Veto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session) && (session.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
				return LifecycleVeto.NoVeto;
			else
				return LifecycleVeto.Veto;
		}


		public virtual  long Id
		{
			get { return _id; }
		}

		public  ClassExtensionPointConstraintRevision()
		{
		}

		public virtual  long Version
		{
			get { return _version; }
		}

		public virtual  long EntityVersion
		{
			get { return _entityVersion; }
		}

		public virtual  EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}

		public virtual  long ClassExtensionPointConstraintId
		{
			get { return _classExtensionPointConstraintId; }
		}

		/// <summary>
		/// Settable, so callers can view relations from another revision point; the overloads
		/// taking a long use a point per call and leave this value unchanged.
		/// </summary>
		public virtual  long ContextRevisionPointId { get; set; }

		public virtual long OriginalId { get { return ClassExtensionPointConstraintId; } }

		/// <summary>
		/// Apart from ContextRevisionPointId, this is the only stored value with a public setter.
		/// </summary>
		public virtual  bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

		public virtual  Guid Uuid
		{
			get { return _uuid; }
		}

		public virtual  Guid Cuid
		{
			get { return _cuid; }
		}

		public virtual  ClassExtensionPointConstraintKind Kind
		{
			get { return _kind; }
		}

		public virtual  bool Stub
		{
			get { return _stub; }
		}

		public virtual  string Value
		{
			get { return _value; }
		}

		public virtual  Guid Ouid
		{
			get { return _ouid; }
		}

		public virtual  long ClassExtensionPointConstraintRevisionPointId
		{
			get { return _classExtensionPointConstraintRevisionPointId; }
		}

		public virtual  long RevisionPointId
		{
			get { return ClassExtensionPointConstraintRevisionPointId; }
		}

		public virtual  IElementRevision Reference
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _reference, ContextRevisionPointId); }
		}

		public virtual ClassExtensionPointRevision ClassExtensionPoint
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ClassExtensionPointRevision>(_session, "IElementRevision", "ClassExtensionPointRevision", "ClassExtensionPointId", "ClassExtensionPointRevisionPointId", _classExtensionPoint, ContextRevisionPointId); }
		}

		public virtual IElementRevision GetReference(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _reference, contextRevisionPointId);
		}

		public virtual ClassExtensionPointRevision GetClassExtensionPoint(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ClassExtensionPointRevision>(_session, "IElementRevision", "ClassExtensionPointRevision", "ClassExtensionPointId", "ClassExtensionPointRevisionPointId", _classExtensionPoint, contextRevisionPointId);
		}

		public virtual Nullable<long> GetReferenceId()
		{
			return _reference;
		}

		public virtual Nullable<long> GetClassExtensionPointId()
		{
			return _classExtensionPoint;
		}

		/// <summary>
		/// Same lookup as Reference at ContextRevisionPointId, with the given cache passed on to
		/// RevisionQueryService.
		/// </summary>
		public virtual IElementRevision GetReference(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _reference, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ClassExtensionPointRevision GetClassExtensionPoint(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ClassExtensionPointRevision>(_session, "IElementRevision", "ClassExtensionPointRevision", "ClassExtensionPointId", "ClassExtensionPointRevisionPointId", _classExtensionPoint, ContextRevisionPointId, entityRevisionCache);
		}

	}

}
