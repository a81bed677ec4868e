/*
 * Lists the port part revisions among the wrapped element's domain elements. Each element whose
 * subtype name exactly matches the port part type is wrapped with this wrapper's session.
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
      [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortPartRevision")]
      public virtual IList<PortPartRevision> PortParts
        {
            get
            {
                IList<PortPartRevision> instances = new List<PortPartRevision>();
                // With no wrapped element the result is an empty list, not null.
                if (Instance == null)
                {
                    return instances;
                }

                // The comparison is exact string equality on the full type name. Elements listed
                // by FlowPortParts or StandardPortParts carry other names and are not included.
                foreach (IDomainElementRevision item in Instance.DomainElements.Where(p => p.SubtypeName == typeof(PortPart).FullName))
                {
                    instances.Add(new PortPartRevision(RiaSession, item));
                }

                return instances;
            }
        }
    }
}
