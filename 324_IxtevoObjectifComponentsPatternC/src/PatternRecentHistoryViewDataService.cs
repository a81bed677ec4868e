/*
 * Maps a RecentlySetting into PatternRecentHistoryViewData and back. CopyFromEntity records the
 * setting time, the referenced element with its stereotype, and the owning SettingGroup. For
 * ViewGroup elements it also records the parent group's qualified name. CopyToEntity writes the
 * time and stereotype, then reconciles the referenced element by id before saving. CreateEntity
 * attaches a new setting to a SettingGroup parent, unwrapping IDomainEntityWrapper parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
  public class PatternRecentHistoryViewDataService : EntityViewDataServiceBase<PatternRecentHistoryViewData, RecentlySetting>
  {
    protected override void CopyFromEntity(RiaSession session, PatternRecentHistoryViewData resultViewData, object parentEntity, RecentlySetting sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // This step runs before the null check because it handles a null source itself, through the
      // null-conditional access.
      SetRecentlySettingElementPath(resultViewData, sourceEntity);
      if (sourceEntity != null)
      {
        resultViewData.SettingTime = sourceEntity.SettingTime;

        if (sourceEntity.RecentlySettingElement != null)
        {
          resultViewData.RecentlySettingElementId = EntityService.GetEntityId(session, sourceEntity.RecentlySettingElement);
          resultViewData.RecentlySettingElementName = sourceEntity.RecentlySettingElement.Name;
          // Stereotype fields are set only when the referenced element has a stereotype; otherwise
          // they keep their earlier values.
          if (sourceEntity.RecentlySettingElement.StereoType != null)
          {
            resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.RecentlySettingElement.StereoType);
            resultViewData.StereoTypeName = sourceEntity.RecentlySettingElement.StereoType.Name;
          }
        }


        if (sourceEntity.SettingGroup != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SettingGroup);
        }
       
      }
      else
      {
        // With no setting, the parent's id becomes the owner id.
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, RecentlySetting targetEntity, PatternRecentHistoryViewData sourceViewData)
    {
      targetEntity.SettingTime = sourceViewData.SettingTime;
      // The stereotype is written to the element held before the id comparison below, so when a
      // different element id arrives, the element being replaced is the one that receives it.
      if (targetEntity.RecentlySettingElement != null)
      {
        targetEntity.RecentlySettingElement.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      }

      // Remembers the current element's id; it is null when no element is set.
      var existingEntityId = targetEntity.RecentlySettingElement == null ? null : EntityService.GetEntityId(session, targetEntity.RecentlySettingElement);
      // A null id clears the reference. An id that differs when versions are ignored loads that
      // element instead. An id that is also equal under == gets its name written back. An id that
      // matches only when versions are ignored throws a version-conflict MultiUserException, so
      // nothing is saved.
      if (sourceViewData.RecentlySettingElementId == null)
      {
        targetEntity.RecentlySettingElement = null;
      }
      else if (!sourceViewData.RecentlySettingElementId.EqualsIgnoreVersion(existingEntityId))
      {
        targetEntity.RecentlySettingElement = EntityService.QueryEntity<IElement>(session, sourceViewData.RecentlySettingElementId);        
      }
      else if (existingEntityId == sourceViewData.RecentlySettingElementId)
      {
        targetEntity.RecentlySettingElement.Name = sourceViewData.RecentlySettingElementName;
        session.SaveOrUpdate(targetEntity.RecentlySettingElement);
      }
      else
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }


      // The setting itself is saved last, after its element reference has been settled.
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// parentEntity must not be null: when it is not a SettingGroup, GetType is called on it. Any
    /// other parent type gives null.
    /// </summary>
    protected override RecentlySetting CreateEntity(RiaSession session, object parentEntity)
    {
      RecentlySetting newEntity = null;

      if (parentEntity is SettingGroup)
      {
        var parentSettingGroup = (SettingGroup)parentEntity;

        newEntity = new RecentlySetting();
        parentSettingGroup.AddItemToRecentlySettings(newEntity);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the call repeats on the wrapped instance.
        newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return newEntity;
    }

    private void SetRecentlySettingElementPath(PatternRecentHistoryViewData resultViewData, RecentlySetting sourceEntity)
    {
      var viewGroup = sourceEntity?.RecentlySettingElement as ViewGroup;
      if(viewGroup == null)
      {
        return;
      }
      // The path is the qualified name of the parent group, not of the group itself; elements that
      // are not ViewGroups leave the path unset.
      resultViewData.RecentlySettingElementPath = viewGroup.ParentViewGroup.GetQualifiedViewGroupName();
    }

  }
}
