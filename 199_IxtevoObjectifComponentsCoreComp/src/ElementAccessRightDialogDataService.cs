using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {

  /// <summary>
  /// Data service for ElementAccessRightDialogData.
  /// </summary>
  public class ElementAccessRightDialogDataService: EntityViewDataServiceBase<ElementAccessRightDialogData, IElement> {
    
    /// <summary>
    /// Copies data from persistent entity into the viewdata.
    /// </summary>
    /// <param name="session">RiaSession.</param>
    /// <param name="resultViewData">The viewdata to fill wiht data.</param>
    /// <param name="parentEntity">The parent entity.</param>
    /// <param name="sourceEntity">The persistten entity.</param>
    /// <param name="entityType">Type of the entity.</param>
    /// <param name="depth">The depth.</param>
    /// <param name="filter">The filter.</param>
    protected override void CopyFromEntity(RiaSession session, ElementAccessRightDialogData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
      // The default is an empty list, so InheritedPermissions below is always set, even when there
      // is no source entity.
      IEnumerable<ElementHierarchyAccess> inheritedPermissions = new List<ElementHierarchyAccess>();

      if (sourceEntity != null) {
        inheritedPermissions = GetInheritedPermissions(session, sourceEntity);
        // This fills the upload limit fields straight into the view data; it does not depend on
        // depth or filter.
        GetUploadFileSizePermissions(session, sourceEntity, resultViewData);
      }

      if (sourceEntity != null) {
        GrandChildCounts grandChildCounts = null;

        if (depth == 1) {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        //Name
        resultViewData.Name = sourceEntity.Name;

        //GrantedPermissions
        var filteredGrantedPermissions = GetItems(session, sourceEntity.ElementHierarchyAccess,
          "ElementHierarchyAccess", filter);
        // Granted permissions are filtered, but inherited permissions further down are not
        // filtered by item.
        resultViewData.GrantedPermissions = ViewDataServiceFactory.QueryViewDataCollection<ElementHierarchyAccessViewData>(
          session, filteredGrantedPermissions, depth, filter, grandChildCounts);
        
        //Owner:
        if (sourceEntity.Owner != null) {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }

      }
      else {
        // set the owner (is not set correctly by Factory, sets to a default instance of an element)
        if (parentEntity != null) {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }        
      }

      //InheritedPermissions
      resultViewData.InheritedPermissions = ViewDataServiceFactory.QueryViewDataCollection<ElementHierarchyAccessViewData>(session, inheritedPermissions, depth, filter);      
    } // CopyFromEntity

    /// <summary>
    /// Copies data from the viewdata into the persistent entity
    /// 
    /// NOTE: Who will be the owner of the entity,  must be decided and saved in this method. 
    /// </summary>
    /// <param name="session">RiaSession.</param>
    /// <param name="targetEntity">The persistent entity to fill with data.</param>
    /// <param name="sourceViewData">The viewdata.</param>
    protected override void CopyToEntity(RiaSession session, IElement targetEntity, ElementAccessRightDialogData sourceViewData) {
      // The limits are set before SaveOrUpdate so they are saved together with the element.
      SetUploadFileSizePermissions(targetEntity, sourceViewData);

      session.SaveOrUpdate(targetEntity);      

      // Save List of Entities, The list can either be an OwnedEntityList or BoundEntityList (determined by property
      // Persistent in EntityPropertyConstants)
      ViewDataServiceFactory.SaveOwnedEntityList<ElementHierarchyAccess, ElementHierarchyAccessViewData>(session, targetEntity,
        targetEntity.ElementHierarchyAccess, sourceViewData.GrantedPermissions);
    } // CopyToEntity


    /// <summary>
    /// Creates a new persistent entity instance.
    /// 
    /// NOTE: Who will be the owner of the created entity,  must be decided and saved in this method. 
    ///
    /// </summary>
    /// <param name="session">RiaSession.</param>
    /// <param name="parentEntity">The parent entity, can be null.</param>
    /// <returns>The created entity</returns>
    protected override IElement CreateEntity(RiaSession session, object parentEntity) {
      IElement createdEntity = null;

      if (parentEntity is IElement) {
        // Associate the created entity with the parent entity if necessary
        IElement concreteParentEntity = (IElement) parentEntity;

        createdEntity = new IElement();

        // Adding the new element to the parent's owned elements is what makes the parent its
        // owner.
        concreteParentEntity.AddItemToOwnedElements(createdEntity);
      }
      //Store Wrapper Objects as parent Element
      else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
        // A wrapper is unwrapped and the method runs again; any other parent type returns null.
        createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return createdEntity;
    } // CreateEntity

    //Methods _________________________________________

    /// <summary>
    /// Gets the inherited permissions.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="sourceEntity">The source entity.</param>
    /// <returns></returns>
    private IEnumerable<ElementHierarchyAccess> GetInheritedPermissions(RiaSession session, IElement sourceEntity) {
      var result = new List<ElementHierarchyAccess>();

      var currentContextElement = session.GetContextOrDefault();
      // Permissions are only inherited inside a project or organization context; with no context,
      // or any other kind of context, the list is empty.
      if (currentContextElement == null) {
        return result;
      }

      if ((!(currentContextElement is Project)) && (!(currentContextElement is Organization))) { return result; }

      // The context element itself has no parents to inherit from within the context.
      if (sourceEntity == currentContextElement) { return result; }

      ElementHierarchyAccess globalAccessRight = null;
      IDictionary<long?, ElementHierarchyAccess> keyedAccessRights = new Dictionary<long?, ElementHierarchyAccess>();

      // The walk goes from the nearest owner upward. Because only the first entry for each key is
      // kept, a nearer ancestor's right overrides a farther one.
      for (IElement element = sourceEntity.Owner; element != null; element = element.Owner) {
        foreach (var accessRight in element.ElementHierarchyAccess) {
          long? key = GetRightContextElementKey(accessRight);
          if (key == null) {
            // Entries with no group, project user or user count as one global right; only the
            // nearest one is kept.
            if (globalAccessRight == null) {
              globalAccessRight = accessRight;
            }
          }
          else if (!keyedAccessRights.ContainsKey(key)) {
            keyedAccessRights.Add(key, accessRight);
          }          
        }

        // The context element is included but nothing above it. If the context is never met, the
        // walk goes on to the root.
        if (element == currentContextElement) { break; }
      }

      result = keyedAccessRights.Values.ToList();
      if (globalAccessRight != null) {
        // The global right, if any, is always placed after all keyed rights.
        result.Add(globalAccessRight);
      }

      return result;
    }

    /// <summary>
    /// Gets the right context element key.
    /// </summary>
    /// <param name="accessRight">The access right.</param>
    /// <returns></returns>
    private static long? GetRightContextElementKey(ElementHierarchyAccess accessRight) {
      // The key is a bare Id with no type, so a group, a project user and a user that share an Id
      // fall under the same key, and the first one found wins.
      if (accessRight.ProjectGroup != null) {
        return accessRight.ProjectGroup.Id;
      }
      if (accessRight.ProjectUser != null) {
        return accessRight.ProjectUser.Id;
      }
      if (accessRight.User != null) {
        return accessRight.User.Id;
      }
      return null;
    }

    /// <summary>
    /// Gets the upload file size permissions.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="sourceEntity">The source entity.</param>
    /// <param name="resultViewData">The result view data.</param>
    private void GetUploadFileSizePermissions(RiaSession session, IElement sourceEntity, ElementAccessRightDialogData resultViewData) {
      var projectElement = sourceEntity as Project;
      if (projectElement != null) {
        resultViewData.ContextMaxFileSize = projectElement.MaxFileSize;
        // For a project or organization, false reads its own limit, not an inherited one, and no
        // inherited values are shown.
        resultViewData.ContextUploadFileSizeLimit = projectElement.GetContextElementUploadFileSizeLimit(false);
        resultViewData.IsUploadFileSizeEnabled = true;
        return;
      }
      var organizationElement = sourceEntity as Organization;
      if (organizationElement != null) {
        resultViewData.ContextMaxFileSize = organizationElement.MaxFileSize;
        resultViewData.ContextUploadFileSizeLimit = organizationElement.GetContextElementUploadFileSizeLimit(false);
        resultViewData.IsUploadFileSizeEnabled = true;
        return;
      }
      var packageElement = sourceEntity as IPackage;
      if (packageElement != null) {
        resultViewData.ContextMaxFileSize = packageElement.MaxFileSize;
        resultViewData.ContextUploadFileSizeLimit = packageElement.UploadFileSizeLimit;
      }
      var directoryProductElement = sourceEntity as DirectoryProduct;
      if (directoryProductElement != null)
      {
        resultViewData.ContextMaxFileSize = directoryProductElement.MaxFileSize;
        resultViewData.ContextUploadFileSizeLimit = directoryProductElement.UploadFileSizeLimit;
      }

      // Only packages and directory products show inherited limits; any other element keeps the
      // upload fields disabled.
      if (packageElement == null && directoryProductElement == null) { return; }

      // This reads from the owner, so a package or directory product needs an owner; with none,
      // this throws.
      resultViewData.InheritedUploadFileSizeLimit = sourceEntity.Owner.GetContextElementUploadFileSizeLimit(true);
      resultViewData.InheritedMaxFileSize = sourceEntity.Owner.GetContextElementMaxSizeLimit(true);
      resultViewData.IsInheritedRestrictionAllowed = true;
      resultViewData.IsUploadFileSizeEnabled = true;
    }

    /// <summary>
    /// Sets the upload file size permissions.
    /// </summary>
    /// <param name="targetEntity">The target entity.</param>
    /// <param name="dialogViewData">The source view data.</param>
    private void SetUploadFileSizePermissions(IElement targetEntity, ElementAccessRightDialogData dialogViewData) {
      var projectElement = targetEntity as Project;
      if (projectElement != null) {
        projectElement.UploadFileSizeLimit = dialogViewData.ContextUploadFileSizeLimit;
        // A size is only stored for SpecifiedSize; any other limit setting clears MaxFileSize to
        // null.
        projectElement.MaxFileSize = dialogViewData.ContextUploadFileSizeLimit == UploadFileSizeLimit.Limited ? dialogViewData.ContextMaxFileSize : null;
        return;
      }
      var organizationElement = targetEntity as Organization;
      if (organizationElement != null) {
        organizationElement.UploadFileSizeLimit = dialogViewData.ContextUploadFileSizeLimit;
        organizationElement.MaxFileSize = dialogViewData.ContextUploadFileSizeLimit == UploadFileSizeLimit.Limited
          ? dialogViewData.ContextMaxFileSize
          : null;
        return;
      }
      var packageElement = targetEntity as IPackage;
      if (packageElement != null) {
        packageElement.UploadFileSizeLimit = dialogViewData.ContextUploadFileSizeLimit;
        packageElement.MaxFileSize = dialogViewData.ContextUploadFileSizeLimit == UploadFileSizeLimit.Limited
          ? dialogViewData.ContextMaxFileSize
          : null;
        return;
      }
      var directoryProductElement = targetEntity as DirectoryProduct;
      // Other element kinds have no upload limit, so nothing is changed for them.
      if (directoryProductElement == null) { return; }

      directoryProductElement.UploadFileSizeLimit = dialogViewData.ContextUploadFileSizeLimit;
      directoryProductElement.MaxFileSize = dialogViewData.ContextUploadFileSizeLimit == UploadFileSizeLimit.Limited
        ? dialogViewData.ContextMaxFileSize
        : null;
    }
  } // class ElementAccessRightDialogDataService
} // namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
