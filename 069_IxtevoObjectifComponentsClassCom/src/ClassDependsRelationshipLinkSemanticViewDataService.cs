/*
 * Maps a depends relationship between elements to and from its flat view data. Its revision
 * counterpart is mapped the same way. Read paths turn each linked entity into an id, and each link
 * is copied only when it is set. The write path copies the name, the client and server ends and
 * the constraints back, then saves the entity. Creation builds an entity under an element parent,
 * unwrapping wrapped parents first, and gives it the "DependsRelationship" stereotype.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	#region Using Directives
	
	using System;
	using System.Collections.Generic;

	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	#endregion
	

	public class ClassDependsRelationshipLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ClassDependsRelationshipLinkSemanticViewData, IDependsRelationship, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ClassDependsRelationshipLinkSemanticViewData resultViewData, object parentEntity, IDependsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// With no source entity, the view data is a blank for a new relationship, so only its
			// owner id is taken from the parent. With neither a source nor a parent, nothing is
			// filled in.
			if (sourceEntity != null)
			{
				resultViewData.DependsRelationshipName = sourceEntity.Name;
				resultViewData.Constraints = sourceEntity.Constraints;
				// Each reference is turned into an id only when set, so an unset end leaves the
				// matching view-data field unchanged.
				if (sourceEntity.ClientElement != null)
				{
					resultViewData.ClientElementId  = EntityService.GetEntityId(session, sourceEntity.ClientElement);
				}
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.ServerElement != null)
				{
					resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.ServerElement);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if(parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, IDependsRelationship targetEntity, ClassDependsRelationshipLinkSemanticViewData sourceViewData)
		{
			// Query-only view data writes nothing back and is not saved.
			if (sourceViewData.IsQueryOnly)
			{
				return;
			}
			// The stereotype and owner are not copied back here: the stereotype is fixed when the
			// entity is created and the owner comes from the parent.
			targetEntity.Name = sourceViewData.DependsRelationshipName;
			targetEntity.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
			targetEntity.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
			targetEntity.Constraints = sourceViewData.Constraints;
			session.SaveOrUpdate(targetEntity);
		}

		protected override IDependsRelationship CreateEntity(RiaSession session, object parentEntity, ClassDependsRelationshipLinkSemanticViewData sourceViewData)
		{
			IDependsRelationship entity;
			// Builds the bare entity under its parent, then gives it the stereotype looked up by
			// name in the session's project.
			entity = this.CreateEntity(session, parentEntity);
			entity.StereoType = session.GetProject().GetStereoTypeByName(session, "DependsRelationship");
			return entity;
		}

		protected override IDependsRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			IDependsRelationship entity = null;
			// An element parent becomes the direct parent. A wrapper is unwrapped with GetInstance
			// and the result is passed through this method again. Any other parent type returns
			// null.
			if (parentEntity is IElement)
			{
				IElement parentNode = (IElement)parentEntity;
				entity = new IDependsRelationship();
				entity.Parent = parentNode;
			}		
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		protected override void CopyFromEntityRevision(RiaSession session, ClassDependsRelationshipLinkSemanticViewData resultViewData, object parentEntity, IDependsRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Matches CopyFromEntity except that no owner id is read and a missing revision leaves
			// the view data untouched.
			if (sourceEntity != null)
			{
				resultViewData.DependsRelationshipName = sourceEntity.Name;
				resultViewData.Constraints = sourceEntity.Constraints;
				if (sourceEntity.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.ClientElement);
				}
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.ServerElement != null)
				{
					resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.ServerElement);
				}
			}
		}
	}

}
