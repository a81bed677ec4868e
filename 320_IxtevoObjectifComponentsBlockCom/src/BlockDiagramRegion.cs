/*
 * Collects every diagram region below the root scope of the connection returned for BlockDiagram
 * whose DiagramKind equals the given stereotype. Each match is wrapped in a new
 * BlockDiagramRegion, and the matches are returned as a list.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
  public partial class BlockDiagramRegion
  {
    public static List<BlockDiagramRegion> GetBlocKDiagramRegionItems( IStereoType regionType )
    {
      var conn = RiaSession.GetConnections<BlockDiagram>();
      return conn.GetRootScopeAs<IElement>().AllOfType<IAbstractDiagramRegion>()
        .Where( region => region.DiagramKind == regionType )
        .OfType<IAbstractDiagramRegion>()
        .Select( x => new BlockDiagramRegion( RiaSession, x ) )
        .ToList();
    }
  }
}
