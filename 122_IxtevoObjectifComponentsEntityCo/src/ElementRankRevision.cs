using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using System;
using NHibernate.Classic;
using NHibernate.SqlCommand;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Stores one saved state of an element's relative rank. The lifecycle hooks below decide when
	/// NHibernate may write it.
	/// </summary>
	[RevisionedEntityType(typeof(ElementRank))]
	public class ElementRankRevision : ILifecycle, IRevision
	{
		private long _id;
		private long _elementRankId;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private Guid _uuid;
		private Guid _cuid;
		private bool _deletedRevisionStub;
		private bool _stub;
		private long _elementRankRevisionPointId;
		private Guid _ouid;
		protected long _element;
		protected ISession _session;
		private long _relativeRank;

		public virtual long Id
		{
			get { return _id; }
		}

		public virtual long ElementRankId
		{
			get { return _elementRankId; }
		}

		public virtual long Version
		{
			get { return _version; }
		}

		public ElementRankRevision()
		{
		}

		public virtual long EntityVersion
		{
			get { return _entityVersion; }
		}

		public virtual EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}

		/// <summary>
		/// Settable so navigation can move a loaded revision to another point in time. OnLoad
		/// starts it at the revision's own point.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		public virtual long OriginalId
		{
			get { return ElementRankId; }
		}

		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

		public virtual Guid Uuid
		{
			get { return _uuid; }
		}

		public virtual Guid Cuid
		{
			get { return _cuid; }
		}

		public virtual long ElementRankRevisionPointId
		{
			get { return _elementRankRevisionPointId; }
		}

		public virtual bool Stub
		{
			get { return _stub; }
		}

		public virtual Guid Ouid
		{
			get { return _ouid; }
		}

		public virtual long RevisionPointId
		{
			get { return ElementRankRevisionPointId; }
		}

		public virtual IElementRevision Element
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision",
				                                                                           "IElementId", "IElementRevisionPointId", _element, ContextRevisionPointId);
			}
		}

		public virtual IElementRevision GetElement(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision",
			                                                                           "IElementId", "IElementRevisionPointId", _element, contextRevisionPointId);
		}

		/// <summary>
		/// Equality rests on Id alone. Two instances of the same row loaded in different sessions
		/// are equal even if their context points differ.
		/// </summary>
		public override bool Equals(object obj)
		{
			ElementRankRevision compareItem = obj as ElementRankRevision;
			if (compareItem == null) return false;
			return this.Id == compareItem.Id;
		}


		/// <summary>
		/// The casts to object avoid calling this operator recursively. Two nulls compare equal,
		/// and one null against an instance compares unequal.
		/// </summary>
		public static bool operator ==(ElementRankRevision item1, ElementRankRevision item2)
		{
			if ((object)item1 != null)
				return item1.Equals(item2);
			else if ((object)item2 != null)
				return item2.Equals(item1);
			return true;
		}

		public static bool operator !=(ElementRankRevision item1, ElementRankRevision item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Built from the type name and Id, so it stays consistent with Equals. It also separates
		/// this type's hash space from other revision types that share the same Id.
		/// </summary>
		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision|" + this.Id.ToString()).GetHashCode();
		}

		#region ILifecycle Members
		/// <summary>
		/// Keeps the loading session so later relation lookups can query through it. Each load
		/// resets the context point to the revision's own point.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			if (_session != s)
			{
				_session = s;
			}

			this.ContextRevisionPointId = _elementRankRevisionPointId;
		}

		/// <summary>
		/// An insert goes through only when a RiaSession is attached and its mode has the Commit
		/// flag. Any other session is vetoed.
		/// </summary>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession riaSession;
			if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
			{
				return LifecycleVeto.NoVeto;
			}
			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// An update needs the Update flag on the attached RiaSession. Without a RiaSession the
		/// update is vetoed.
		/// </summary>
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession riaSession;
			if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
			{
				return LifecycleVeto.NoVeto;
			}
			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// A delete needs the Delete flag. Each flag is tested on its own, so Commit mode alone
		/// does not allow updates or deletes.
		/// </summary>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession riaSession;
			if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
			{
				return LifecycleVeto.NoVeto;
			}
			return LifecycleVeto.Veto;
		}

		#endregion

		public virtual long RelativeRank
		{
			get { return _relativeRank; }
		}

		/// <summary>
		/// Returns the raw element key, widened to nullable. It is never null because the field is
		/// a plain long.
		/// </summary>
		public virtual long? GetElementId()
		{
			return _element;
		}

		/// <summary>
		/// Uses the given cache but always resolves at ContextRevisionPointId.
		/// </summary>
		public virtual IElementRevision GetElement(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision",
			                                                                           "IElementId", "IElementRevisionPointId", _element, ContextRevisionPointId, entityRevisionCache);
		}
	}
	
	/// <summary>
	/// <para>Relative Anordnung der Elemente innerhalb Diagrammen.</para>
	/// </summary>
	public static class ElementRankRevisionExtension
	{
		/// <summary>
		/// <para>Gets the revision of the ElementRank with the given revisionPointId.</para>
		/// </summary>
		/// <param name="entity">The entity instance on which the operation is called.</param>
		/// <param name="session">The RiaFramework session.</param>
		/// <param name="revisionPointId">The revision point identifier that determines the revision to return.</param>
		public static ElementRankRevision GetRevisionByRevisionPointId(this ElementRank entity, RiaSession session, long revisionPointId)
		{
			// Unwraps the NHibernate session, and the null check on the entity happens in the
			// ISession overload.
			ISession nhSession = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
		}

		/// <summary>
		/// <para>Gets the revision of the ElementRank with the given revisionPointId.</para>
		/// </summary>
		/// <param name="entity">The entity instance on which the operation is called.</param>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="revisionPointId">The revision point identifier that determines the revision to return.</param>
		public static ElementRankRevision GetRevisionByRevisionPointId(this ElementRank entity, ISession session, long revisionPointId)
		{
			// A null entity is rejected before any query, because entity.Id is needed as the key.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The type name and the id and point column names are passed as strings. Renaming a
			// mapped property requires changing them here too.
			return RevisionQueryService.GetRevisionByRevisionPointId<ElementRankRevision>(session, typeof(ElementRankRevision).Name, "ElementRankId", "ElementRankRevisionPointId",
			                                                                       entity.Id, revisionPointId);
		}
		
		/// <summary>
		/// <para>Gets all revisions of ElementRank within the revision time interval with and inclusive startRevisionTime and exclusive endRevisionTime.</para>
		/// </summary>
		/// <param name="entity">The entity instance on which the operation is called.</param>
		/// <param name="session">The RiaFramework session.</param>
		/// <param name="startRevisionTime">The inclusive start time of revisions to return.</param>
		/// <param name="endRevisionTime">The exclusive end time of revisions to return.</param>
		public static System.Collections.ObjectModel.ReadOnlyCollection<ElementRankRevision> GetRevisionsByRevisionTime(
			this ElementRank entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// The entity is checked first, so a call with both arguments null reports the entity.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// The time range is matched on the entity's Uuid, not its Id. The start time is
			// inclusive and the end time exclusive.
			return RevisionQueryService.GetRevisionsByRevisionTime<ElementRankRevision>(session.GetNHibernateSession(), typeof(ElementRankRevision).Name,
			                                                                     "ElementRankRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Returns the lastRevison of a entity.
		/// </summary>
		/// <param name="entity">ElementRank entity</param>
		/// <param name="session">The RiaSession</param>
		public static ElementRankRevision GetLastRevision(this ElementRank entity, RiaSession session)
		{
			// Delegates to the ISession overload, which performs the entity check.
			ISession nhSession = session.GetNHibernateSession();
			return GetLastRevision(entity, nhSession);
		}

		/// <summary>
		/// Returns the lastRevison of a entity.
		/// </summary>
		/// <param name="entity">ElementRank entity</param>
		/// <param name="session">The ISession</param>
		public static ElementRankRevision GetLastRevision(this ElementRank entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The latest revision is chosen by the highest ElementRankRevisionPointId for this
			// entity's Id.
			return RevisionQueryService.GetLastRevision<ElementRankRevision>(session, typeof(ElementRankRevision).Name,
			                                                          "ElementRankId", "ElementRankRevisionPointId", entity.Id);
		}

		/// <summary>
		/// <para>Gets all revisions of a deleted ElementRank.</para>
		/// </summary>
		/// <param name="session">The RiaFramework session.</param>
		/// <param name="systemUuid">The System Uuid</param>
		public static IEnumerable<ElementRankRevision> GetDeletedEntities(this ElementRank entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A start point of 0 means no lower bound beyond the query's own, and the call
			// delegates to the RiaSession overload with a start point.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// <para>Gets all revisions of a deleted ElementRank.</para>
		/// </summary>
		/// <param name="session">The NHibernate session</param>
		/// <param name="systemUuid">The System Uuid</param>
		public static IEnumerable<ElementRankRevision> GetDeletedEntities(this ElementRank entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		/// <summary>
		/// <para>Gets all revisions of a deleted ElementRank.</para>
		/// </summary>
		/// <param name="session">The RiaFramework session.</param>
		/// <param name="systemUuid">The System Uuid</param>
		public static IEnumerable<ElementRankRevision> GetDeletedEntities(this ElementRank entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// The session is checked again here because this overload can also be called directly.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// <para>Gets all revisions of a deleted ElementRank.</para>
		/// </summary>
		/// <param name="session">The NHibernate session</param>
		/// <param name="systemUuid">The System Uuid</param>
		public static IEnumerable<ElementRankRevision> GetDeletedEntities(this ElementRank entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is used only for extension-call syntax. The result depends only on the
			// start point and the system Uuid.
			return RevisionQueryService.GetDeletedEntities<ElementRankRevision>(session, typeof(ElementRankRevision).Name, "ElementRankRevisionPointId",
						startRevisionPointId, systemUuid);
		}

	}
}
