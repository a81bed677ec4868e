/*
 * Maps a class extension point, or a revision of one, to the compact data shown in a class node:
 * name, stereotype id, name and hierarchy, and owner id. Both copy paths fill the same fields,
 * except that the revision path sets no owner id. CopyToEntity writes name and stereotype back
 * after an optimistic version check. CreateEntity attaches a new entity to a class, an element or
 * an unwrapped wrapper parent, and returns null for any other parent.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	public class ClassNodeClassExtensionPointViewDataService : EntityAndRevisionViewDataServiceBase<ClassNodeClassExtensionPointViewData, ClassExtensionPoint, ClassExtensionPointRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ClassNodeClassExtensionPointViewData resultViewData, object parentEntity, ClassExtensionPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The stereotype hierarchy is resolved only when both the entity and its stereotype
			// exist; otherwise the field keeps its default.
			if ((IElement)(object)sourceEntity != null && sourceEntity.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
			}
			if ((IElement)(object)sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// With no entity, only the owner id taken from the parent is filled.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ClassExtensionPoint targetEntity, ClassNodeClassExtensionPointViewData sourceViewData)
		{
			// A version differing from the one the view data was loaded with means the entity
			// changed in between. MultiUserException is thrown before any field is written, so
			// nothing is saved.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			targetEntity.Name = sourceViewData.Name;
			// The stereotype is reassigned from a lookup of StereoTypeId on every successful save,
			// not only when it changed.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			session.SaveOrUpdate(targetEntity);
		}

		protected override ClassExtensionPoint CreateEntity(RiaSession session, object parentEntity)
		{
			ClassExtensionPoint result = null;
			if (parentEntity is IClass)
			{
				IClass @class = (IClass)parentEntity;
				result = new ClassExtensionPoint();
				// A class parent is set directly as the owning class; an element parent instead
				// adopts the new entity into its owned elements.
				result.Class = @class;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				result = new ClassExtensionPoint();
				element.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapper parents are unwrapped and handled by recursion; a null parent throws at
				// GetType.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

		protected override void CopyFromEntityRevision(RiaSession session, ClassNodeClassExtensionPointViewData resultViewData, object parentEntity, ClassExtensionPointRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if ((IElementRevision)(object)sourceEntity != null && sourceEntity.StereoType != null)
			{
				// Revision stereotypes go through the revision-specific hierarchy extension.
				resultViewData.StereoTypeHierarchy = IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
			}
			if ((IElementRevision)(object)sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
			}
		}
	}
}
