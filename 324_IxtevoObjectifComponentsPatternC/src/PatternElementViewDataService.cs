/*
 * Turns an IElement into PatternElementViewData for the pattern dialogs, and writes edits back to
 * it. CopyFromEntity first fills the derived fields through SetViewDataProperties. It then copies
 * the name, stereotype and owner ids, and finally builds three child collections through
 * ViewDataServiceFactory. CopyToEntity writes the name and the stereotype found by id, then saves
 * the element. CreateEntity adds a new element under an IElement parent, unwrapping
 * IDomainEntityWrapper parents first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
  public class PatternElementViewDataService : EntityViewDataServiceBase<PatternElementViewData, IElement>
  {
    #region Copy Methods

    protected override void CopyFromEntity(RiaSession session, PatternElementViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int newDepth = Math.Max(0, depth - 1);
      // Nothing in this method adds to these two lists, so the extension and refinement history
      // collections are built from empty input.
      IEnumerable<RecentlySetting> recentlySettings = new List<RecentlySetting>();
      IEnumerable<RecentlySetting> refinementHistories = new List<RecentlySetting>();
      IEnumerable<object> artifactPatternTypes = new List<object>();
      // The source is read as an Artifact to get its available stereotype aggregations, which
      // become ArtifactAvailableTypes at the end.
      artifactPatternTypes = (sourceEntity as Artifact).GetAvailableStereoTypeAggregations();      

      // This runs before the null check on sourceEntity; it checks a null source and a source
      // without a stereotype itself.
      SetViewDataProperties(session, resultViewData, sourceEntity);

      if (sourceEntity != null)
      {
        // Grandchild counts load only when depth is exactly 1; at depth 0, or 2 and above, this
        // step is skipped.
        if (depth == 1)
        {
          EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, sourceId);
        }

        resultViewData.Name = sourceEntity.Name;

        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }

        // Without an owner, OwnerEntityId keeps whatever value the view data already had.
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        // With no source element, the owner id comes from the parent instead, so the view data can
        // still be tied to its container.
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
      // All three collections get the unchanged depth rather than newDepth.
      resultViewData.ExtensionHistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PatternRecentHistoryViewData>(session, recentlySettings, depth, filter);
      resultViewData.RefinementHistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PatternRecentHistoryViewData>(session, refinementHistories, depth, filter);
      resultViewData.ArtifactAvailableTypes = ViewDataServiceFactory.QueryViewDataCollection<ArtifactPatternTypeData>(session, artifactPatternTypes, depth, filter);
    }

    protected override void CopyToEntity(RiaSession session, IElement targetEntity, PatternElementViewData sourceViewData)
    {
      targetEntity.Name = sourceViewData.Name;
      // The stereotype is always replaced by the lookup result for StereoTypeId, so the view data
      // must carry the id of the stereotype to keep.
      targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      // The save comes after both assignments, so the name and stereotype are stored together.
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// parentEntity must not be null: when it is not an IElement, GetType is called on it.
    /// </summary>
    protected override IElement CreateEntity(RiaSession session, object parentEntity)
    {
      IElement newEntity = null;
      if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;

        newEntity = new IElement();
        // The new element is registered in the parent's owned elements, so it is reachable from
        // the parent before it is saved.
        parentElement.AddItemToOwnedElements(newEntity);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the call repeats on the wrapped instance, so a wrapped
        // IElement ends up in the first branch.
        newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      // Any other parent type gives null.
      return newEntity;
    }



    #endregion

    #region Helper Methods
    private void SetViewDataProperties(RiaSession session, PatternElementViewData resultViewData, IElement sourceEntity)
    {
      resultViewData.NewName = sourceEntity == null ? string.Empty : sourceEntity.Name;
      // Hierarchy is an empty string when there is no source or no stereotype.
      resultViewData.StereoTypeHierarchy = sourceEntity == null || sourceEntity.StereoType == null ? string.Empty : IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
      resultViewData.AvailableParents = GetAvailableParentTypes(session, sourceEntity);
      resultViewData.IsPatternContextElement = ApplyPatternUtils.IsPatternContextElement(sourceEntity, session);
      resultViewData.IsPlaceholderElement = ApplyPatternUtils.IsPatternPlaceholderElement(sourceEntity, session);
      // Without a stereotype, HierarchicalStereoTypeId and TypeName keep the values the view data
      // already had.
      if (sourceEntity != null && sourceEntity.StereoType != null)
      {
        resultViewData.HierarchicalStereoTypeId = sourceEntity.StereoType.HierarchicalSuperStereotypeId;
        resultViewData.TypeName = IStereoTypeExtension.GetObjectifType(sourceEntity.StereoType);
      }

    }

    private static bool IsSubStereoType(IStereoType stereoTypeToCheck, IStereoType targetStereoType)
    {
      // This is a prefix test on the hierarchical ids, so an id equal to the target's also counts
      // as a sub stereotype.
      return stereoTypeToCheck.HierarchicalSuperStereotypeId.StartsWith(targetStereoType.HierarchicalSuperStereotypeId);
    } 

    private string GetAvailableParentTypes(RiaSession session, IElement sourceEntity)
    {            
      if (sourceEntity == null)
        return string.Empty;

      // Parent types are worked out from the element together with its context element, which is
      // looked up through the session.
      IElement context = IElementExtension.GetElementContext(sourceEntity, session);
      return ApplyPatternUtils.GetAvailableParentTypes(sourceEntity, context);      
    }
    #endregion
  }
}
