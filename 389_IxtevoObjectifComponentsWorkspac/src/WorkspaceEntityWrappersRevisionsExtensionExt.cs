/*
 * Adds to ExtensionRevision a lookup of the view group command item revisions that reference it
 * through the inverse reference named "Extension". The dependencies found with the session are
 * narrowed by SubtypeName to the ViewGroupCommandItem full type name. Each one is then wrapped in
 * a ViewGroupCommandItemRevision holding the same session.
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
    [EntityWrapperExtension(typeof(ExtensionRevision))]
    public static class WorkspaceEntityWrappersRevisionsExtensionExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItemRevision))]
        [InverseDomainElementProperty(typeof(IDomainDependencyPropertyRevision), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem","Extension")]
        public static IList<ViewGroupCommandItemRevision> GetReferencingViewGroupCommandItems(this ExtensionRevision extensionRevision, RiaSession session)
        {
	        IList<ViewGroupCommandItemRevision> wrappers = new List<ViewGroupCommandItemRevision>();
	        // The name "Extension" must match the property name in the attribute above; when
	        // nothing references this revision the loop never runs and an empty list comes back.
	        var domainDependencyRevisions = extensionRevision
		        .GetReferencingDomainDependenciesForInverseReference("Extension", session)
		        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem");
	        foreach (var domainDependencyRevision in domainDependencyRevisions)
	        {
	        	wrappers.Add(new ViewGroupCommandItemRevision(session, domainDependencyRevision));
	        }
	        return wrappers;
        }
    }
}
