/*
 * Fills ClassNodeEnumerationViewData from an IEnumeration or from one of its revisions, and writes
 * name and stereotype changes back to the live entity. Both read paths copy the name, the element
 * position and the stereotype with its hierarchy. Only the entity path records an owner id, taken
 * from the enumeration's owner or, when there is no enumeration, from the parent. Writing first
 * compares versions and throws MultiUserException on a mismatch, so stale view data changes
 * nothing. Creation places a new enumeration under a package, a class or an element, and unwraps a
 * wrapper first.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    [EntityViewData(EntityType = typeof(IEnumeration))]
	public class ClassNodeEnumerationViewDataService:EntityAndRevisionViewDataServiceBase<ClassNodeEnumerationViewData, IEnumeration, IEnumerationRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ClassNodeEnumerationViewData resultViewData, object parentEntity, IEnumeration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				// The hierarchy is built by the entity-side stereotype extension, which receives
				// the session.
				resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
			}

			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				// Position id and value are copied together, and only when the enumeration has an
				// element position; otherwise both keep their defaults.
				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}

				// Stereotype id and name are copied together; without a stereotype both stay
				// unset.
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				// An enumeration without an owner leaves OwnerEntityId unset.
				if (sourceEntity.Owner != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// With no enumeration, the parent's id serves as the owner so a new node can be
				// placed.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// The revision path copies the same fields, but builds the hierarchy through the revision
		/// extension and sets no owner id; a null revision leaves the view data as it was.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ClassNodeEnumerationViewData resultViewData, object parentEntity, IEnumerationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
			}

			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}			
			}
		}

		protected override void CopyToEntity(RiaSession session, IEnumeration targetEntity, ClassNodeEnumerationViewData sourceViewData)
		{
			// The view data must carry the version the entity has now: if it was read at version 4
			// and the entity is at 5, this throws before any field is copied.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			//Kopiering av alla inparametrar i sourceViewData --> i den persistenta instansen targetEntity
			targetEntity.Name = sourceViewData.Name;
			// The stereotype is replaced on every save by the entity looked up from StereoTypeId.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			session.SaveOrUpdate(targetEntity);
		}

		protected override IEnumeration CreateEntity(RiaSession session, object parentEntity)
		{
			IEnumeration entity = null;
			// A parent matching several interfaces takes the first branch, in the order package,
			// class, element.
			if (parentEntity is IPackage) {
				IPackage parent = (IPackage)parentEntity;
				entity = new IEnumeration();
				entity.ParentAsPackage = parent;
			} else if (parentEntity is IClass) {
				IClass parent = (IClass)parentEntity;
				entity = new IEnumeration();
				entity.ParentAsClass = parent;
			} else if (parentEntity is IElement) {
				IElement parent = (IElement)parentEntity;
				entity = new IEnumeration();
				// A plain element parent gets the enumeration added to its owned elements rather
				// than set as a typed parent.
				parent.AddItemToOwnedElements(entity);
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// A wrapped parent is unwrapped and passed back to this method; a null parent throws
				// at GetType.
				entity =  CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
