/*
 * Extension on IDomainDependencyRevision that gathers its Clients and keeps those that are
 * themselves domain dependency revisions of the SpecRelationReference subtype. Each match is
 * wrapped as a SpecRelationReferenceRevision with the given session.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(IDomainDependencyRevision))]
    public static class ReqIfSupportEntityWrappersRevisionsDomainDependencyExt
    {
        [ExtensionMethodWrapperType(typeof(SpecRelationReferenceRevision))]
        [SubsetsAttribute(typeof(IElementRevision), "Clients")]
        public static IList<SpecRelationReferenceRevision> GetIncomingSpecRelationReferences(this IDomainDependencyRevision iDomainDependencyRevision, RiaSession session)
        {
            // A new list on each call; it stays empty when no client matches.
            IList<SpecRelationReferenceRevision> result = new List<SpecRelationReferenceRevision>();
            // OfType drops clients of any other type, and the Where clause keeps only an exact
            // match on the full SpecRelationReference subtype name.
            var ls = iDomainDependencyRevision.Clients.OfType<IDomainDependencyRevision>()
                .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference");
            foreach (var el in ls)
            {
                // Each match is wrapped with the caller's session, so later queries made through
                // the wrapper use that same session.
                result.Add(new SpecRelationReferenceRevision(session, el));
            }
            return result;
        }
    }
}
