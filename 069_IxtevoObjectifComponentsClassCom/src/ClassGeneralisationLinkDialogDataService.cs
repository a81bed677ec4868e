/*
 * Maps a ClassGeneralisationLink entity to and from its dialog view data, and hands the nested
 * generalisation to the ClassGeneralizationDialogData service through ViewDataServiceFactory.
 * Reading an existing link fills the semantic element and the owner id, which comes from the
 * link's class diagram. With no link, the owner id comes from the parent and a fresh semantic
 * element is initialised under that parent. Writing first resolves the generalisation, then saves
 * the link. Creation attaches a new link to a class diagram or an element, or unwraps a domain
 * wrapper first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	[EntityViewData(EntityType = typeof(ClassGeneralisationLink))]
	public class ClassGeneralisationLinkDialogDataService : EntityViewDataServiceBase<ClassGeneralisationLinkDialogData, ClassGeneralisationLink>
	{
		protected override void CopyFromEntity(RiaSession session, ClassGeneralisationLinkDialogData resultViewData, object parentEntity, ClassGeneralisationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested view data gets one level less depth, floored at zero: depth 3 gives 2, and
			// depth 0 stays 0.
			int childDepth = Math.Max(0, depth - 1);
			object owner = parentEntity;
			if (sourceEntity != null) {
				GrandChildCounts grantChildCounts = null;
				// Grandchild counts are fetched only at depth 1; at any other depth the nested
				// query receives null.
				if (depth == 1) {
					EntityId objectId = EntityService.GetEntityId(session, sourceEntity);
					grantChildCounts = GetGrandChildCounts(session, objectId);
				}

				if (sourceEntity.Generalisation != null)
				{
					// The generalisation is queried as its own dialog view data, using childDepth
					// and the counts from above.
					resultViewData.SemanticElement =
						ViewDataServiceFactory.QueryViewData<ClassGeneralizationDialogData>(
							session, 
							sourceEntity.Generalisation,
							childDepth, 
							filter,
							grantChildCounts);
				}

				// A link without a class diagram leaves OwnerEntityId unset.
				if (sourceEntity.ClassDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
				}
			}
			else 
			{
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// The semantic element is initialised against the same parent, which owner holds.
				resultViewData.SemanticElement =
						ViewDataServiceFactory.InitViewData<ClassGeneralizationDialogData>(
							session, 
							owner,
							childDepth, 
							filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ClassGeneralisationLink targetEntity, ClassGeneralisationLinkDialogData sourceViewData)
		{
			// A null semantic element detaches the generalisation from the link.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.Generalisation = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// A transient generalisation is inserted first so it gets an EntityId, then it is
				// loaded by that id and linked.
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.Generalisation = EntityService.QueryEntity<IGeneralisation>(session, entityId);
			}
			else
			{
				// The link is re-pointed only when it has no generalisation or points to a
				// different id; UpdateViewData then writes the nested fields in both cases.
				if (targetEntity.Generalisation == null
					|| sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.Generalisation))
				{
					targetEntity.Generalisation = EntityService.QueryEntity<IGeneralisation>(session, sourceViewData.SemanticElement.EntityId);
				}

				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}

			// The link is saved only after its generalisation reference is resolved.
			session.SaveOrUpdate(targetEntity);
		}

		protected override ClassGeneralisationLink CreateEntity(RiaSession session, object parentEntity)
		{
			ClassGeneralisationLink entity = null;
			// A ClassDiagram is checked before IElement, and a wrapper is unwrapped and passed
			// back into this method; any other type returns null, and a null parent throws at
			// GetType.
			if (parentEntity is ClassDiagram) {
				ClassDiagram parent = (ClassDiagram)parentEntity;
				entity = new ClassGeneralisationLink(session);
				entity.ClassDiagram = parent;
			} else if (parentEntity is IElement) {
				IElement parent = (IElement)parentEntity;
				entity = new ClassGeneralisationLink(session);
				entity.Instance.Parent = parent;							
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
