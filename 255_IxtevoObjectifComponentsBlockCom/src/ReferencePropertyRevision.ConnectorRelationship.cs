/*
 * Lists the connector relationship revisions among the wrapped element's dependencies. Each
 * matching dependency is wrapped with this wrapper's session, and a new list is built on every
 * read.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  using System.Collections.Generic;
  using System.Linq;
  using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    public partial class ReferencePropertyRevision
    {
      [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
      public virtual IList<ConnectorRelationshipRevision> ChildConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationshipRevision> instances = new List<ConnectorRelationshipRevision>();
                // With no wrapped element the result is an empty list, not null.
                if (Instance == null)
                {
                    return instances;
                }

                // OfType drops dependencies that are not domain dependency revisions before the
                // subtype test. The subtype name must equal ConnectorRelationship's full type name
                // exactly.
                foreach (IDomainDependencyRevision item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == typeof(ConnectorRelationship).FullName))
                {
                    instances.Add(new ConnectorRelationshipRevision(RiaSession, item));
                }

                return instances;
            }
        }
    }
}
