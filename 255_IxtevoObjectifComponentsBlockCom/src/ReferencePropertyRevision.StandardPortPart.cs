/*
 * Lists the standard port part revisions among the wrapped element's domain elements. Each element
 * whose subtype name exactly matches the standard port part type is wrapped with this wrapper's
 * session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    public partial class ReferencePropertyRevision
    {
      [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartRevision")]
      public virtual IList<StandardPortPartRevision> StandardPortParts
        {
            get
            {
                IList<StandardPortPartRevision> instances = new List<StandardPortPartRevision>();
                // With no wrapped element the result is an empty list, not null.
                if (Instance == null)
                {
                    return instances;
                }

                // Elements recorded under the plain port part or flow port part names do not match
                // here.
                foreach (IDomainElementRevision item in Instance.DomainElements.Where(p => p.SubtypeName == typeof(StandardPortPart).FullName))
                {
                    instances.Add(new StandardPortPartRevision(RiaSession, item));
                }

                return instances;
            }
        }
    }
}
