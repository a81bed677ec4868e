/*
 * Maps a PatternComposition into SubPatternCompositionViewData, showing its child pattern. The
 * view data includes the child pattern's nested compositions and its remaining owned elements as
 * PatternElementViewData. CopyToEntity only relinks the child pattern by id. CreateEntity attaches
 * a new composition to a Pattern or IElement parent. AfterCopyFromEntity runs on the element view
 * data that CopyFromEntity built, configuring it from the child pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
  public class SubPatternCompositionViewDataService : EntityViewDataServiceBase<SubPatternCompositionViewData, PatternComposition>
  {
    protected override void CopyFromEntity(RiaSession session, SubPatternCompositionViewData resultViewData, object parentEntity, PatternComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      var newDepth = Math.Max(0, depth - 1);

      IEnumerable<PatternComposition> patterns = new List<PatternComposition>();
      IEnumerable<IElement> stats = new List<IElement>();

      // These lines dereference sourceEntity.ChildPattern, so they run only when it is set.
      if (sourceEntity != null && sourceEntity.ChildPattern != null)
      {
        // Nested compositions are copied into a list right away. The element filter below stays
        // lazy until the factory enumerates it.
        patterns = sourceEntity.ChildPattern.ChildPatternCompositions.ToList();
        // Owned elements that are compositions or variation assets are left out. Compositions are
        // already covered by the SubPatterns collection.
        stats = sourceEntity.ChildPattern.OwnedElements.Where(el => !(el is PatternComposition) && !(el is VariationAsset));

        resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.ChildPattern.StereoType, session);
        resultViewData.Name = sourceEntity.ChildPattern.Name;
        // Context stereotype fields are set only when the child pattern has one.
        if (sourceEntity.ChildPattern.ContextStereoType != null)
        {
          resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ChildPattern.ContextStereoType);
          resultViewData.ContextStereoTypeName = sourceEntity.ChildPattern.ContextStereoType.Name;
        }
      }

      if (sourceEntity != null)
      {
        // Grandchild counts load only at depth exactly 1.
        if (depth == 1)
        {
          EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, sourceId);
        }
        if (sourceEntity.ChildPattern != null)
          resultViewData.ChildPatternId = EntityService.GetEntityId(session, sourceEntity.ChildPattern);
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);

      }
      else
      {
        // Without a composition, the parent's id stands in as the owner.
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }

      // Nested compositions are mapped with this same view data type, so the tree is built one
      // level per composition, each call getting the unchanged depth.
      resultViewData.SubPatterns = ViewDataServiceFactory.QueryViewDataCollection<SubPatternCompositionViewData>(session, patterns, depth, filter);
      resultViewData.PatternElements = ViewDataServiceFactory.QueryViewDataCollection<PatternElementViewData>(session, stats, depth, filter);
    }


    protected override void CopyToEntity(RiaSession session, PatternComposition targetEntity, SubPatternCompositionViewData sourceViewData)
    {
      // Only the child pattern link is written back; name and stereotype edits in the view data
      // are not applied here.
      targetEntity.ChildPattern = EntityService.QueryEntity<Pattern>(session, sourceViewData.ChildPatternId); ;
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Pattern is tested before IElement, so a Pattern parent is always linked through
    /// ParentAsPattern. parentEntity must not be null, since the wrapper branch calls GetType on
    /// it; unmatched types give null.
    /// </summary>
    protected override PatternComposition CreateEntity(RiaSession session, object parentEntity)
    {
      PatternComposition newEntity = null;
      if (parentEntity is Pattern)
      {
        var parentPattern = (Pattern)parentEntity;

        newEntity = new PatternComposition();
        newEntity.ParentAsPattern = parentPattern;
      }
      else if (parentEntity is IElement)
      {
        var parentElement = (IElement)parentEntity;

        newEntity = new PatternComposition();
        newEntity.Parent = parentElement;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the call repeats on the wrapped instance.
        newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return newEntity;
    }

    /// <summary>
    /// This method reads PatternElements, which CopyFromEntity fills, so it depends on running
    /// after it. It returns early when there is no composition or child pattern, the same case in
    /// which no elements were listed.
    /// </summary>
    protected override void AfterCopyFromEntity(RiaSession session, SubPatternCompositionViewData resultViewData, object parentEntity, PatternComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity == null || sourceEntity.ChildPattern == null)
      {
        return;
      }
      ApplyPatternDialogCommonLogicExtensions.ConfigurePatternElements(sourceEntity.ChildPattern, session, resultViewData.PatternElements);
    }
  }
}
