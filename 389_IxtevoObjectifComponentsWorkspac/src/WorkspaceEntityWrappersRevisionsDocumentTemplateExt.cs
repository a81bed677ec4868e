/*
 * Adds to DocumentTemplateRevision a lookup of the view group command item revisions that
 * reference it through the inverse reference named "DynamicDocumentTemplate". The referencing
 * domain dependencies are fetched with the session and filtered by SubtypeName to the
 * ViewGroupCommandItem full type name. Each one is then wrapped in a ViewGroupCommandItemRevision
 * sharing that session.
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
    [EntityWrapperExtension(typeof(DocumentTemplateRevision))]
    public static class WorkspaceEntityWrappersRevisionsDocumentTemplateExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItemRevision))]
        [InverseDomainElementProperty(typeof(IDomainDependencyPropertyRevision), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem","DynamicDocumentTemplate")]
        public static IList<ViewGroupCommandItemRevision> GetReferencingViewGroupCommandItems(this DocumentTemplateRevision documentTemplateRevision, RiaSession session)
        {
	        IList<ViewGroupCommandItemRevision> wrappers = new List<ViewGroupCommandItemRevision>();
	        // The reference name must stay equal to the one in the InverseDomainElementProperty
	        // attribute; dependencies of other subtypes that use the same name are dropped by the
	        // Where filter.
	        var domainDependencyRevisions = documentTemplateRevision
		        .GetReferencingDomainDependenciesForInverseReference("DynamicDocumentTemplate", session)
		        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem");
	        foreach (var domainDependencyRevision in domainDependencyRevisions)
	        {
	        	wrappers.Add(new ViewGroupCommandItemRevision(session, domainDependencyRevision));
	        }
	        return wrappers;
        }
    }
}
