/*
 * Maps a QueryType entity into SystemQueryTypeViewData and supplies query types as extra children
 * of package views. CopyFromEntity copies the names and turns the referenced detail query type,
 * stereotypes and owner into ids through EntityService. With no source entity, only the owner id
 * is set, taken from the parent. LoadExtendingEntities is a deferred iterator: it yields each
 * filtered QueryType of a package, paired with the view data type to build for it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
  public class SystemQueryTypeViewDataService : EntityViewDataServiceBase<SystemQueryTypeViewData, QueryType>
  {

    protected override void CopyFromEntity(RiaSession session, SystemQueryTypeViewData resultViewData, object? parentEntity, QueryType sourceEntity, Type entityType, int depth, IEnumerable<Filter>? filter)
    {
      // Every reference is null-checked, so a query type without a detail type or stereotype
      // leaves those view data fields untouched rather than failing.
      if (sourceEntity != null)
      {
        if (sourceEntity.DetailQueryType != null)
        {
          resultViewData.DetailQueryTypeId = EntityService.GetEntityId(session, sourceEntity.DetailQueryType);
        }
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
        }
      }
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;
        resultViewData.ContextElementFullName = sourceEntity.ContextElementFullName;
        if (sourceEntity.ContextStereoType != null)
        {
          resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
          resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
        }
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // With no entity to copy, the parent becomes the owner id and every other field is left as
        // it was.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    /// <summary>
    /// Matches on the parent view data's full type name and the extension point name. Because of
    /// yield return, nothing runs until the result is enumerated. A parent that is not an IPackage,
    /// or any unmatched name, gives an empty sequence.
    /// </summary>
    public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter>? filter)
    {
      if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren")
      {
        if (parentEntity is IPackage)
        {
          {
            var entityList = ((IPackage)parentEntity).QueryTypes;
            // GetItems applies the filter to the package's QueryTypes under the property name
            // "QueryTypes". The ! operator only silences the nullable warning and adds no runtime
            // check.
            var parentEntityIndex = GetItems(session, entityList, "QueryTypes", filter)!;
            foreach (var entity in parentEntityIndex)
            {
              yield return new KeyValuePair<object, Type>(entity, typeof(SystemQueryTypeViewData));
            }
          }
        }
      }
      // Not an else-if, but a type name equals at most one of the two strings, so at most one
      // block yields. Both blocks produce SystemQueryTypeViewData.
      if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren")
      {
        if (parentEntity is IPackage)
        {
          {
            var entityList = ((IPackage)parentEntity).QueryTypes;
            var parentEntityIndex = GetItems(session, entityList, "QueryTypes", filter)!;
            foreach (var entity in parentEntityIndex)
            {
              yield return new KeyValuePair<object, Type>(entity, typeof(SystemQueryTypeViewData));
            }
          }
        }
      }
    }

  }
}
