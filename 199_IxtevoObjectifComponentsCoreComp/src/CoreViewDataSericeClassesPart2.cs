/*
 * Maps organizations, projects and element links to view data for dialogs that pick elements,
 * activities or program activities, and writes edits back. The element-link service always
 * produces an empty link collection, and the query service copies nothing. The organization and
 * project dialog services copy the short name, name, stereotype id and name, and owner id into the
 * view data. Edits go back through CopyToEntity, which copies the names and calls SaveOrUpdate on
 * the session. Their CreateEntity methods attach a new entity to a parent organization or owning
 * element, and unwrap IDomainEntityWrapper parents by calling themselves on the wrapped instance.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  
  
  public  class ElementLinksViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementLinksViewData, object>
  {
    
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementLinksViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
      int depthminus = System.Math.Max(0, depth - 1);
      // The list starts empty and is never filled, so ElementLinks holds no items whatever the
      // source entity is.
      global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement> children = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
      resultViewData.ElementLinks = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementLinkViewData>(session, children, depth, filter);
    }
  }
  
  
  public  class QueryElementLinkViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.QueryElementLinkViewData, object>
  {
    
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.QueryElementLinkViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
    }
  }
  
  
  public  class SelectElementsOrActivitiesFromProjectsDialogDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementsOrActivitiesFromProjectsDialogData, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>
  {
    
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementsOrActivitiesFromProjectsDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
      int depthminus = System.Math.Max(0, depth - 1);
      if (sourceEntity != null) {
        if (depth == 1) {
          Ixtevo.RiaFramework.RiaViewData.EntityId childEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
          this.GetGrandChildCounts(session, childEntityId);
        }
        resultViewData.ShortName = sourceEntity.ShortName;
        resultViewData.Name = sourceEntity.Name;
        // With no stereotype, StereoTypeId and StereoTypeName stay unset.
        if (sourceEntity.StereoType != null) {
          resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        // The nested org view gets the same organization, entity type and full depth rather than
        // depthminus, so it describes this entity at the same level.
        resultViewData.SelectElementOrActivityFromProjectsOrgView = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementOrActivityFromProjectsOrgViewData>(session, sourceEntity, entityType, depth, filter);
        if (sourceEntity.Owner != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else {
        if (parentEntity != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
        }
        // With no organization, the nested org view is initialised under the same parent with the
        // same depth.
        resultViewData.SelectElementOrActivityFromProjectsOrgView = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InitViewData<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementOrActivityFromProjectsOrgViewData>(session, parentEntity, entityType, depth, filter);
      }
    }
    
    /// <summary>
    /// Copies the names back, then lets the factory apply the nested org view to the same
    /// organization before a single SaveOrUpdate. Stereotype and owner values in the view data are
    /// not written back.
    /// </summary>
    protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization targetEntity, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementsOrActivitiesFromProjectsDialogData sourceViewData)
    {
      targetEntity.ShortName = sourceViewData.ShortName;
      targetEntity.Name = sourceViewData.Name;
      if (sourceViewData.SelectElementOrActivityFromProjectsOrgView != null) {
        Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.SelectElementOrActivityFromProjectsOrgView);
      }
      session.SaveOrUpdate(targetEntity);
    }
    
    /// <summary>
    /// Picks how the new organization is attached by testing the parent's type in order. An
    /// Organization parent becomes ParentOrganization. An IElement parent owns it through
    /// AddItemToOwnedElements. Because the Organization test comes first, an organization that also
    /// implements IElement takes the first branch.
    /// </summary>
    protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Organization CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
      Ixtevo.Objectif.Components.EntityComponent.Entities.Organization entityToCreate = null;
      if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Organization) {
        Ixtevo.Objectif.Components.EntityComponent.Entities.Organization parentOfTheNewEntity = ((Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)parentEntity);
        
        entityToCreate = new Ixtevo.Objectif.Components.EntityComponent.Entities.Organization();
        entityToCreate.ParentOrganization = parentOfTheNewEntity;
      }
      else {
        if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) {
          Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ownerOfTheNewEntity = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity);
          
          entityToCreate = new Ixtevo.Objectif.Components.EntityComponent.Entities.Organization();
          ownerOfTheNewEntity.AddItemToOwnedElements(entityToCreate);
        }
        else {
          // A wrapped parent is unwrapped with GetInstance, and the same type tests run again on
          // the wrapped object.
          if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
            entityToCreate = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
          }
        }
      }
      // Returns null when the parent matched no branch. The new entity is not saved here; saving
      // happens in CopyToEntity.
      return entityToCreate;
    }
  }
  
  
  public  class SelectProgramActivityFromProjectDialogDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProgramActivityFromProjectDialogData, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project>
  {
    
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProgramActivityFromProjectDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Project sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
      int depthminus = System.Math.Max(0, depth - 1);
      global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference> children = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference>();
      if (sourceEntity != null) {
        // The project's ProjectReferences are taken as they are, without GetItems. The filter is
        // applied only later, when the factory maps the references.
        children = sourceEntity.ProjectReferences;
      }
      if (sourceEntity != null) {
        if (depth == 1) {
          Ixtevo.RiaFramework.RiaViewData.EntityId childEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
          this.GetGrandChildCounts(session, childEntityId);
        }
        resultViewData.ShortName = sourceEntity.ShortName;
        resultViewData.Name = sourceEntity.Name;
        if (sourceEntity.StereoType != null) {
          resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        if (sourceEntity.Owner != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else {
        if (parentEntity != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
        }
      }
      // This runs for a null project too, which yields an empty ProjectReferences collection.
      resultViewData.ProjectReferences = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProgramActivityFromProjectReferencesViewData>(session, children, depth, filter);
    }
    
    /// <summary>
    /// Only ShortName and Name are written back. Project references are not updated from the view
    /// data.
    /// </summary>
    protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Project targetEntity, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProgramActivityFromProjectDialogData sourceViewData)
    {
      targetEntity.ShortName = sourceViewData.ShortName;
      targetEntity.Name = sourceViewData.Name;
      session.SaveOrUpdate(targetEntity);
    }
    
    /// <summary>
    /// Uses the same attachment order as the organization dialog. An Organization parent sets
    /// ParentOrganization, an IElement parent adds the project to its owned elements, and a wrapper
    /// is unwrapped before trying again.
    /// </summary>
    protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Project CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
      Ixtevo.Objectif.Components.EntityComponent.Entities.Project entityToCreate = null;
      if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Organization) {
        Ixtevo.Objectif.Components.EntityComponent.Entities.Organization parentOfTheNewEntity = ((Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)parentEntity);
        
        entityToCreate = new Ixtevo.Objectif.Components.EntityComponent.Entities.Project();
        entityToCreate.ParentOrganization = parentOfTheNewEntity;
      }
      else {
        if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) {
          Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ownerOfTheNewEntity = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity);
          
          entityToCreate = new Ixtevo.Objectif.Components.EntityComponent.Entities.Project();
          ownerOfTheNewEntity.AddItemToOwnedElements(entityToCreate);
        }
        else {
          // If the unwrapped instance matches no branch either, the result is null.
          if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
            entityToCreate = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
          }
        }
      }
      return entityToCreate;
    }
  }
}
