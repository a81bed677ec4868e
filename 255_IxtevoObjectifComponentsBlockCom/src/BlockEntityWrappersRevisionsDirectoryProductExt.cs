/*
 * Finds the Block revisions whose SourceCodeDirectory property points at one revision of a
 * directory. It reads the reference backwards from the directory side and wraps each match in a
 * BlockRevision bound to the caller's session.
 */
using System.Collections.Generic;
using System.Linq;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using insref = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    #region DirectoryProductRevision

    [EntityWrapperExtension(typeof(EntityRevisions.DirectoryProductRevision))]
    public static class BlockEntityWrappersRevisionsDirectoryProductExt
    {
        #region extensions
        [ExtensionMethodWrapperType(typeof(BlockRevision))]
        [InverseDomainElementProperty(typeof(insref::IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block", "SourceCodeDirectory")]
        public static IList<BlockRevision> GetBlocksForSourceCodeDirectory(this EntityRevisions.DirectoryProductRevision directoryProductRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // A new list is built on each call, so the result is empty rather than null when no
            // Block refers to this directory.
            IList<BlockRevision> result = new List<BlockRevision>();
            // The inverse lookup can return referencing elements of any subtype. Only those whose
            // SubtypeName equals the Block wrapper's full type name are kept, so other kinds of
            // elements that also have a SourceCodeDirectory property are dropped.
            foreach (var dom in directoryProductRevision.GetReferencingDomainElementsForInverseReverence("SourceCodeDirectory", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"))
                result.Add(new BlockRevision(session, dom));
            return result;
        }
        #endregion
    }
    #endregion
}
