/*
 * Lets a pattern revision list three kinds of its contents, each as a freshly built wrapper list.
 * Personas and persona scenarios come from DomainElements, while use case diagrams come from
 * ChildDiagramElements. Every method follows the same pattern: it filters by SubtypeName against a
 * full wrapper type name and wraps each match with the caller's session. None of the methods
 * caches its result, so every call builds a new list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(PatternRevision))]
    public static class UseCaseEntityWrappersRevisionsPatternExt
    {
        [ExtensionMethodWrapperType(typeof(PersonaRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<PersonaRevision> GetPatternPersonas(this PatternRevision patternRevision, RiaSession session)
        {
            IList<PersonaRevision> ret = new List<PersonaRevision>();
            // Unlike the diagram method below, this one applies no OfType step, so every entry in
            // DomainElements reaches the SubtypeName test directly.
            foreach (IDomainElementRevision domainElementRevision in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona"))
            {
                ret.Add(new PersonaRevision(session, domainElementRevision));
            }
            return ret;
        }
        [ExtensionMethodWrapperType(typeof(PersonaScenarioRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<PersonaScenarioRevision> GetPatternPersonaScenarios(this PatternRevision patternRevision, RiaSession session)
        {
            IList<PersonaScenarioRevision> ret = new List<PersonaScenarioRevision>();
            // The same DomainElements collection is filtered here by the PersonaScenario name, so
            // a single entry lands in at most one of these two lists.
            foreach (IDomainElementRevision domainElementRevision in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario"))
            {
                ret.Add(new PersonaScenarioRevision(session, domainElementRevision));
            }
            return ret;
        }
        [ExtensionMethodWrapperType(typeof(UseCaseDiagramRevision))]
        [Subsets(typeof(IElementRevision), "ChildDiagramElements")]
        public static IList<UseCaseDiagramRevision> GetPatternUseCaseDiagrams(this PatternRevision patternRevision, RiaSession session)
        {
            IList<UseCaseDiagramRevision> ret = new List<UseCaseDiagramRevision>();
            // ChildDiagramElements is narrowed to diagram revisions before the name test; a child
            // element with the UseCaseDiagram subtype name but another runtime type is skipped.
            foreach (IAbstractDiagramRevision abstractDiagramRevision in patternRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
            {
                ret.Add(new UseCaseDiagramRevision(session, abstractDiagramRevision));
            }
            return ret;
        }
    }
}
