using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	/// <summary>
	/// Provides a domain services class for <see cref="ElementGroupItemViewData"/>
	/// </summary>
	public class ElementGroupItemViewDataService : EntityAndRevisionViewDataServiceBase<ElementGroupItemViewData, ElementGroupItem, ElementGroupItemRevision>
	{
		/// <summary>
		/// Initializes a view data from an entity in read mode. The members of the given <paramref name="resultViewData"/> 
		/// will be set to the same values as the corresponding members of the given <paramref name="sourceEntity"/>.
		/// </summary>
		/// <param name="session">The session used to load related entities and check user permissions.</param>
		/// <param name="resultViewData">The view data to be initialized with data of the given <paramref name="sourceEntity"/>.</param>
		/// <param name="parentEntity">The entity that holds the <paramref name="sourceEntity"/> 
		/// or null if the <paramref name="sourceEntity"/> is a top level element.</param>
		/// <param name="sourceEntity">The entity that holds information that should be copied into the given <paramref name="resultViewData"/>.</param>
		/// <param name="entityType">The type of the entity at the top of the processing tree part.</param>
		/// <param name="depth">Up to which level of nested view data objects should be initialized.</param>
		/// <param name="filter">Filter of search when filling resultViewData.</param>
		protected override void CopyFromEntity(RiaSession session, ElementGroupItemViewData resultViewData, object parentEntity,
											   ElementGroupItem sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The flag is true when the target is not an activity, or its owner chain is broken by
			// anything other than activities before a project or organization.
			if (sourceEntity != null)
			{
				if (sourceEntity.GroupItemTarget != null && sourceEntity.GroupItemTarget.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.GroupItemTarget.StereoType.GetStereoTypeHierarchy(session);
				}
				resultViewData.IsGroupTargetItemPatternActivity = !CheckForGenuineActivity(sourceEntity.GroupItemTarget as Activity);
			}

			// The name and stereotype shown are those of the target element, not of the group item
			// itself.
			if (sourceEntity != null)
			{
				if (sourceEntity.GroupItemTarget != null)
				{
					resultViewData.GroupItemTargetId = EntityService.GetEntityId(session, sourceEntity.GroupItemTarget);
					resultViewData.Name = sourceEntity.GroupItemTarget.Name;
					if (sourceEntity.GroupItemTarget.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.GroupItemTarget.StereoType);
						resultViewData.StereoTypeName = sourceEntity.GroupItemTarget.StereoType.Name;
					}
				}
				// The owning group, when present, gives the owner id; a new item takes it from its
				// parent instead.
				if (sourceEntity.Group != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Group);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}


		/// <summary>
		/// CheckForGenuineActivity
		/// </summary>
		/// <param name="activity">Activity of group item or null.</param>
		private bool CheckForGenuineActivity(Activity activity)
		{
			// A non-activity target, passed in as null after the cast, counts as not genuine.
			if (activity == null)
			{
				return false;
			}

			IElement current = activity.Owner;
			while (current != null)
			{
				// Reaching a project or organization ends the walk with success.
				if (current is Project || current is Organization)
				{
					break;
				}

				// Any non-activity owner below the project or organization makes the chain not
				// genuine.
				if (!(current is Activity))
				{
					return false;
				}

				current = current.Owner;
			}

			return true;
		}

		/// <summary>
		/// Initializes a view data from an entity revision. The members of the given <paramref name="resultViewData"/> 
		/// will be set to the same values as the corresponding members of the given <paramref name="sourceEntity"/>.
		/// </summary>
		/// <param name="session">The session used to load related entities and check user permissions.</param>
		/// <param name="resultViewData">The view data to be initialized with data of the given <paramref name="sourceEntity"/>.</param>
		/// <param name="parentEntity">The entity that holds the <paramref name="sourceEntity"/>.</param>
		/// <param name="sourceEntity">The entity that holds information that should be copied into the given <paramref name="resultViewData"/>.</param>
		/// <param name="depth">Up to which level of nested view data objects should be initialized.</param>
		/// <param name="filter">Filter of search when filling resultViewData.</param>
		protected override void CopyFromEntityRevision(RiaSession session, ElementGroupItemViewData resultViewData, object parentEntity,
													   ElementGroupItemRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The revision path reads stereotype data only; it sets no pattern activity flag and
			// no owner id.
			if (sourceEntity != null)
			{
				if (sourceEntity.GroupItemTarget != null && sourceEntity.GroupItemTarget.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.GroupItemTarget.StereoType.GetStereoTypeHierarchy(session);
				}
			}

			if (sourceEntity != null)
			{
				if (sourceEntity.GroupItemTarget != null)
				{
					resultViewData.GroupItemTargetId = EntityService.GetEntityId(session, sourceEntity.GroupItemTarget);
					resultViewData.Name = sourceEntity.GroupItemTarget.Name;
					if (sourceEntity.GroupItemTarget.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.GroupItemTarget.StereoType);
						resultViewData.StereoTypeName = sourceEntity.GroupItemTarget.StereoType.Name;
					}
				}
			}
		}

		/// <summary>
		/// Copies the specified <paramref name="sourceViewData">ViewData</paramref> to the member
		/// properties of the given <paramref name="targetEntity"/>.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="targetEntity">The entity that should be updated with the data from the given <paramref name="sourceViewData"/>.</param>
		/// <param name="sourceViewData">The view data containing the information to be copied into the given <paramref name="targetEntity"/>.</param>
		protected override void CopyToEntity(RiaSession session, ElementGroupItem targetEntity, ElementGroupItemViewData sourceViewData)
		{
			// The current target id is taken before any replacement, so the comparison below uses
			// the stored target.
			var currentTargetEntityId = targetEntity.GroupItemTarget == null ? null : EntityService.GetEntityId(session, targetEntity.GroupItemTarget);
			// A null target id in the view data clears the link to the target.
			if (sourceViewData.GroupItemTargetId == null)
			{
				targetEntity.GroupItemTarget = null;
			}
			else
			{
				// A different id, ignoring version, means another element was picked.
				if (!sourceViewData.GroupItemTargetId.EqualsIgnoreVersion(currentTargetEntityId))
				{
					// Replacing entity with new one
					targetEntity.GroupItemTarget = EntityService.QueryEntity<IElement>(session, sourceViewData.GroupItemTargetId);
				}
				else if (currentTargetEntityId == sourceViewData.GroupItemTargetId)
				{
					// Updating entity
					targetEntity.GroupItemTarget.Name = sourceViewData.Name;
					// Same id and same version: the target's name is renamed from the view data.
					session.SaveOrUpdate(targetEntity.GroupItemTarget);
				}
				else
				{
					// Same element but a different version means the target changed since the view
					// data was read.
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				}
			}

			// The stereotype is written to the target the item holds after any target change above,
			// and a null stereotype id is passed through unchecked.
			if (targetEntity.GroupItemTarget != null)
			{
				targetEntity.GroupItemTarget.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// CreateEntity
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <returns>
		/// New Entity.
		/// </returns>
		protected override ElementGroupItem CreateEntity(RiaSession session, object parentEntity)
		{
			// Stays null and is returned as null when the parent is neither a group nor a wrapper.
			ElementGroupItem entity = null;

			if (parentEntity is ElementGroup)
			{
				var package = (ElementGroup)parentEntity;
				entity = new ElementGroupItem();
				package.AddItemToGroupItems(entity);
			}
			else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The wrapped instance is unwrapped and the same rules are applied again.
				entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
