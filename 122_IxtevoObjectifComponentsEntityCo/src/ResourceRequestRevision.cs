/*
 * Exposes one revision of a resource request. Its dates, description, work-time values and
 * probability come from fields, while the creating user, resource pool, project and activity
 * resources are queried through RevisionQueryService. Property getters use the instance's
 * ContextRevisionPointId, long overloads use a point the caller gives, and IEntityRevisionCache
 * overloads pass a cache at ContextRevisionPointId. The pool is resolved from the _resourcePool id
 * with a plain inverse query. The project comes from the inherited _owner id through the
 * inverse-mapping query.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(ResourceRequest))]
	public class ResourceRequestRevision : IElementRevision
	{
		private long _resourceRequestRevisionPointId;
		private long _resourceRequestId;
		/// <summary>
		/// CreationDate is kept as a string, unlike DateFrom and DateTo, so this class does no date
		/// parsing for it. DateFrom and DateTo are nullable and can be returned as null.
		/// </summary>
		private String _creationDate;
		private String _requestDescription;
		private Nullable<System.DateTime> _dateFrom;
		private Nullable<System.DateTime> _dateTo;
		private long _workTime;
		private String _parameter;
		/// <summary>
		/// _creatingUser is the only nullable foreign id here. GetCreatingUserId can therefore
		/// return null, and the user queries receive that null unchanged.
		/// </summary>
		protected long? _creatingUser;
		protected long _resourcePool;
		protected long _project;
		private long _confirmedWorkingTime;
		private long _probability;
		public virtual long ResourceRequestRevisionPointId
		{
			get
			{
				return _resourceRequestRevisionPointId;
			}
		}

		public ResourceRequestRevision() {}

		public virtual long ResourceRequestId
		{
			get
			{
				return _resourceRequestId;
			}
		}

		public virtual System.String CreationDate
		{
			get
			{
				return _creationDate;
			}
		}

		/// <summary>
		/// The attribute marks the text as RTF; the getter returns the stored string unchanged,
		/// without conversion.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual System.String RequestDescription
		{
			get
			{
				return _requestDescription;
			}
		}

		public virtual Nullable<System.DateTime> DateFrom
		{
			get
			{
				return _dateFrom;
			}
		}

		public virtual Nullable<System.DateTime> DateTo
		{
			get
			{
				return _dateTo;
			}
		}

		/// <summary>
		/// WorkTime and ConfirmedWorkingTime both carry RelatedUnit(WorkloadUnit). The stored long
		/// is returned without any unit conversion in this class.
		/// </summary>
		[RelatedUnit(typeof(WorkloadUnit))]
		public virtual long WorkTime
		{
			get
			{
				return _workTime;
			}
		}

		[LargeTextFormat("Undefined")]
		public virtual System.String Parameter
		{
			get
			{
				return _parameter;
			}
		}

		/// <summary>
		/// Keyed by _resourceRequestId. Nothing is stored on the instance, so each read runs the
		/// query again.
		/// </summary>
		public virtual ReadOnlyCollection<ActivityResourceRevision> ActivityResources
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceRevision>(_session, 
					"IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ResourceRequest", "ActivityResourceRevisionPointId", 
					_resourceRequestId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ActivityResourceRevision> GetActivityResources(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceRevision>(_session, 
				"IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ResourceRequest", "ActivityResourceRevisionPointId", 
				_resourceRequestId, contextRevisionPointId);
		}

		public virtual UserRevision CreatingUser
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, 
					"IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", 
					_creatingUser, ContextRevisionPointId);
			}
		}

		public virtual UserRevision GetCreatingUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, 
				"IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", 
				_creatingUser, contextRevisionPointId);
		}

		/// <summary>
		/// Follows the direct _resourcePool id with GetInverseRelationshipRevision.
		/// ResourcePoolRevision.ResourceRequests covers the reverse direction by querying requests
		/// whose ResourcePool equals the pool id.
		/// </summary>
		public virtual ResourcePoolRevision ResourcePool
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(_session, 
					"IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", 
					_resourcePool, ContextRevisionPointId);
			}
		}

		public virtual ResourcePoolRevision GetResourcePool(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(_session, 
				"IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", 
				_resourcePool, contextRevisionPointId);
		}

		/// <summary>
		/// Resolved from the inherited _owner id with the inverse-mapping query, not from the
		/// _project field, and marked as a subset of the base type's Owner.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ProjectRevision Project
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, 
					"ProjectRevision", "ProjectId", "ProjectRevisionPointId", 
					_owner, ContextRevisionPointId);
			}
		}

		public virtual long? GetCreatingUserId()
		{
			return _creatingUser;
		}

		/// <summary>
		/// Widens the non-nullable _resourcePool to long?, so the result is never null.
		/// </summary>
		public virtual long? GetResourcePoolId()
		{
			return _resourcePool;
		}

		public virtual ProjectRevision GetProject(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, 
				"ProjectRevision", "ProjectId", "ProjectRevisionPointId", 
				_owner, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<ActivityResourceRevision> GetActivityResources(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceRevision>(_session, 
				"IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ResourceRequest", "ActivityResourceRevisionPointId", 
				_resourceRequestId, ContextRevisionPointId, entityRevisionCache);
		}

		[RelatedUnit(typeof(WorkloadUnit))]
		public virtual long ConfirmedWorkingTime
		{
			get
			{
				return _confirmedWorkingTime;
			}
		}

		/// <summary>
		/// Like the other cache overloads, it queries at ContextRevisionPointId and only passes the
		/// cache on to the service.
		/// </summary>
		public virtual UserRevision GetCreatingUser(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, 
				"IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", 
				_creatingUser, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ResourcePoolRevision GetResourcePool(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ResourcePoolRevision>(_session, 
				"IElementRevision", "ResourcePoolRevision", "ResourcePoolId", "ResourcePoolRevisionPointId", 
				_resourcePool, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual long Probability
		{
			get
			{
				return _probability;
			}
		}
	}
}
