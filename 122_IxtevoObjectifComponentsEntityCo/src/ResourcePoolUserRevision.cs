/*
 * Represents one revision of a link between a resource pool and a user. It exposes the stored ids
 * and availability and resolves the linked user, the owning pool and the calendars through
 * RevisionQueryService. Each navigation reads ContextRevisionPointId unless an explicit point is
 * passed. For that reason, ResourcePoolRevision sets that point on these objects before handing
 * them out. The owning pool is found through the inherited _owner id, and the user through _user.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(ResourcePoolUser))]
	public class ResourcePoolUserRevision : IElementRevision
	{
		private long _resourcePoolUserRevisionPointId;
		private long _resourcePoolUserId;
		/// <summary>
		/// _user holds the linked user's id. It is passed to the user queries and returned by
		/// GetUserId.
		/// </summary>
		protected long _user;
		protected long _resourcePool;
		private long _relativeAvailability;
		public virtual long ResourcePoolUserRevisionPointId
		{
			get
			{
				return _resourcePoolUserRevisionPointId;
			}
		}

		public ResourcePoolUserRevision() {}

		public virtual long ResourcePoolUserId
		{
			get
			{
				return _resourcePoolUserId;
			}
		}

		public virtual UserRevision User
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, 
					"IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", 
					_user, ContextRevisionPointId);
			}
		}

		public virtual UserRevision GetUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, 
				"IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", 
				_user, contextRevisionPointId);
		}

		/// <summary>
		/// Resolved from the inherited _owner id through the inverse-mapping query, not from the
		/// _resourcePool field.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ResourcePoolRevision ResourcePool
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ResourcePoolRevision>(_session, 
					"ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", 
					_owner, ContextRevisionPointId);
			}
		}

		public virtual ResourcePoolRevision GetResourcePool(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ResourcePoolRevision>(_session, 
				"ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", 
				_owner, contextRevisionPointId);
		}

		/// <summary>
		/// Calendars are keyed by _resourcePoolUserId, the id of this link, not by the user id. Two
		/// links for the same user therefore query separate calendar sets.
		/// </summary>
		public virtual ReadOnlyCollection<CalendarRevision> GetCalendars(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(_session, 
				"CalendarRevision", "CalendarRevision", "CalendarId", "ResourcePoolUser", "CalendarRevisionPointId", 
				_resourcePoolUserId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<CalendarRevision> Calendars
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(_session, 
					"CalendarRevision", "CalendarRevision", "CalendarId", "ResourcePoolUser", "CalendarRevisionPointId", 
					_resourcePoolUserId, ContextRevisionPointId);
			}
		}

		public virtual long RelativeAvailability
		{
			get
			{
				return _relativeAvailability;
			}
		}

		/// <summary>
		/// Returns the stored id without running a query. Because _user is a non-nullable long, the
		/// result is never null, even if no user revision exists at the current point.
		/// </summary>
		public virtual long? GetUserId()
		{
			return _user;
		}

		/// <summary>
		/// Still queries at ContextRevisionPointId; the cache is only passed on to the service. The
		/// same holds for GetCalendars below.
		/// </summary>
		public virtual UserRevision GetUser(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, 
				"IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", 
				_user, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<CalendarRevision> GetCalendars(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CalendarRevision>(_session, 
				"CalendarRevision", "CalendarRevision", "CalendarId", "ResourcePoolUser", "CalendarRevisionPointId", 
				_resourcePoolUserId, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
