namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Extension class for DirectoryProduct.
    /// </summary>
    [EntityWrapperExtension(typeof(DirectoryProduct))]
    public static class BlockEntityWrappersDirectoryProductExt
    {
        /// <summary>
        /// Gets the blocks that references a given source code directory.
        /// </summary>
        /// <param name="directoryProduct">The domain entity instance extended by this extension.</param>
        /// <param name="session">The RiaSession that owns this extension.</param>
        [ExtensionMethodWrapperType(typeof(Block))]
        [InverseDomainElementProperty(typeof(IDomainElementProperty), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block", "SourceCodeDirectory")]
        public static IList<Block> GetBlocksForSourceCodeDirectory(this DirectoryProduct directoryProduct, RiaSession session)
        {
            IList<Block> blockList = new List<Block>();
            // Every element that points to this directory through a property named
            // SourceCodeDirectory is returned first. The filter below then keeps only the ones
            // tagged as Block.
            IEnumerable<IDomainElement> referencingElements = directoryProduct.GetReferencingDomainElementsForInverseReverence("SourceCodeDirectory", session);
            // Elements of other types that use the same property name are left out. When nothing
            // matches, the method returns an empty list, not null.
            foreach (IDomainElement blockEntity in referencingElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"))
            {
                blockList.Add(new Block(session, blockEntity));
            }

            return blockList;
        }
    }
}
