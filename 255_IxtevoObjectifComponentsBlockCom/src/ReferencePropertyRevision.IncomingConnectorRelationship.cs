/*
 * Lists the connector relationship revisions among the wrapped element's clients, the counterpart
 * of the relationships read from servers. Matches are wrapped with the same session into a list
 * that is rebuilt on each read.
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
      [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
      public virtual IList<ConnectorRelationshipRevision> IncomingConnectorRelationship
        {
            get
            {
                IList<ConnectorRelationshipRevision> instances = new List<ConnectorRelationshipRevision>();
                // With no wrapped element the result is an empty list, not null.
                if (Instance == null)
                {
                    return instances;
                }

                // Clients that are not domain dependency revisions are skipped. Of the rest, only
                // those whose subtype name equals ConnectorRelationship's full name are kept.
                foreach (IDomainDependencyRevision item in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == typeof(ConnectorRelationship).FullName))
                {
                    instances.Add(new ConnectorRelationshipRevision(RiaSession, item));
                }

                return instances;
            }
        }
    }
}
