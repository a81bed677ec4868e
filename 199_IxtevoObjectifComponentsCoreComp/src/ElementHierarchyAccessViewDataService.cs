using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {

  /// <summary>
  /// Data service for ElementHierarchyAccessViewData.
  /// </summary>
  public class ElementHierarchyAccessViewDataService : EntityViewDataServiceBase<ElementHierarchyAccessViewData, ElementHierarchyAccess> {

    /// <summary>
    /// Copies the data from the viewdatas..
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="resultViewData">The viewdata to be filled with the data.</param>
    /// <param name="parentEntity">The parent entity.</param>
    /// <param name="sourceEntity">The source entity.</param>
    /// <param name="entityType">Type of the entity.</param>
    /// <param name="depth">The depth.</param>
    /// <param name="filter">The filter.</param>
    protected override void CopyFromEntity(RiaSession session, ElementHierarchyAccessViewData resultViewData, object parentEntity, ElementHierarchyAccess sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
      // The kind of holder is chosen by precedence: group, then project user, then user. An entry
      // holding more than one is labelled by the first match only.
      if (sourceEntity != null) {
        if (sourceEntity.ProjectGroup != null) {
          resultViewData.StereoTypeHierarchy = typeof(ProjectGroup).Name;
        }
        else if (sourceEntity.ProjectUser != null) {
          resultViewData.StereoTypeHierarchy = typeof(ProjectUser).Name;
          // This assumes the project user always has a user and a database user; a null in that
          // chain throws here.
          resultViewData.ProjectUserFullName = sourceEntity.ProjectUser.User.DatabaseUser.FullName;
        }
        else if (sourceEntity.User != null)
        {
          resultViewData.StereoTypeHierarchy = typeof(User).Name;
          resultViewData.UserFullName = sourceEntity.User.DatabaseUser.FullName;
        }          
      }
      
      // Unlike the label above, these ids are copied for every reference that is set, so the view
      // can carry more than one of them.
      if (sourceEntity != null) {
        resultViewData.ElementHierarchyAccessKind = sourceEntity.ElementHierarchyAccessKind;

        if (sourceEntity.User != null) {
          resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
        }
        if (sourceEntity.ProjectUser != null) {
          resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
        }
        if (sourceEntity.ProjectGroup != null) {
          resultViewData.ProjectGroupId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
          resultViewData.ProjectGroupName = sourceEntity.ProjectGroup.Name;
        }

        // An entry belongs either to an element or to an access token; the element wins when both
        // are set.
        if (sourceEntity.Element != null) {
          // set the owner (is not set correctly by Factory, sets to a default instance of an element)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Element);
        }
        else if (sourceEntity.AccessToken != null) {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.AccessToken);
        }
      }
      else {
        // set the owner (is not set correctly by Factory, sets to a default instance of an element)
        if (parentEntity != null) {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }
    }

    /// <summary>
    /// Copies data from the viewdatas into the persistent entity
    /// 
    /// NOTE: Who will be the owner of the entity,  must be decided and saved in this method. 
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="targetEntity">The persistent entity.</param>
    /// <param name="sourceViewData">The viewdata.</param>
    protected override void CopyToEntity(RiaSession session, ElementHierarchyAccess targetEntity, ElementHierarchyAccessViewData sourceViewData) {
      // Each reference is re-read from its id on every save. A cleared id is expected to clear the
      // reference.
      targetEntity.ElementHierarchyAccessKind = sourceViewData.ElementHierarchyAccessKind;

      //Emulating a a NHibernate-bug from Classic (HFRAMEX-217):
      //On RiaServices first get the user then get the wrappee of the projectUser. When the project user wrappee is read it sets
      //the user of the projectRight to null and so resets the ID of the user in the ViewData to null.
      targetEntity.ProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, sourceViewData.ProjectGroupId);
      // Keep this order (group, project user, user). Reading the project user can reset the user,
      // so the user has to be assigned last.
      targetEntity.ProjectUser = EntityService.QueryEntity<ProjectUser>(session, sourceViewData.ProjectUserId);
      targetEntity.User = EntityService.QueryEntity<User>(session, sourceViewData.UserId);

      // Ownership was fixed in CreateEntity (element list or access token), so only the entry
      // itself is saved here.
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Creates a new persistent entity instance.
    /// 
    /// NOTE: Who will be the owner of the created entity,  must be decided and saved in this method. 
    ///
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="parentEntity">The parent entity, can be null.</param>
    /// <returns>The new entity</returns>
    protected override ElementHierarchyAccess CreateEntity(RiaSession session, object parentEntity) {
      ElementHierarchyAccess createdEntity = null;

      // An entry under an element goes into that element's access list, and the list makes the
      // element its owner.
      if (parentEntity is IElement) {

        IElement concreteParentEntity = (IElement)parentEntity;

        createdEntity = new ElementHierarchyAccess();

        concreteParentEntity.AddItemToElementHierarchyAccess(createdEntity);
      }
      else if (parentEntity is AccessToken) {

        AccessToken concreteParentEntity = (AccessToken)parentEntity;

        createdEntity = new ElementHierarchyAccess();

        // Under an access token there is no element list; the back reference alone makes the token
        // the owner.
        createdEntity.AccessToken = concreteParentEntity;
      }
      //Store Wrapper Objects as AccessToken entities
      else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())){
        // A wrapper is unwrapped and the method runs again on the wrapped instance. Any other
        // parent, or null, returns null.
        createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return createdEntity;
    } // CreateEntity

  } // class ElementHierarchyAccessViewDataService
} // namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
