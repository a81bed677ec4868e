using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
	public class BlockDiagramRequirementContextEntriesBuilder
	{
		public void BuildEntries(RiaSession session, IDomainEntityWrapper entityWrapper, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
		{
			BuildServersEntries(entityWrapper, session, viewDataTypeInformation, entryViewDatas);
			BuildClientsEntries(entityWrapper, session, viewDataTypeInformation, entryViewDatas);
		}

		public void BuildClientsEntries(object entity, RiaSession session, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			IElement element;
			if (entity is IDomainEntityWrapper wrapper)
			{
				element = (IElement)wrapper.GetInstance();
			}
			else
			{
				element = (IElement)entity;
			}
			
			foreach(IDependsRelationship clientRelationship in element.Clients)
			{
				object relationshipWrapper;
		        if (clientRelationship is IDomainDependency clientDomainDependency)
		        {
		            relationshipWrapper = EntityService.GetWrapperInstance(session, clientDomainDependency.SubtypeName, clientDomainDependency);
		        }
		        else
		        {
		            relationshipWrapper = clientRelationship;
		        }
		        
		        if (!viewDataTypeInformation.ContainsEntityType(relationshipWrapper.GetType())) continue;
		        
		        var otherElement = clientRelationship.ClientElement;
		        object otherEntityWrapper;
		        if (otherElement is IDomainElement domainElement)
		        {
			        otherEntityWrapper = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, domainElement);
		        }
		        else if (otherElement is IDiagramElement diagramElement)
		        {
			        otherEntityWrapper = EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, diagramElement);
		        }
		        else if (otherElement is IDomainDependency domainDependency)
		        {
			        otherEntityWrapper = EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, domainDependency);
		        }
		        else
		        {
			        otherEntityWrapper = otherElement;
		        }
		        
		        if (otherEntityWrapper is BlockAggregation) continue;
		        
		        if (!viewDataTypeInformation.ContainsEntityType(otherEntityWrapper.GetType())) continue;
		                
		        var showNodeContextEntryViewData = new ShowNodeContextEntryViewData();
		        showNodeContextEntryViewData.ContextElementId = EntityService.GetEntityId(session, entity);
		        showNodeContextEntryViewData.RelationshipStereotypeName = clientRelationship.StereoType.Name;
		        showNodeContextEntryViewData.RelationshipName = clientRelationship.Name;
		        showNodeContextEntryViewData.RelationshipId = EntityService.GetEntityId(session, relationshipWrapper);
		        showNodeContextEntryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationshipWrapper.GetType()];
		        showNodeContextEntryViewData.OtherElementName = otherElement.Name;
		        showNodeContextEntryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
		        showNodeContextEntryViewData.OtherElementId = EntityService.GetEntityId(session, otherEntityWrapper);
		        showNodeContextEntryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherEntityWrapper.GetType()];
		        showNodeContextEntryViewData.DirectionName = "Clients";
				if(otherElement.Owner != null)
				{
					showNodeContextEntryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, otherElement.Owner);
				}

		        entryViewDatas.Add(showNodeContextEntryViewData);
			}
		}

		public void BuildServersEntries(object entity, RiaSession session, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			IElement element;
			if (entity is IDomainEntityWrapper wrapper)
			{
				element = (IElement)wrapper.GetInstance();
			}
			else
			{
				element = (IElement)entity;
			}
			
			foreach(IDependsRelationship serverRelationship in element.Servers)
			{
				object relationshipWrapper;
		        if (serverRelationship is IDomainDependency serverDomainDependency)
		        {
		            relationshipWrapper = EntityService.GetWrapperInstance(session, serverDomainDependency.SubtypeName, serverDomainDependency);
		        }
		        else
		        {
		            relationshipWrapper = serverRelationship;
		        }
		        
		        if (!viewDataTypeInformation.ContainsEntityType(relationshipWrapper.GetType())) continue;
		        
		        var otherElement = serverRelationship.ServerElement;
		        object otherEntityWrapper;
		        if (otherElement is IDomainElement domainElement)
		        {
			        otherEntityWrapper = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, domainElement);
		        }
		        else if (otherElement is IDiagramElement diagramElement)
		        {
			        otherEntityWrapper = EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, diagramElement);
		        }
		        else if (otherElement is IDomainDependency domainDependency)
		        {
			        otherEntityWrapper = EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, domainDependency);
		        }
		        else
		        {
			        otherEntityWrapper = otherElement;
		        }
		        
		        if (otherEntityWrapper is BlockAggregation) continue;
		        
		        if (!viewDataTypeInformation.ContainsEntityType(otherEntityWrapper.GetType())) continue;
		        
		        var showNodeContextEntryViewData = new ShowNodeContextEntryViewData();
		        showNodeContextEntryViewData.ContextElementId = EntityService.GetEntityId(session, entity);
		        showNodeContextEntryViewData.RelationshipStereotypeName = serverRelationship.StereoType.Name;
		        showNodeContextEntryViewData.RelationshipName = serverRelationship.Name;
		        showNodeContextEntryViewData.RelationshipId = EntityService.GetEntityId(session, relationshipWrapper);
		        showNodeContextEntryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationshipWrapper.GetType()];
		        showNodeContextEntryViewData.OtherElementName = otherElement.Name;
		        showNodeContextEntryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
		        showNodeContextEntryViewData.OtherElementId = EntityService.GetEntityId(session, otherEntityWrapper);
		        showNodeContextEntryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherEntityWrapper.GetType()];
		        showNodeContextEntryViewData.DirectionName = "Servers";
				if(otherElement.Owner != null)
				{
					showNodeContextEntryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, otherElement.Owner);
				}

		        entryViewDatas.Add(showNodeContextEntryViewData);
			}
		}
	}
}
