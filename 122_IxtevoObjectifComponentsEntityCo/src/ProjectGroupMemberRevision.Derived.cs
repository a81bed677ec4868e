/*
 * Adds to the revision class a read-only relative-availability value, accessors for the raw stored
 * ids of the member group, member user and owning group, and lookups of those related revisions
 * that also take an entity revision cache. Each lookup passes the session, the related type's
 * names and key columns, the stored id, this revision's ContextRevisionPointId and the cache to
 * RevisionQueryService.
 */
using System;
using NHibernate.Proxy;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	partial class ProjectGroupMemberRevision
	{
		private Double _relativeAvailability = default(Double);
		/// <summary>
		/// Read-only, so its value comes only from the backing field, which starts at 0.0.
		/// </summary>
		public virtual Double RelativeAvailability
		{
			get { return _relativeAvailability; }
		}

		public virtual Nullable<Int64> GetMemberProjectGroupId()
		{
			return this._memberProjectGroup;
		}

		public virtual Nullable<Int64> GetMemberProjectUserId()
		{
			return this._memberProjectUser;
		}

		/// <summary>
		/// The backing field is a non-nullable Int64, so this never returns null; an unset field
		/// gives 0.
		/// </summary>
		public virtual Nullable<Int64> GetProjectGroupId()
		{
			return this._projectGroup;
		}

		/// <summary>
		/// Same lookup as the parameterless MemberProjectGroup property, plus the cache; the point
		/// used is whatever ContextRevisionPointId holds at call time.
		/// </summary>
		public virtual ProjectGroupRevision GetMemberProjectGroup(Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(
				_session,
				"IElementRevision",
				"ProjectGroupRevision",
				"ProjectGroupId",
				"ProjectGroupRevisionPointId",
				_memberProjectGroup,
				this.ContextRevisionPointId,
				entityRevisionCache);
		}

		public virtual ProjectUserRevision GetMemberProjectUser(Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(
				_session,
				"IElementRevision",
				"ProjectUserRevision",
				"ProjectUserId",
				"ProjectUserRevisionPointId",
				_memberProjectUser,
				this.ContextRevisionPointId,
				entityRevisionCache);
		}

		public virtual ProjectGroupRevision GetProjectGroup(Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(
				_session,
				"IElementRevision",
				"ProjectGroupRevision",
				"ProjectGroupId",
				"ProjectGroupRevisionPointId",
				_projectGroup,
				this.ContextRevisionPointId,
				entityRevisionCache);
		}
	}
}
