/*
 * Converts system context diagram references to and from view data, and offers them as additional
 * children of system packages. Reading copies the reference's stereotype id, name and hierarchy,
 * the referenced diagram's id and name, and the parent package as owner. Writing looks up the
 * owner package, defaults the stereotype id, then sets the diagram and stereotype from the view
 * data ids and saves. Creation hangs a new reference under a package or element parent, and
 * unwraps domain wrappers recursively. LoadExtendingEntities yields a package's child references
 * for the system package view.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
  using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaViewData;

  /// <summary>
  /// View data service for system context diagram view data.
  /// </summary>
  public class SystemContextDiagramReferenceViewDataService :
    EntityViewDataServiceBase<SystemContextDiagramReferenceViewData, SystemContextDiagramReference>
  {
    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, SystemContextDiagramReference}.CopyFromEntity"/>
    protected override void CopyFromEntity(
      RiaSession session,
      SystemContextDiagramReferenceViewData resultViewData,
      object parentEntity,
      SystemContextDiagramReference sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // A null source entity leaves everything but the owner id unset, and that id is taken from
      // the parent when one is given.
      if (sourceEntity != null)
      {
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
        }

        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        if (sourceEntity.SystemContextDiagram != null)
        {
          resultViewData.SystemContextDiagramId = session.GetEntityId(sourceEntity.SystemContextDiagram);
          // The name shown is the referenced system context diagram's own name. It stays unset
          // when no diagram is referenced.
          resultViewData.Name = sourceEntity.SystemContextDiagram.Instance.Name;
        }

        if (sourceEntity.ParentPackage != null)
        {
          resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentPackage);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
      }
    }

    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, SystemContextDiagramReference}.CopyToEntity"/>
    protected override void CopyToEntity(RiaSession session, SystemContextDiagramReference targetEntity, SystemContextDiagramReferenceViewData sourceViewData)
    {
      // The owner id is queried as a package. It is applied to ClientPackage only while that
      // property is still null, so a client package already set survives the write.
      IPackage parentPackage = session.QueryEntity<IPackage>(sourceViewData.OwnerEntityId);

      if ((targetEntity.ClientPackage == null) && (parentPackage != null))
      {
        targetEntity.ClientPackage = parentPackage;
      }

      // The default stereotype id is stored back into the incoming view data. This must happen
      // before the stereotype query below, which reads that same property.
      if (sourceViewData.StereoTypeId == null)
      {
        sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("SystemContextDiagramReference"));
      }

      // A null name is replaced by an empty string; any other name is left as it is.
      if (targetEntity.Name == null)
      {
        targetEntity.Name = string.Empty;
      }

      // Each write reassigns the diagram and stereotype from the ids in the view data, so changing
      // an id in the view data retargets the reference.
      targetEntity.SystemContextDiagram = session.QueryEntity<SystemContextDiagram>(sourceViewData.SystemContextDiagramId);
      targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);

      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, SystemContextDiagramReference}.CreateEntity" />
    protected override SystemContextDiagramReference CreateEntity(RiaSession session, object parentEntity)
    {
      SystemContextDiagramReference result = null;
      // A package parent goes into ParentPackage, which CopyFromEntity later reports as the owner
      // id. An element parent only sets Instance.Parent. A wrapper recurses on its inner instance.
      // Any other non-null parent returns null, and a null parent throws at GetType.
      if (parentEntity is IPackage)
      {
        IPackage package = (IPackage)parentEntity;
        result = new SystemContextDiagramReference(session);
        result.ParentPackage = package;
      }
      else if (parentEntity is IElement)
      {
        IElement element = (IElement)parentEntity;
        result = new SystemContextDiagramReference(session);
        result.Instance.Parent = element;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }

    /// <summary>
    /// Adds all elements extending interface.<see cref="IDiagramReference"/>.
    /// </summary>
    /// <param name="session">
    /// <see cref="RiaSession"/> to be used for loading the entities.
    /// </param>
    /// <param name="parentViewDataType">
    /// The actual type of the view data from which the extending entities are being loaded, if any.
    /// </param>
    /// <param name="extensionPointName">
    /// The name of the extension, that is, the navigation property containing extending entities.
    /// </param>
    /// <param name="parentEntity">
    /// Parent entity for filtering loaded elements.
    /// </param>
    /// <param name="filter">
    /// Ria filter to be used when querying elements.
    /// </param>
    /// <returns>
    /// The contained entities and their types.
    /// </returns>
    public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
      RiaSession session,
      Type parentViewDataType,
      string extensionPointName,
      object parentEntity,
      IEnumerable<Filter> filter)
    {
      // Because of yield, this body runs only when the result is enumerated. The sequence stays
      // empty unless the parent view data type's full name, the extension point name and the
      // parent's type all match.
      if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData")
      {
        if (extensionPointName == "AdditionalChildren")
        {
          if (parentEntity is IPackage)
          {
            // Each child reference that GetItems returns for this navigation name and filter is
            // yielded with the system context diagram reference view data type.
            foreach (object item in GetItems(session, ((IPackage)parentEntity).GetChildSystemContextDiagramReferences(session), "ChildSystemContextDiagramReferences", filter))
            {
              yield return new KeyValuePair<object, Type>(item, typeof(SystemContextDiagramReferenceViewData));
            }
          }
        }
      }
    }
  }
}
