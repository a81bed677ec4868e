/*
 * Converts goal diagram references to and from view data, and lists them as extra children of
 * system packages. Reading copies the stereotype id, name and hierarchy, the referenced diagram's
 * id and name, and the parent package as owner. Writing resolves the owner package, fills in a
 * default stereotype, and reassigns the diagram and stereotype from the view data ids before
 * saving. Creation attaches a new reference to a package or element parent, and unwraps domain
 * wrappers recursively. LoadExtendingEntities supplies a package's child references for the system
 * package view.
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
  /// View data service for goal diagram.
  /// </summary>
  public class GoalDiagramReferenceViewDataService :
    EntityViewDataServiceBase<GoalDiagramReferenceViewData, GoalDiagramReference>
  {
    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, GoalDiagramReference}.CopyFromEntity"/>
    protected override void CopyFromEntity(
      RiaSession session,
      GoalDiagramReferenceViewData resultViewData,
      object parentEntity,
      GoalDiagramReference sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // Without a source entity, only the owner id is set, and it comes from the parent.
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

        if (sourceEntity.GoalDiagram != null)
        {
          resultViewData.GoalDiagramId = session.GetEntityId(sourceEntity.GoalDiagram);
          // The displayed name is the referenced diagram's own name, not the reference's. It stays
          // unset when no diagram is referenced.
          resultViewData.Name = sourceEntity.GoalDiagram.Instance.Name;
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

    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyToEntity"/>
    protected override void CopyToEntity(RiaSession session, GoalDiagramReference targetEntity, GoalDiagramReferenceViewData sourceViewData)
    {
      // The owner id is resolved as a package. It only fills ClientPackage when none is set yet,
      // so an existing client package is never replaced.
      IPackage parentPackage = session.QueryEntity<IPackage>(sourceViewData.OwnerEntityId);

      if ((targetEntity.ClientPackage == null) && (parentPackage != null))
      {
        targetEntity.ClientPackage = parentPackage;
      }

      // The default stereotype id is written into the incoming view data itself. It must be set
      // before the stereotype query below, which reads it back.
      if (sourceViewData.StereoTypeId == null)
      {
        sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("GoalDiagramReference"));
      }

      // Only a null name becomes an empty string; an existing name is kept.
      if (targetEntity.Name == null)
      {
        targetEntity.Name = string.Empty;
      }

      // Both the diagram and the stereotype are reassigned from the view data ids on every write,
      // so a changed id retargets the reference.
      targetEntity.GoalDiagram = session.QueryEntity<GoalDiagram>(sourceViewData.GoalDiagramId);
      targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);

      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, GoalDiagramReference}.CreateEntity" />
    protected override GoalDiagramReference CreateEntity(RiaSession session, object parentEntity)
    {
      GoalDiagramReference result = null;
      // Package parents set ParentPackage, which CopyFromEntity reads back as the owner id.
      // Element parents set only Instance.Parent. Wrappers recurse on their inner instance. Any
      // other non-null parent gives null, and a null parent throws at GetType.
      if (parentEntity is IPackage)
      {
        IPackage package = (IPackage)parentEntity;
        result = new GoalDiagramReference(session);
        result.ParentPackage = package;
      }
      else if (parentEntity is IElement)
      {
        IElement element = (IElement)parentEntity;
        result = new GoalDiagramReference(session);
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
      // This is an iterator, so nothing runs until the result is enumerated. It yields an empty
      // sequence unless the parent view data type's full name, the extension point name and the
      // parent's type all match.
      if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData")
      {
        if (extensionPointName == "AdditionalChildren")
        {
          if (parentEntity is IPackage)
          {
            // Each child reference that GetItems returns for this navigation name and filter is
            // paired with the goal diagram reference view data type.
            foreach (object item in GetItems(session, ((IPackage)parentEntity).GetChildGoalDiagramReferences(session), "ChildGoalDiagramReferences", filter))
            {
              yield return new KeyValuePair<object, Type>(item, typeof(GoalDiagramReferenceViewData));
            }
          }
        }
      }
    }
  }
}
