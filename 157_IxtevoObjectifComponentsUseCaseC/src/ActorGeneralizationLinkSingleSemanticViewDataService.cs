using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// ViewDataService for the ActorGeneralizationLinkSingleSemanticViewData.
	/// UseCase
	/// </summary>
	public class ActorGeneralizationLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActorGeneralizationLinkSingleSemanticViewData, IActorGeneralization, IActorGeneralizationRevision>
	{
		/// <summary>
		/// Copies the content of the entity to the view data.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">The resulting view data. Data is to <see cref="ActorGeneralizationLinkSingleSemanticViewData.MetaType">MetaType</see>.</param>
		/// <param name="parentEntity">The parent entity of the sourceEntity, can null if the sourceEntity has an owning entity (<see cref="IDomainEntity.Owner"/>).</param>
		/// <param name="sourceEntity">The entity object to copy. May be null. Data is stored in <see cref="ActorGeneralizationLinkSingleSemanticViewData.MetaType">MetaType</see>.</param>
		/// <param name="entityType">Not needed for manually written view data services.</param>
		/// <param name="depth">The depth for copying.</param>
		/// <param name="filter">Not needed for manually written view data services.</param>
		protected override void CopyFromEntity(RiaSession session, ActorGeneralizationLinkSingleSemanticViewData resultViewData, object parentEntity, IActorGeneralization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Note: when relationships are created by the relationship tool, the sourceEntity parameter is null.
			if (sourceEntity == null)
			{
				// A new actor link with no source entity starts with the global default stereotype
				// for actor generalizations, so it shows before anything is stored.
				resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(IActorGeneralization)));
			}

			// The generated core and must not be changed. Use WriteCopyFromEntityOverride to extend it.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				// Only the actor ids are copied; unlike the use case service, this view data gets
				// no actor names.
				if (sourceEntity.SpecializedActor  != null)
				{
					resultViewData.SpecializedActorId = session.GetEntityId(sourceEntity.SpecializedActor);
				}

				if (sourceEntity.GeneralizedActor  != null)
				{
					resultViewData.GeneralizedActorId = session.GetEntityId(sourceEntity.GeneralizedActor);
				}

				// The owner may not match the parent entity, if the owner is a sub package of the specified parentEntity.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
				}
			}
			else
			{
				// Set the owner in case of sourceEntity is null. (CreateNew)
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}
			}
		}

		/// <summary>
		/// Copies the content of the view data to the entity.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="targetEntity">The tartget entity to copy the view data to.</param>
		/// <param name="sourceViewData">The view data to copy from. Data is stored in <see cref="ActorGeneralizationLinkSingleSemanticViewData.MetaType">MetaType</see>.</param>
		protected override void CopyToEntity(RiaSession session, IActorGeneralization targetEntity, ActorGeneralizationLinkSingleSemanticViewData sourceViewData)
		{
			// Query-only view data returns before the version check, so it can never raise a
			// multi-user error or change the entity.
			if (sourceViewData.IsQueryOnly)
			{
				return;
			}

			// Rejects the edit when the stored entity's version differs from the one the view data
			// was read at, so a concurrent change is never silently overwritten.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// An empty stereotype falls back to the global default for actor generalizations,
			// mirroring the default applied when a new link is shown.
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(IActorGeneralization)));
			}

			targetEntity.Name = sourceViewData.Name;
			// Both actor ends and the stereotype are resolved again from their ids on every save,
			// replacing whatever references the entity held before.
			targetEntity.SpecializedActor = session.QueryEntity<IActor>(sourceViewData.SpecializedActorId);
			targetEntity.GeneralizedActor = session.QueryEntity<IActor>(sourceViewData.GeneralizedActorId);
			targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates the entity using session.CreateNew.  NOTE: do not save!
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The owning entity. Null for a new free floating entity.</param>
		/// <returns>The new entity.</returns>
		protected override IActorGeneralization CreateEntity(RiaSession session, object parentEntity)
		{
			// This code is overriding the CreateEntity method. This is the normal CreateEntity plus following code.
			IActorGeneralization result = null;

			// An actor parent becomes the specialized end of the new link and does not take
			// ownership of it.
			if (parentEntity is IActor)
			{
				IActor parent = (IActor) parentEntity;
				result = new IActorGeneralization();
				result.SpecializedActor = parent;
			}
			else if (parentEntity is IElement)
			{
				// Another element takes the new link as an owned element, with both actor ends
				// left unset.
				IElement parent = (IElement) parentEntity;
				result = new IActorGeneralization();
				parent.AddItemToOwnedElements(result);
			}
			else if (parentEntity == null)
			{
				result = new IActorGeneralization();
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// Copies a revision to a view data.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">Result view data. Data is copied in to <see cref="ActorGeneralizationLinkSingleSemanticViewData.MetaType">MetaType</see>.</param>
		/// <param name="parentEntity">Parent of the revision when specified.</param>
		/// <param name="sourceEntity">The revision to copy. May be null. Data is stored in <see cref="IActorGeneralizationRevision.MetaType">MetaType</see>.</param>
		/// <param name="depth">Number of compositional of the revision to copy. If 0 no sub entities are copied.</param>
		/// <param name="filter">Filter specifying which attributes to copy in to the view data.</param>
		protected override void CopyFromEntityRevision(RiaSession session, ActorGeneralizationLinkSingleSemanticViewData resultViewData, object parentEntity, IActorGeneralizationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The generated core and must not be changed. Use WriteCopyFromEntityRevisionOverride() to extend it.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.StereoType  != null)
				{
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				if (sourceEntity.SpecializedActor   != null)
				{
					resultViewData.SpecializedActorId = session.GetEntityId(sourceEntity.SpecializedActor);
				}

				if (sourceEntity.GeneralizedActor   != null)
				{
					resultViewData.GeneralizedActorId = session.GetEntityId(sourceEntity.GeneralizedActor);
				}
			}
		}
	}
}
