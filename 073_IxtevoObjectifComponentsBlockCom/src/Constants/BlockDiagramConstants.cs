/*
 * Keeps one shared list of seven full type names of block entity wrapper classes, used as a lookup
 * set for synchronizing the block lane package.
 */
#region Usings

using System.Collections.Generic;

#endregion Usings

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.Constants
{
    public static class BlockDiagramConstants
    {
        /// <summary>
        /// Entries are plain strings, so renaming or moving any listed wrapper class requires
        /// editing its entry here; the compiler will not flag a mismatch.
        /// </summary>
        public static List<string> SemanticTypeFullNamesToSynchronizeBlockLanePackage = new List<string>()
        {
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"
          , "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface"
          , "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit"
          , "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind"
          , "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType"
          , "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification"
          , "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal"
        };
    }
}
