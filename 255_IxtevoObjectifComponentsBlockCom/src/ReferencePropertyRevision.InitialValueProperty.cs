/*
 * Lists the initial value property revisions held among the wrapped element's domain elements.
 * Each element whose subtype name exactly matches the initial value property type is wrapped with
 * this wrapper's session.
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
      [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InitialValuePropertyRevision")]
      public virtual IList<InitialValuePropertyRevision> InitialValueProperties
        {
            get
            {
                IList<InitialValuePropertyRevision> instances = new List<InitialValuePropertyRevision>();
                // With no wrapped element the result is an empty list, not null.
                if (Instance == null)
                {
                    return instances;
                }

                // Domain elements of other subtypes, such as port parts, share this collection and
                // are filtered out here.
                foreach (IDomainElementRevision item in Instance.DomainElements.Where(p => p.SubtypeName == typeof(InitialValueProperty).FullName))
                {
                    instances.Add(new InitialValuePropertyRevision(RiaSession, item));
                }

                return instances;
            }
        }
    }
}
