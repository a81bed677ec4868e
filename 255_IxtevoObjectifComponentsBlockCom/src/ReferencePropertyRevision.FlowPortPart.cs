/*
 * Lists the flow port part revisions among the domain elements of the wrapped element. Each
 * element whose subtype name exactly matches the flow port part type is wrapped with this
 * wrapper's session.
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
      [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartRevision")]
      public virtual IList<FlowPortPartRevision> FlowPortParts
        {
            get
            {
                IList<FlowPortPartRevision> instances = new List<FlowPortPartRevision>();
                // With no wrapped element the result is an empty list, not null.
                if (Instance == null)
                {
                    return instances;
                }

                // The match is exact, so elements stored under another part subtype are left out.
                foreach (IDomainElementRevision item in Instance.DomainElements.Where(p => p.SubtypeName == typeof(FlowPortPart).FullName))
                {
                    instances.Add(new FlowPortPartRevision(RiaSession, item));
                }

                return instances;
            }
        }
    }
}
