/*
 * Maps a RequirementReference, an entry in a package that points to a Requirement, to and from
 * RequirementReferenceViewData. Reading fills lock details, stereotype data, the referenced
 * requirement's id and name, and the owning package. Writing sets the client package, a default
 * stereotype and the requirement, and renames that requirement when the same requirement is kept.
 * GetOrCreateEntity reuses a package's existing reference to the same requirement before creating
 * one. LoadExtendingEntities supplies these references as extra children of a system package view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
  public class RequirementReferenceViewDataService : EntityViewDataServiceBase<RequirementReferenceViewData, RequirementReference>
  {
    protected override void CopyFromEntity(RiaSession session, RequirementReferenceViewData resultViewData,
      object parentEntity, RequirementReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // Lock data is filled only when the referenced requirement's Instance reports a lock.
        // LockedByUserId stays null if the lock has no user.
        if (sourceEntity.Requirement != null &&
            sourceEntity.Requirement.Instance.IsElementLocked(session, out var elementLock, out var elementLockUser))
        {
          resultViewData.ElementLockId = EntityService.GetEntityId(session, elementLock);
          resultViewData.LockedByUserId = elementLockUser == null
            ? null
            : EntityService.GetEntityId(session, elementLockUser);
        }

        if (sourceEntity.Instance.StereoType != null)
          resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
      }

      if (sourceEntity != null)
      {
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        // The displayed name is the referenced requirement's name, not a name stored on the
        // reference.
        if (sourceEntity.Requirement != null)
        {
          resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
          resultViewData.Name = sourceEntity.Requirement.Instance.Name;
        }

        if (sourceEntity.ParentPackage != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
      }
      else if (parentEntity != null)
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
    }

    protected override void CopyToEntity(RiaSession session, RequirementReference targetEntity,
      RequirementReferenceViewData sourceViewData)
    {
      // OwnerEntityId is read as a package, and it only fills ClientPackage when that is still
      // empty; an existing client package is never replaced.
      var package = EntityService.QueryEntity<IPackage>(session, sourceViewData.OwnerEntityId);
      if (targetEntity.ClientPackage == null && package != null)
        targetEntity.ClientPackage = package;

      // A missing stereotype falls back to the global stereotype named RequirementReference. The
      // id is written back into the view data, so the next line always has an id to load.
      if (sourceViewData.StereoTypeId == null)
      {
        sourceViewData.StereoTypeId = EntityService.GetEntityId(session,
          session.GetGlobalStereoTypeByName(@"RequirementReference"));
      }

      // A null name is replaced with an empty string; an existing name is kept.
      if (targetEntity.Name == null)
        targetEntity.Name = string.Empty;

      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

      // Current requirement id, or null when the reference has none, used to decide below whether
      // the requirement changes.
      EntityId requirementReferenceId = targetEntity.Requirement == null
        ? null
        : EntityService.GetEntityId(session, targetEntity.Requirement);
      // A null id detaches the requirement. An id that differs even when the version is ignored
      // loads the other requirement. An id that is also equal by == means the same requirement, so
      // its name is updated and saved. The remaining case, equal only when the version is ignored,
      // throws an EntityVersionConflict.
      if (sourceViewData.RequirementId == null)
        targetEntity.Requirement = null;
      else if (!sourceViewData.RequirementId.EqualsIgnoreVersion(requirementReferenceId))
      {
        targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);
      }
      else if (requirementReferenceId == sourceViewData.RequirementId)
      {
        targetEntity.Requirement.Instance.Name = sourceViewData.Name;
        session.SaveOrUpdate(targetEntity.Requirement);
      }
      else
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

      session.SaveOrUpdate(targetEntity);
    }

    protected override RequirementReference GetOrCreateEntity(RiaSession session, object parentEntity,
      RequirementReferenceViewData sourceViewData, object parentViewDataContextEntity)
    {
      // Within a package, an existing reference that is not deleted and points to the same
      // requirement Id is returned instead of creating a duplicate. If RequirementId does not
      // resolve to a requirement, nothing matches and a new one is created.
      if (parentEntity is IPackage package)
      {
        var requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);
        RequirementReference entity = package.GetRequirementReferences(session)
          .FirstOrDefault(reqRef => !reqRef.IsEntityDeleted && requirement != null && reqRef.Requirement != null && reqRef.Requirement.Id == requirement.Id);
        if (entity != null && !entity.IsEntityDeleted)
          return entity;
      }

      return CreateEntity(session, parentEntity, sourceViewData);
    }

    protected override RequirementReference CreateEntity(RiaSession session, object parentEntity)
    {
      RequirementReference entity = null;

      // A package becomes ParentPackage, any other IElement becomes the Instance's parent, and a
      // wrapper is unwrapped and retried. Anything else leaves the result null. The default branch
      // calls GetType, so the parent must be non-null.
      switch (parentEntity)
      {
        case IPackage package:
        {
          entity = new RequirementReference(session) { ParentPackage = package };
          break;
        }

        case IElement element:
          entity = new RequirementReference(session) { Instance = { Parent = element } };
          break;

        default:
          if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
          {
            entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
          }

          break;
      }

      return entity;
    }

    /// <summary>
    /// Runs lazily as an iterator and yields only for the AdditionalChildren extension point of a
    /// view data type whose full name is the system package view data, when the parent is a
    /// package. Each reference returned by GetItems under the ChildRequirementReferences name is
    /// paired with RequirementReferenceViewData, the type used to display it.
    /// </summary>
    public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session,
      Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
    {
      if (parentViewDataType.FullName ==
          @"Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" &&
          extensionPointName == @"AdditionalChildren" && parentEntity is IPackage package)
      {
        var childRequirementReferences = package.GetRequirementReferences(session);
        var extendingEntities = GetItems(session, childRequirementReferences, @"ChildRequirementReferences", filter);

        foreach (var extendingEntity in extendingEntities)
          yield return new KeyValuePair<object, Type>(extendingEntity, typeof(RequirementReferenceViewData));
      }
    }
  }
}
