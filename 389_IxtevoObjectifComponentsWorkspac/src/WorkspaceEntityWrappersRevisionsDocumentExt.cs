/*
 * Adds to DocumentRevision a list of the view group reference items among its clients, each
 * wrapped as a ViewGroupReferenceItemRevision bound to the passed session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions 
{
    [EntityWrapperExtension(typeof(DocumentRevision))]
    public static class WorkspaceEntityWrappersRevisionsDocumentExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItemRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static IList<ViewGroupReferenceItemRevision> GetViewGroupReferenceItems(this DocumentRevision documentRevision, RiaSession session)
        {
	        IList<ViewGroupReferenceItemRevision> wrappers = new List<ViewGroupReferenceItemRevision>();
	        // OfType skips clients that are not domain dependency revisions, and of the rest only
	        // those whose SubtypeName is the ViewGroupReferenceItem full type name are kept; the
	        // session is used only when building the wrappers.
	        var clientDomainDependencyRevisions = documentRevision.Clients
		        .OfType<IDomainDependencyRevision>()
		        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem");
	        foreach (var domainDependencyRevision in clientDomainDependencyRevisions)
	        {
	        	wrappers.Add(new ViewGroupReferenceItemRevision(session, domainDependencyRevision));
	        }
	        return wrappers;
        }
    }
}
