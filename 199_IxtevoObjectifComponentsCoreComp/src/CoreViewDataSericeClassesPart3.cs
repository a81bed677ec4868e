/*
 * Fills view data for a project reference and for a stereotype's behaviour context. For a
 * reference, the referenced project's root activities are loaded through GetItems with the filter
 * and mapped by the factory to CoreActivityViewData. The stereotype hierarchy is read through the
 * stereotype extension. Only Name is written back on save. The reference's CreateEntity attaches
 * the new reference to its referring project or to an owning element. The stereotype service
 * copies the super-stereotype id and name, and sets the owner from an organization parent, else a
 * project parent.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  
  
  public  class SelectProgramActivityFromProjectReferencesViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProgramActivityFromProjectReferencesViewData, global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference>
  {
    
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProgramActivityFromProjectReferencesViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
      int depthminus = System.Math.Max(0, depth - 1);
      global::System.Collections.Generic.IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Activity> children = new System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>();
      if (sourceEntity != null) {
        // A reference with no referenced project keeps the empty activity list.
        if (sourceEntity.ReferencedProject != null) {
          // The "RootActivities" name and the filter go to GetItems with the referenced project's
          // root activities.
          children = GetItems (session, sourceEntity.ReferencedProject.RootActivities, "RootActivities", filter);
        }
        // The hierarchy is read only when the reference has a stereotype.
        if (sourceEntity.StereoType != null) {
          resultViewData.StereoTypeHierarchy = global::Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
        }
      }
      if (sourceEntity != null) {
        if (depth == 1) {
          Ixtevo.RiaFramework.RiaViewData.EntityId childEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
          this.GetGrandChildCounts(session, childEntityId);
        }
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
      // Without a reference or a referenced project, the list is still empty here, so
      // RootActivities becomes an empty collection.
      resultViewData.RootActivities = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CoreActivityViewData>(session, children, depth, filter);
    }
    
    protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference targetEntity, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProgramActivityFromProjectReferencesViewData sourceViewData)
    {
      // Only the name is written back. The referenced project, stereotype and activities are left
      // unchanged.
      targetEntity.Name = sourceViewData.Name;
      session.SaveOrUpdate(targetEntity);
    }
    
    /// <summary>
    /// A Project parent becomes the new reference's ParentReferringProject. An IElement parent is
    /// set directly as its Parent property, not through AddItemToOwnedElements as the dialog
    /// services do. A wrapped parent is unwrapped and retried, and anything else yields null.
    /// </summary>
    protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
      Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference entityToCreate = null;
      if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Project) {
        Ixtevo.Objectif.Components.EntityComponent.Entities.Project parentOfTheNewEntity = ((Ixtevo.Objectif.Components.EntityComponent.Entities.Project)parentEntity);
        
        entityToCreate = new Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference();
        entityToCreate.ParentReferringProject = parentOfTheNewEntity;
      }
      else {
        if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) {
          Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ownerOfTheNewEntity = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity);
          
          entityToCreate = new Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectReference();
          entityToCreate.Parent = ownerOfTheNewEntity;
        }
        else {
          if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
            entityToCreate = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
          }
        }
      }
      return entityToCreate;
    }
  }
  
  
  public  class BehaviourContextStereoTypeViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.BehaviourContextStereoTypeViewData, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType>
  {
    
    protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.BehaviourContextStereoTypeViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType sourceEntity, System.Type entityType, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
      if (sourceEntity != null) {
        resultViewData.HierarchicalSuperStereotypeId = sourceEntity.HierarchicalSuperStereotypeId;
      }
      if (sourceEntity != null) {
        resultViewData.Name = sourceEntity.Name;
        // The owner is taken from the organization parent when there is one, otherwise from the
        // project parent. With neither, OwnerEntityId is left unset.
        if (sourceEntity.ParentAsOrganization != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
        }
        else {
          if (sourceEntity.ParentAsProject != null) {
            resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
          }
        }
      }
      else {
        // Without a stereotype, the owner id comes from the entity the view data is created under.
        if (parentEntity != null) {
          resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
        }
      }
    }
  }
}
