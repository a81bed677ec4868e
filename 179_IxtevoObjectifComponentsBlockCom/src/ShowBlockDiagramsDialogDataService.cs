/*
 * Fills the block diagrams dialog data by asking the view data service factory for a collection of
 * BlockDiagramElementViewData. The source entity and the parent are not read. The collection is
 * built from a newly created element list, and the caller's depth and filters are passed through.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
  public class ShowBlockDiagramsDialogDataService : EntityViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ShowBlockDiagramsDialogData, Object>
  {
    protected override void CopyFromEntity(RiaSession session, ShowBlockDiagramsDialogData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
    {
      // nextDepth is depth minus one, clamped at zero: depth 3 gives 2, and depth 0 gives 0.
      int nextDepth = Math.Max(0, depth - 1);
      System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement> blocks;
      blocks = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
      resultViewData.BlockDiagrams = ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramElementViewData>(session, blocks, depth, filter);
    }

  }
}
