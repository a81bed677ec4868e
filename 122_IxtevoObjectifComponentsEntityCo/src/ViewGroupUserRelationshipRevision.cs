using System;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

using global::NHibernate;
using NHibernateClassic = global::NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Read-only snapshot of a view group to user link at one revision point. Every save, update or
	/// delete is vetoed unless the current revision session allows that kind of write.
	/// </summary>
	[RevisionedEntityType(typeof(ViewGroupUserRelationship))]
	public class ViewGroupUserRelationshipRevision : NHibernateClassic.ILifecycle, IRevision
	{
		#region Members
		/// <summary>
		/// Fields are filled by NHibernate when a row is loaded; the class exposes no setters for
		/// them, so a snapshot never changes after loading.
		/// </summary>
		private long _id;
		private long _viewGroupUserRelationshipId;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private bool _deletedRevisionStub;
		private Guid _cuid;
		private Guid _uuid;
		private bool _stub;
		private long _viewGroupUserRelationshipRevisionPointId;
		private Guid _ouid;
		private bool _isHidden;

        /// <summary>The id of the view group element.</summary>
        protected long _viewGroup;

        /// <summary>The id of the user element.</summary>
        protected long? _user;

        /// <summary>The id of the project user element.</summary>
        protected long? _projectUser;

        /// <summary>The session in which the object is loaded.</summary>
        protected ISession _session;

        #endregion

		/// <summary>
		/// Identity of the snapshot row itself. Equality and the hash code rest on this value
		/// alone.
		/// </summary>
		public virtual long Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Id of the live relationship this snapshot was taken from; several snapshots share it.
		/// </summary>
		public virtual long ViewGroupUserRelationshipId
		{
			get { return _viewGroupUserRelationshipId; }
		}

		public virtual long Version
		{
			get { return _version; }
		}

		public ViewGroupUserRelationshipRevision()
		{ }



		public virtual long EntityVersion
		{
			get { return _entityVersion; }
		}

		public virtual EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}

		/// <summary>
		/// Revision point that the navigation properties resolve against. OnLoad sets it to the
		/// snapshot's own revision point, and callers may move it to view linked records as of
		/// another point.
		/// </summary>
		public virtual long ContextRevisionPointId
		{
			set;
			get;
		}

		/// <summary>
		/// Alias so generic revision code can reach the live record's id through IRevision.
		/// </summary>
		public virtual long OriginalId
		{
			get { return ViewGroupUserRelationshipId; }
		}


		public virtual Guid Cuid
		{
			get { return _cuid; }
		}

		/// <summary>
		/// The setter only assigns when the value differs, so setting the current value again
		/// leaves the field untouched.
		/// </summary>
		public virtual bool DeletedRevisionStub
		{
			set
			{
				if (value != _deletedRevisionStub)
				{
					_deletedRevisionStub = value;
				}
			}
			get { return _deletedRevisionStub; }
		}

		public virtual Guid Uuid
		{
			get { return _uuid; }
		}

		public virtual bool Stub
		{
			get { return _stub; }
		}

		public virtual long ViewGroupUserRelationshipRevisionPointId
		{
			get { return _viewGroupUserRelationshipRevisionPointId; }
		}

		public virtual Guid Ouid
		{
			get { return _ouid; }
		}

		/// <summary>
		/// Same value as ViewGroupUserRelationshipRevisionPointId, exposed under the name IRevision
		/// expects.
		/// </summary>
		public virtual long RevisionPointId
		{
			get { return this.ViewGroupUserRelationshipRevisionPointId; }
		}

		public virtual bool IsHidden
		{
			get { return _isHidden; }
		}




        /// <summary>Gets the view group element of a relationship.</summary>
        /// <remarks>Server only.</remarks>
        public virtual ViewGroupRevision ViewGroup
		{
			// Resolves the view group as it stood at ContextRevisionPointId, not at this
			// snapshot's own point, so moving the context moves the answer. Needs the session set
			// in OnLoad.
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ViewGroupRevision>(
					_session, "IElementRevision", "ViewGroupRevision", "ViewGroupId",
					"ViewGroupRevisionPointId", _viewGroup, this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as ViewGroup but at a point chosen by the caller; ContextRevisionPointId is
		/// left unchanged.
		/// </summary>
		public virtual ViewGroupRevision GetViewGroup(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ViewGroupRevision>(
				_session, "IElementRevision", "ViewGroupRevision", "ViewGroupId",
				"ViewGroupRevisionPointId", _viewGroup, contextRevisionPointId);
		}
        /// <summary>Gets the user revision of a relationship.</summary>
        /// <remarks>Server only.</remarks>
        public virtual UserRevision User
		{
			get
			{
				// _user may be null when the link names a project user instead; the null id is
				// passed to the query service as is.
				return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(
					_session, "IElementRevision",
					"UserRevision", "UserId", "UserRevisionPointId", _user,
					this.ContextRevisionPointId);
			}
		}

		public virtual UserRevision GetUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(
				_session, "IElementRevision",
				"UserRevision", "UserId", "UserRevisionPointId", _user,
				contextRevisionPointId);
		}
        /// <summary>Gets the project user revision of a relationship.</summary>
        /// <remarks>Server only.</remarks>
        public virtual ProjectUserRevision ProjectUser
		{
			get
			{
				// _projectUser may be null just like _user; the query service receives the
				// nullable id directly.
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(
					_session, "IElementRevision",
					"ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _projectUser,
					this.ContextRevisionPointId);
			}
		}

		public virtual ProjectUserRevision GetProjectUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(
				_session, "IElementRevision",
				"ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _projectUser,
				contextRevisionPointId);
		}

		/// <summary>
		/// Two snapshots are equal only when their Ids match; any other type or null gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			ViewGroupUserRelationshipRevision item = obj as ViewGroupUserRelationshipRevision;
			if ((object)item == null)
			{
				return false;
			}
			return (this.Id == item.Id);
		}

		/// <summary>
		/// Casting to object avoids calling this operator again. Two nulls are equal; a null on the
		/// left with a non-null on the right is not.
		/// </summary>
		public static bool operator ==(ViewGroupUserRelationshipRevision item1, ViewGroupUserRelationshipRevision item2)
		{
			if ((object)item1 != null)
				return item1.Equals(item2);

			return (object)item2 == null;
		}

		public static bool operator !=(ViewGroupUserRelationshipRevision item1, ViewGroupUserRelationshipRevision item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Hashes the type name joined with Id, so it stays consistent with Equals. For Id 42 the
		/// hashed string ends in "|42".
		/// </summary>
		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupUserRelationshipRevision|" + this.Id.ToString()).GetHashCode();
		}

		/// <summary>Called when the object is loaded and the session is set.</summary>
		/// <param name="s">The session in which the object will be persisted.</param>
		/// <param name="id">The identifier with which the object will be persisted.</param>
		void NHibernateClassic.ILifecycle.OnLoad(ISession s, object id)
		{
			// Keeps the session so the lazy navigation properties can run queries later. The
			// reference check skips the assignment when the session is already the same one.
			if (object.ReferenceEquals(_session, s) == false)
			{
				_session = s;
			}

			// A freshly loaded snapshot starts out viewing linked records at its own revision
			// point.
			this.ContextRevisionPointId = _viewGroupUserRelationshipRevisionPointId;
		}

		/// <summary>Called when the object is saved.</summary>
		/// <param name="s">The session in which the object will be persisted.</param>
		/// <returns>Veto to reject the save.</returns>
		/// <remarks>
		/// Allows the operation when it is a Revisioning save operation and veto it otherwise.
		/// </remarks>
		NHibernateClassic.LifecycleVeto NHibernateClassic.ILifecycle.OnSave(ISession s)
		{
			RiaSession session;
			// A plain NHibernate session with no RiaSession attached is always vetoed.
			if (s.TryGetRiaSession(out session))
			{
				// Mode is a flag set; allowing the save only needs the Create flag, and other
				// flags may be set too.
				if ((session.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
				{
					return NHibernateClassic.LifecycleVeto.NoVeto;
				}
			}
			return NHibernateClassic.LifecycleVeto.Veto;
		}

		/// <summary>Called when the object is updated.</summary>
		/// <param name="s">The session in which the object will be persisted.</param>
		/// <returns>Veto to reject the update.</returns>
		/// <remarks>
		/// Allows the operation when it is a Revisioning update operation and veto it otherwise.
		/// </remarks>
		NHibernateClassic.LifecycleVeto NHibernateClassic.ILifecycle.OnUpdate(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session))
			{
				// Updates need the Update flag in the session mode; without it the write is
				// vetoed.
				if ((session.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
				{
					return NHibernateClassic.LifecycleVeto.NoVeto;
				}
			}
			return NHibernateClassic.LifecycleVeto.Veto;
		}

		/// <summary>Called when the object is deleted.</summary>
		/// <param name="s">The session in which the object will be persisted.</param>
		/// <returns>Veto to reject the deletion.</returns>
		/// <remarks>
		/// Allows the operation when it is a Revisioning delete operation and veto it otherwise.
		/// </remarks>
		NHibernateClassic.LifecycleVeto NHibernateClassic.ILifecycle.OnDelete(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session))
			{
				// Deletes need the Delete flag in the session mode; without it the write is
				// vetoed.
				if ((session.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
				{
					return NHibernateClassic.LifecycleVeto.NoVeto;
				}
			}
			return NHibernateClassic.LifecycleVeto.Veto;
		}

        /// <summary>Gets the id of the view group element of a relationship.</summary>
        /// <remarks>Server only.</remarks>
        public virtual long? GetViewGroupId()
        {
            // _viewGroup is not nullable, so this result is never null despite the long? return
            // type.
            return _viewGroup;
        }

		/// <summary>Gets the id of the user element of a relationship.</summary>
		/// <remarks>Server only.</remarks>
		public virtual long? GetUserId()
		{
			return _user;
		}

		/// <summary>Gets the id of the project user element of a relationship.</summary>
		/// <remarks>Server only.</remarks>
		public virtual long? GetProjectUserId()
		{
			return _projectUser;
		}

        /// <summary>
        /// Cache overload: resolves at ContextRevisionPointId and hands the cache to the query
        /// service.
        /// </summary>
        public virtual ViewGroupRevision GetViewGroup(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ViewGroupRevision>(
                _session, "IElementRevision", "ViewGroupRevision", "ViewGroupId",
                "ViewGroupRevisionPointId", _viewGroup, this.ContextRevisionPointId, entityRevisionCache);
        }
        public virtual UserRevision GetUser(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(
                _session, "IElementRevision", "UserRevision", "UserId",
                "UserRevisionPointId", _user, this.ContextRevisionPointId, entityRevisionCache);
        }
        public virtual ProjectUserRevision GetProjectUser(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(
                _session, "IElementRevision", "ProjectUserRevision", "ProjectUserId",
                "ProjectUserRevisionPointId", _projectUser, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
