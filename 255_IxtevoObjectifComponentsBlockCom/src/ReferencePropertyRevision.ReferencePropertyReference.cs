/*
 * Lists the reference property reference revisions that point at the wrapped element. Unlike the
 * other lists, these come from elements referencing it rather than from its own collections.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public partial class ReferencePropertyRevision
    {
      public virtual IList<ReferencePropertyReferenceRevision> ReferencePropertyReferences
        {
            get
            {
                IList<ReferencePropertyReferenceRevision> instances = new List<ReferencePropertyReferenceRevision>();
                // With no wrapped element the result is an empty list, not null.
                if (Instance == null)
                {
                    return instances;
                }

                // The referencing elements are fetched through the session on each read. Only
                // domain element revisions whose subtype name equals ReferencePropertyReference's
                // full name are wrapped.
                foreach (IDomainElementRevision item in Instance.GetReferencingElements(RiaSession).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == typeof(ReferencePropertyReference).FullName))
                {
                    instances.Add(new ReferencePropertyReferenceRevision(RiaSession, item));
                }

                return instances;
            }
        }
    }
}
