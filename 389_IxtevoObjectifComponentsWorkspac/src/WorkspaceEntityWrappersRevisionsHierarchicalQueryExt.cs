/*
 * Adds two lookups to HierarchicalQueryRevision. One finds the view group reference items among
 * the query's clients, and the other finds the view group command items referencing it through the
 * inverse reference named "DynamicHierarchicalQuery". Both keep only elements whose SubtypeName
 * equals the matching wrapper's full type name and wrap each in a new revision wrapper holding the
 * given session. An empty list comes back when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions 
{
    [EntityWrapperExtension(typeof(HierarchicalQueryRevision))]
    public static class WorkspaceEntityWrappersRevisionsHierarchicalQueryExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItemRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static IList<ViewGroupReferenceItemRevision> GetViewGroupReferenceItems(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
        {
	        IList<ViewGroupReferenceItemRevision> wrappers = new List<ViewGroupReferenceItemRevision>();
	        // OfType drops clients that are not domain dependency revisions before the subtype
	        // filter, so other kinds of client never reach the wrapper constructor.
	        var clientDomainDependencyRevisions = hierarchicalQueryRevision.Clients
		        .OfType<IDomainDependencyRevision>()
		        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem");
	        foreach (var domainDependencyRevision in clientDomainDependencyRevisions)
	        {
	        	wrappers.Add(new ViewGroupReferenceItemRevision(session, domainDependencyRevision));
	        }
	        return wrappers;
        }
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItemRevision))]
        [InverseDomainElementProperty(typeof(IDomainDependencyPropertyRevision), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem","DynamicHierarchicalQuery")]
        public static IList<ViewGroupCommandItemRevision> GetReferencingViewGroupCommandItems(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
        {
	        IList<ViewGroupCommandItemRevision> wrappers = new List<ViewGroupCommandItemRevision>();
	        // Unlike the client scan above, this lookup uses the session to fetch the referencing
	        // dependencies; the name passed must match the attribute's property name.
	        var domainDependencyRevisions = hierarchicalQueryRevision
		        .GetReferencingDomainDependenciesForInverseReference("DynamicHierarchicalQuery", session)
		        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem");
	        foreach (var domainDependencyRevision in domainDependencyRevisions)
	        {
	        	wrappers.Add(new ViewGroupCommandItemRevision(session, domainDependencyRevision));
	        }
	        return wrappers;
        }
    }
}
