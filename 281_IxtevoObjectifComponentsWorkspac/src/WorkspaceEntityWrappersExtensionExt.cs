/*
 * Adds reverse lookups from a document template, an extension or a configurable AI assistant to
 * the ViewGroupCommandItem wrappers that point at it. Each method asks the entity for the domain
 * dependencies that reference it through one named property. It keeps only those whose SubtypeName
 * is the ViewGroupCommandItem full type name and wraps each in a ViewGroupCommandItem bound to the
 * caller's session. The attributes on each class and method repeat the entity type, wrapper type,
 * subtype name and property name used in the body.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate))]
    public static class WorkspaceEntityWrappersDocumentTemplateExt
    {
        /// <summary>
        /// The subtype and property strings in this attribute must stay in step with the filter
        /// literal and lookup name in the method body.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItem))]
        [InverseDomainElementProperty(typeof(IDomainDependencyProperty), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem", "DynamicDocumentTemplate")]
        public static IList<ViewGroupCommandItem> GetReferencingViewGroupCommandItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate documentTemplate, RiaSession session)
        {
            // The method always returns a fresh list, which is empty when nothing references the
            // template.
            IList<ViewGroupCommandItem> results = new List<ViewGroupCommandItem>();
            // The lookup by property name alone does not restrict subtype, so this filter drops
            // every dependency whose SubtypeName is not the command item's. Renaming
            // ViewGroupCommandItem or its namespace means updating this literal.
            foreach (IDomainDependency referencingDomainDependency in documentTemplate.GetReferencingDomainDependenciesForInverseReference("DynamicDocumentTemplate", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                results.Add(new ViewGroupCommandItem(session, referencingDomainDependency));
            }
            return results;
        }
    }
}
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension))]
    public static class WorkspaceEntityWrappersExtensionExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItem))]
        [InverseDomainElementProperty(typeof(IDomainDependencyProperty), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem", "Extension")]
        public static IList<ViewGroupCommandItem> GetReferencingViewGroupCommandItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension extension, RiaSession session)
        {
            IList<ViewGroupCommandItem> results = new List<ViewGroupCommandItem>();
            // Same pattern, keyed on the Extension property; results keep the order in which the
            // lookup returns them.
            foreach (IDomainDependency referencingDomainDependency in extension.GetReferencingDomainDependenciesForInverseReference("Extension", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                results.Add(new ViewGroupCommandItem(session, referencingDomainDependency));
            }
            return results;
        }
    }
}
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant))]
    public static class WorkspaceEntityWrappersConfigurableAiAssistantExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItem))]
        [InverseDomainElementProperty(typeof(IDomainDependencyProperty), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem", "ConfigurableAiAssistant")]
        public static IList<ViewGroupCommandItem> GetReferencingViewGroupCommandItem(this Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant configurableAiAssistant, RiaSession session)
        {
            IList<ViewGroupCommandItem> results = new List<ViewGroupCommandItem>();
            // Same pattern, keyed on the ConfigurableAiAssistant property; each wrapper shares the
            // caller's session.
            foreach (IDomainDependency referencingDomainDependency in configurableAiAssistant.GetReferencingDomainDependenciesForInverseReference("ConfigurableAiAssistant", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                results.Add(new ViewGroupCommandItem(session, referencingDomainDependency));
            }
            return results;
        }
    }
}
