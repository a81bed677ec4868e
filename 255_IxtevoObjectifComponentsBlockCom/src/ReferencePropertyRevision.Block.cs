/*
 * Adds navigation from a reference property revision to the block revision that owns it. The
 * parent of the wrapped element is resolved to a domain element revision, then wrapped with the
 * same session only when its subtype is the block type.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public partial class ReferencePropertyRevision
    {
      [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
      public virtual BlockRevision Block
        {
            get
            {
                // A missing wrapped element or a missing parent gives null.
                IElementRevision indexedElement = Instance?.Parent;
                if (indexedElement == null)
                {
                    return null;
                }

                IDomainElementRevision targetInstance = indexedElement as IDomainElementRevision;
                if (targetInstance == null)
                {
                    // A parent that is not already a domain element revision is loaded by its id
                    // at its own revision point, so it stays in the same revision context.
                    targetInstance = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, indexedElement.Id, indexedElement.ContextRevisionPointId);
                }

                // A failed query, or a parent of any other subtype, gives null.
                if (targetInstance != null && targetInstance.SubtypeName == typeof(Block).FullName)
                {
                    return new BlockRevision(RiaSession, targetInstance);
                }
                return null;
            }
        }
    }
}
