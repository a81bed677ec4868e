/*
 * Maps an element to the AI assistant pane's view data and creates new elements under a parent.
 * CopyFromEntity fills in the context element's name and the id of its owner. When there is no
 * element yet, it fills in the id of the parent the element will go under. CreateEntity adds a new
 * element to its owner's owned elements, and it unwraps a wrapped parent before checking again.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
	public class AiAssistantPaneViewDataService : EntityViewDataServiceBase<AiAssistantPaneViewData, IElement>
	{
		protected override void CopyFromEntity(RiaSession session,
											   AiAssistantPaneViewData resultViewData,
											   object parentEntity,
											   IElement sourceEntity,
											   Type entityType,
											   int depth,
											   IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The owner id comes from the element's own owner, and parentEntity is ignored
				// here; an element with no owner leaves OwnerEntityId at its default.
				resultViewData.ContextElementName = sourceEntity.Name;
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			//In case no SourceEntity is supplied we use parentEntity (if supplied)
			//e.g. when creating a new element for a given Package.
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session,
											 IElement targetEntity,
											 AiAssistantPaneViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		protected override IElement CreateEntity(RiaSession session, object parentEntity)
		{
			IElement entity = null;

			// parentEntity must not be null, because the last branch reads its type. A parent that
			// matches no branch makes the method return null.
			if (parentEntity is IElement)
			{
				var owner = parentEntity as IElement;
				entity = new IElement();
				owner.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The unwrapped instance goes through the same checks, so a wrapper around an
				// element ends in the element branch.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
