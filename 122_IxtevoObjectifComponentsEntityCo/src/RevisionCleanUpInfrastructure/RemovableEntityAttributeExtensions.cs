/*
 * Scans every known entity and entity wrapper type for a RemovableEntityAttribute and returns one
 * RemovableEntityInfo per qualifying type, keyed by full type name. A type qualifies when its
 * RemovableEntityKind shares a bit with any of three masks. A wrapper type is resolved to the
 * entity type named by its DomainEntityWrapperAttribute but is keyed by the wrapper's own name.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure
{
  public static class RemovableEntityAttributeExtensions
  {
    public static ICollection<RemovableEntityInfo> GetAllRemovableEntities()
    {
      var removableEntityInfos = new Dictionary<string, RemovableEntityInfo>();

      foreach (var knownType in EntityService.GetKnownEntityAndEntityWrapperTypes())
      {
        var removableAttribute = RemovableEntityAttribute.GetFromType(knownType);

        if (removableAttribute == null)
        {
          continue;
        }

        // A type is skipped only when its kind shares no bit with any of the three masks.
        if ((((int)removableAttribute.RemovableEntityKind) & 224) == 0 &&
            (((int)removableAttribute.RemovableEntityKind) & 11) == 0 &&
            (((int)removableAttribute.RemovableEntityKind) & 256) == 0)
        {
          continue;
        }

        AddRemovableEntityInfo(knownType, removableAttribute, removableEntityInfos);
      }

      return removableEntityInfos.Values;
    }

    private static void AddRemovableEntityInfo(Type knownEntityOrWrapperType, RemovableEntityAttribute removableEntityAttribute, IDictionary<string, RemovableEntityInfo> removableEntityInfos)
    {
      Type knownWrapperType = null;
      Type knownEntityType = knownEntityOrWrapperType;

      if (typeof(IDomainEntityWrapper).IsAssignableFrom(knownEntityOrWrapperType))
      {
        knownWrapperType = knownEntityOrWrapperType;
        // A wrapper without the attribute, or whose attribute gives no EntityType, ends up with a
        // null entity type and is skipped below.
        knownEntityType = Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute.GetFromType(knownWrapperType)?.EntityType;
      }

      if (knownEntityType == null)
      {
        return;
      }

      var entityName = knownWrapperType?.FullName ?? knownEntityType.FullName;

      if (string.IsNullOrWhiteSpace(entityName))
      {
        return;
      }

      // The first type seen under a name wins; later types with the same name are ignored, so Add
      // never throws on a duplicate key.
      if (removableEntityInfos.ContainsKey(entityName))
      {
        return;
      }

      removableEntityInfos.Add(entityName, new RemovableEntityInfo(knownEntityType, knownWrapperType, removableEntityAttribute));
    }
  }
}
