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
	/// ViewDataService for the UseCaseGeneralizationLinkSingleSemanticViewData.
	/// UseCase
	/// </summary>
	public class UseCaseGeneralizationLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseGeneralizationLinkSingleSemanticViewData, IUseCaseGeneralization, IUseCaseGeneralizationRevision>
	{
		/// <summary>
		/// Copies the content of the entity to the view data.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">The resulting view data. Data is to <see cref="UseCaseGeneralizationLinkSingleSemanticViewData.MetaType">MetaType</see>.</param>
		/// <param name="parentEntity">The parent entity of the sourceEntity, can null if the sourceEntity has an owning entity (<see cref="IDomainEntity.Owner"/>).</param>
		/// <param name="sourceEntity">The entity object to copy. May be null. Data is stored in <see cref="UseCaseGeneralizationLinkSingleSemanticViewData.MetaType">MetaType</see>.</param>
		/// <param name="entityType">Not needed for manually written view data services.</param>
		/// <param name="depth">The depth for copying.</param>
		/// <param name="filter">Not needed for manually written view data services.</param>
		protected override void CopyFromEntity(RiaSession session, UseCaseGeneralizationLinkSingleSemanticViewData resultViewData, object parentEntity, IUseCaseGeneralization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Note: when relationships are created by the relationship tool, the sourceEntity parameter is null.
			if (sourceEntity == null)
			{
				// A new link with no source entity starts with the global default stereotype for
				// use case generalizations, so the client shows it before anything is stored.
				resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(IUseCaseGeneralization)));
			}

			// The generated core and must not be changed. Use WriteCopyFromEntityOverride to extend it.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				// Id and name are copied together, so the view data never holds an id without its
				// display name; a missing end leaves both at their defaults.
				if (sourceEntity.GeneralizedUseCase  != null)
				{
					resultViewData.GeneralizedUseCaseId = session.GetEntityId(sourceEntity.GeneralizedUseCase);
					resultViewData.GeneralizedUseCaseName = sourceEntity.GeneralizedUseCase.Name;
				}

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				if (sourceEntity.SpecializedUseCase  != null)
				{
					resultViewData.SpecializedUseCaseId = session.GetEntityId(sourceEntity.SpecializedUseCase);
					resultViewData.SpecializedUseCaseName = sourceEntity.SpecializedUseCase.Name;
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
		/// <param name="sourceViewData">The view data to copy from. Data is stored in <see cref="UseCaseGeneralizationLinkSingleSemanticViewData.MetaType">MetaType</see>.</param>
		protected override void CopyToEntity(RiaSession session, IUseCaseGeneralization targetEntity, UseCaseGeneralizationLinkSingleSemanticViewData sourceViewData)
		{
			// Query-only view data never writes back, so neither the version check nor the
			// stereotype default applies to it.
			if (sourceViewData.IsQueryOnly)
			{
				return;
			}

			// Optimistic concurrency check: if the stored entity has moved on since the view data
			// was read, the edit is rejected instead of overwriting another user's change.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// A link saved without a stereotype gets the global default, matching what
			// CopyFromEntity shows for a new link; the default is also written into the view data.
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(IUseCaseGeneralization)));
			}

			targetEntity.Name = sourceViewData.Name;
			// Each reference is replaced from its id on every save, so an id left empty in the
			// view data is passed to QueryEntity as is rather than keeping the old reference.
			targetEntity.SpecializedUseCase = session.QueryEntity<IUseCase>(sourceViewData.SpecializedUseCaseId);
			targetEntity.GeneralizedUseCase = session.QueryEntity<IUseCase>(sourceViewData.GeneralizedUseCaseId);
			targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
			// Runs only after every field is assigned, so the entity is stored once in its final
			// state.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates the entity using session.CreateNew.  NOTE: do not save!
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The owning entity. Null for a new free floating entity.</param>
		/// <returns>The new entity.</returns>
		protected override IUseCaseGeneralization CreateEntity(RiaSession session, object parentEntity)
		{
			// This code is overriding the CreateEntity method. This is the normal CreateEntity plus following code.
			IUseCaseGeneralization result = null;

			// A use case parent becomes the specialized end of the new link; the link is not added
			// to any owned elements here.
			if (parentEntity is IUseCase)
			{
				IUseCase parent = (IUseCase) parentEntity;
				result = new IUseCaseGeneralization();
				result.SpecializedUseCase = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement) parentEntity;
				result = new IUseCaseGeneralization();
				parent.AddItemToOwnedElements(result);
			}
			else if (parentEntity == null)
			{
				result = new IUseCaseGeneralization();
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
		/// <param name="resultViewData">Result view data. Data is copied in to <see cref="UseCaseGeneralizationLinkSingleSemanticViewData.MetaType">MetaType</see>.</param>
		/// <param name="parentEntity">Parent of the revision when specified.</param>
		/// <param name="sourceEntity">The revision to copy. May be null. Data is stored in <see cref="IUseCaseGeneralizationRevision.MetaType">MetaType</see>.</param>
		/// <param name="depth">Number of compositional of the revision to copy. If 0 no sub entities are copied.</param>
		/// <param name="filter">Filter specifying which attributes to copy in to the view data.</param>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseGeneralizationLinkSingleSemanticViewData resultViewData, object parentEntity, IUseCaseGeneralizationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The generated core and must not be changed. Use WriteCopyFromEntityRevisionOverride() to extend it.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.GeneralizedUseCase   != null)
				{
					resultViewData.GeneralizedUseCaseId = session.GetEntityId(sourceEntity.GeneralizedUseCase);
					resultViewData.GeneralizedUseCaseName = sourceEntity.GeneralizedUseCase.Name;
				}

				if (sourceEntity.StereoType  != null)
				{
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				if (sourceEntity.SpecializedUseCase   != null)
				{
					resultViewData.SpecializedUseCaseId = session.GetEntityId(sourceEntity.SpecializedUseCase);
					resultViewData.SpecializedUseCaseName = sourceEntity.SpecializedUseCase.Name;
				}
			}
		}
	}
}
