/*
 * Gives read-only access to one stored revision of a resource pool and to the revisions related to
 * it. Plain values come straight from fields, and every relationship is fetched on demand through
 * RevisionQueryService using the inherited session and a revision point. Most relationships come
 * in three forms: a property that queries at the instance's ContextRevisionPointId, a Get overload
 * that takes an explicit revision point, and a Get overload that passes an IEntityRevisionCache at
 * ContextRevisionPointId. Child collections are keyed by _resourcePoolId, while the parent
 * organization is found through the inherited _owner id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(ResourcePool))]
	public class ResourcePoolRevision : IElementRevision
	{
		/// <summary>
		/// None of these fields has a setter in this class, so they only carry the values the
		/// instance was loaded with; _resourcePoolId is the key that every child and user query
		/// below passes to RevisionQueryService.
		/// </summary>
		private long _resourcePoolRevisionPointId;
		private long _resourcePoolId;
		private long _orgUnitRecursive;
		private long _resourcePoolType;
		public virtual long ResourcePoolRevisionPointId
		{
			get
			{
				return _resourcePoolRevisionPointId;
			}
		}

		public ResourcePoolRevision() {}

		public virtual long ResourcePoolId
		{
			get
			{
				return _resourcePoolId;
			}
		}

		public virtual long OrgUnitRecursive
		{
			get
			{
				return _orgUnitRecursive;
			}
		}

		public virtual long ResourcePoolType
		{
			get
			{
				return _resourcePoolType;
			}
		}

		/// <summary>
		/// The property stores nothing on the instance, so each read calls the service again at
		/// ContextRevisionPointId. Reading it repeatedly in a loop repeats the query each time.
		/// </summary>
		public virtual ReadOnlyCollection<HourlyRateRevision> HourlyRates
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(_session, 
					"HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ResourcePool", "HourlyRateRevisionPointId", 
					_resourcePoolId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Runs the same query as HourlyRates but at a revision point the caller supplies. A loaded
		/// revision can therefore be read against another point without changing its
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<HourlyRateRevision> GetHourlyRates(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(_session, 
				"HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ResourcePool", "HourlyRateRevisionPointId", 
				_resourcePoolId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<AssignedResourcePoolRevision> AssignedTo
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(_session, 
					"AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "ResourcePool", "AssignedResourcePoolRevisionPointId", 
					_resourcePoolId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<AssignedResourcePoolRevision> GetAssignedTo(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(_session, 
				"AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "ResourcePool", "AssignedResourcePoolRevisionPointId", 
				_resourcePoolId, contextRevisionPointId);
		}

		/// <summary>
		/// Unlike the long overloads, the cache overloads keep ContextRevisionPointId and only add
		/// the IEntityRevisionCache, which is forwarded to the service. GetAssignedTo and
		/// GetHourlyRates below follow the same pattern.
		/// </summary>
		public virtual ReadOnlyCollection<ResourceRequestRevision> GetResourceRequests(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ResourceRequestRevision>(_session, 
				"IElementRevision", "ResourceRequestRevision", "ResourceRequestId", "ResourcePool", "ResourceRequestRevisionPointId", 
				_resourcePoolId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<AssignedResourcePoolRevision> GetAssignedTo(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<AssignedResourcePoolRevision>(_session, 
				"AssignedResourcePoolRevision", "AssignedResourcePoolRevision", "AssignedResourcePoolId", "ResourcePool", "AssignedResourcePoolRevisionPointId", 
				_resourcePoolId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<HourlyRateRevision> GetHourlyRates(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision>(_session, 
				"HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ResourcePool", "HourlyRateRevisionPointId", 
				_resourcePoolId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Finds the parent by the inherited _owner id, not by _resourcePoolId, using the
		/// inverse-mapping query. The Subsets attribute links this property to the base type's
		/// Owner member.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual OrganizationRevision ParentOrganization
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, 
					"OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", 
					_owner, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ResourceRequestRevision> ResourceRequests
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ResourceRequestRevision>(_session, 
					"IElementRevision", "ResourceRequestRevision", "ResourceRequestId", "ResourcePool", "ResourceRequestRevisionPointId", 
					_resourcePoolId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ResourceRequestRevision> GetResourceRequests(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ResourceRequestRevision>(_session, 
				"IElementRevision", "ResourceRequestRevision", "ResourceRequestId", "ResourcePool", "ResourceRequestRevisionPointId", 
				_resourcePoolId, contextRevisionPointId);
		}

		public virtual OrganizationRevision GetParentOrganization(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, 
				"OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", 
				_owner, contextRevisionPointId);
		}

		/// <summary>
		/// Unlike the other collections, this one uses GetOwnerMappingRelationshipRevisions,
		/// matching the Owner column against this pool's id. It then reworks the list instead of
		/// returning the service result directly.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ResourcePoolUserRevision> ResourcePoolUsers
		{
			get
			{
				IList<ResourcePoolUserRevision> mappingRelationshipList = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ResourcePoolUserRevision>(_session, 
					"ResourcePoolUserRevision", "ResourcePoolUserId", "ResourcePoolUserRevisionPointId", 
					"Owner", _resourcePoolId, ContextRevisionPointId);

				IList<ResourcePoolUserRevision> result = new List<ResourcePoolUserRevision>();

				// Drops every revision whose RevisionKind is Delete and stamps this instance's
				// revision point on each one that remains, so that the returned object's own User,
				// ResourcePool and Calendars resolve at the same point. For example, three
				// returned rows with one Delete give a two-item collection, and both items carry
				// ContextRevisionPointId.
				foreach (ResourcePoolUserRevision mappingRelationship in mappingRelationshipList.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					mappingRelationship.ContextRevisionPointId = ContextRevisionPointId;
					result.Add(mappingRelationship);
				}

				return new ReadOnlyCollection<ResourcePoolUserRevision>(result);
			}
		}

		/// <summary>
		/// Applies the same Delete filter as ResourcePoolUsers. Here the explicit
		/// contextRevisionPointId is both queried and written onto each returned
		/// ResourcePoolUserRevision, which changes those objects' later navigation.
		/// </summary>
		public virtual ReadOnlyCollection<ResourcePoolUserRevision> GetResourcePoolUsers(long contextRevisionPointId)
		{
			IList<ResourcePoolUserRevision> mappingRelationshipList = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ResourcePoolUserRevision>(_session, 
				"ResourcePoolUserRevision", "ResourcePoolUserId", "ResourcePoolUserRevisionPointId", 
				"Owner", _resourcePoolId, contextRevisionPointId);

			IList<ResourcePoolUserRevision> result = new List<ResourcePoolUserRevision>();

			foreach (ResourcePoolUserRevision mappingRelationship in mappingRelationshipList.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				mappingRelationship.ContextRevisionPointId = contextRevisionPointId;
				result.Add(mappingRelationship);
			}

			return new ReadOnlyCollection<ResourcePoolUserRevision>(result);
		}
	}
}
