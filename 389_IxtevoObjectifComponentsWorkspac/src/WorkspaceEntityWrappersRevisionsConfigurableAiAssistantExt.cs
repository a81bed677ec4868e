/*
 * Adds to ConfigurableAiAssistantRevision a lookup of the view group command item revisions that
 * point at it. It asks the assistant revision for domain dependencies referencing it through the
 * inverse reference named "ConfigurableAiAssistant". It keeps those whose SubtypeName is the
 * ViewGroupCommandItem full type name and wraps each in a ViewGroupCommandItemRevision with the
 * given session.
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
    [EntityWrapperExtension(typeof(ConfigurableAiAssistantRevision))]
    public static class WorkspaceEntityWrappersRevisionsConfigurableAiAssistantExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItemRevision))]
        [InverseDomainElementProperty(typeof(IDomainDependencyPropertyRevision), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem","ConfigurableAiAssistant")]
        public static IList<ViewGroupCommandItemRevision> GetReferencingViewGroupCommandItem(this ConfigurableAiAssistantRevision configurableAiAssistantRevision, RiaSession session)
        {
	        IList<ViewGroupCommandItemRevision> wrappers = new List<ViewGroupCommandItemRevision>();
	        // The name passed here matches the property name in the InverseDomainElementProperty
	        // attribute above; with no matching dependency an empty list is returned.
	        var domainDependencyRevisions = configurableAiAssistantRevision
		        .GetReferencingDomainDependenciesForInverseReference("ConfigurableAiAssistant", session)
		        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem");
	        foreach (var domainDependencyRevision in domainDependencyRevisions)
	        {
	        	wrappers.Add(new ViewGroupCommandItemRevision(session, domainDependencyRevision));
	        }
	        return wrappers;
        }
    }
}
