/*
 * Converts between an IUsesRelationship entity, or a revision of one, and
 * UseCaseIncludesLinkSingleSemanticViewData, by overriding the copy and create steps of
 * EntityAndRevisionViewDataServiceBase. Reading from a live entity copies the name and the
 * referenced use cases, stereotype and owner as entity ids; with no entity it seeds the global
 * "UsesRelationship" stereotype and takes the parent as owner. Writing back checks the version,
 * resolves the ids to entities and saves. CreateEntity builds a new relationship and attaches it
 * to its parent.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using EntityComponentEntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseIncludesLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseIncludesLinkSingleSemanticViewData, IUsesRelationship, EntityComponentEntityRevisions.IUsesRelationshipRevision>
	{
		/// <summary>
		/// A null sourceEntity means the view data describes a relationship that does not exist
		/// yet, so only defaults are filled in; entityType, depth and filter are not used by this
		/// method.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, UseCaseIncludesLinkSingleSemanticViewData resultViewData, object parentEntity, IUsesRelationship sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{

			if(sourceEntity == null)
			{
				// Init stereotype with default value
				resultViewData.StereoTypeId = EntityService.GetEntityId(session,SessionExtension.GetGlobalStereoTypeByName(session,"UsesRelationship"));
			}

			if(sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				// Attribute with reference
				if(sourceEntity.IncludedUseCase != null)
				{
					// Each reference is copied only when it is set, so an unset reference leaves
					// the view data's id as it was rather than clearing it.
					resultViewData.IncludedUseCaseId = EntityService.GetEntityId(session,sourceEntity.IncludedUseCase);
				}
				if(sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session,sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if(sourceEntity.IncludingUseCase != null)
				{
					resultViewData.IncludingUseCaseId = EntityService.GetEntityId(session,sourceEntity.IncludingUseCase);
				}

				// The owner is taken from the entity itself here, while the else branch below has
				// no entity and falls back to the parent.
				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session,sourceEntity.Owner);
				}
			}
			else
			{
				// A new relationship is owned by the parent it will be created under, so the
				// client can send that id back when it inserts the item.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session,parentEntity);
				}

			}
		}

		/// <summary>
		/// The steps run in a fixed order: query-only data returns before anything is read, and the
		/// version check runs before any field is written, so a conflicting save throws with the
		/// entity unchanged. The owner is not written here; ownership is set only in CreateEntity.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, IUsesRelationship targetEntity, UseCaseIncludesLinkSingleSemanticViewData sourceViewData)
		{
			// Skip targetEntity if this is just a query
			if(sourceViewData.IsQueryOnly)
			{
				return;
			}

			// Do multi-user check
			if(EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Init stereotype with default value
			if(sourceViewData.StereoTypeId == null)
			{
				// The default is written into the view data as well as the entity, so the caller's
				// object ends up with the stereotype id that was actually used.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session,SessionExtension.GetGlobalStereoTypeByName(session,"UsesRelationship"));
			}

			targetEntity.Name = sourceViewData.Name;
			// All three references are reassigned from the view data's ids on every save, not only
			// when they changed.
			targetEntity.IncludingUseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.IncludingUseCaseId);
			targetEntity.IncludedUseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.IncludedUseCaseId);
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The parent tests run in order: an IUseCase becomes the including use case, any other
		/// IElement gets the relationship among its owned elements, and a domain entity wrapper is
		/// unwrapped and handled again. Any other parent type returns null.
		/// </summary>
		protected override IUsesRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			IUsesRelationship entity = null;

			if (parentEntity is IUseCase)
			{
				var useCase = (IUseCase)parentEntity;
				entity = new IUsesRelationship();
				entity.IncludingUseCase = useCase;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new IUsesRelationship();
				parent.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The recursion ends after one step when the wrapped instance is an IUseCase or an
				// IElement.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}

		/// <summary>
		/// Unlike CopyFromEntity, no owner is set and a null revision leaves the view data
		/// untouched, with no default stereotype.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseIncludesLinkSingleSemanticViewData resultViewData, object parentEntity, EntityComponentEntityRevisions.IUsesRelationshipRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{

			if(sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				// Attribute with reference
				if(sourceEntity.IncludedUseCase != null)
				{
					resultViewData.IncludedUseCaseId = EntityService.GetEntityId(session,sourceEntity.IncludedUseCase);
				}
				if(sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session,sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if(sourceEntity.IncludingUseCase != null)
				{
					resultViewData.IncludingUseCaseId = EntityService.GetEntityId(session,sourceEntity.IncludingUseCase);
				}
			}
		}
	} // class UseCaseIncludesLinkSingleSemanticViewDataService
} // namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
