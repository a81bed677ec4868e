/*
 * Collects typed wrappers for a Pattern's contents. One method picks the pattern's domain elements
 * and the other its child diagrams, keeping only those whose SubtypeName equals the full
 * Requirement or RequirementsDiagram type string, and wraps each with the supplied session. Both
 * methods build a new list on each call, keep the source order, and return an empty list if
 * nothing matches.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.RequirementComponent;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Extension methods on Pattern for Generated ext.
    /// </summary>
    [EntityWrapperExtension(typeof(Pattern))]
    public static class RequirementEntityWrappersPatternExt
    {

        /// <summary>
        /// Gets the Requirements of the pattern as IList<Requirement>
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>.</param>
        /// <param name="pattern">The pattern.</param>
        /// <returns>The Requirements.</returns>
        [ExtensionMethodWrapperType(typeof(Requirement))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<Requirement> GetPatternRequirements(this Pattern pattern, RiaSession session)
        {
            IList<Requirement> patternRequirements = new List<Requirement>();
            // Filtering uses the exact SubtypeName string stored on the entity, not the CLR type.
            // An element whose subtype name differs in any character is skipped.
            foreach (IDomainElement e in pattern.DomainElements.Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")))
            {
                // Each match gets a new Requirement wrapper bound to the given session, so
                // wrappers are not shared between calls.
                patternRequirements.Add(new Requirement(session, e));
            }
            return patternRequirements;
        }
    
        /// <summary>
        /// Gets the RequirementsDiagrams of the pattern as IList<RequirementsDiagram>
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>.</param>
        /// <param name="pattern">The pattern.</param>
        /// <returns>The RequirementsDiagrams.</returns>
        [ExtensionMethodWrapperType(typeof(RequirementsDiagram))]
        [Subsets(typeof(IElement), "ChildDiagramElements")]
        public static IList<RequirementsDiagram> GetPatternRequirementsDiagrams(this Pattern pattern, RiaSession session)
        {
            IList<RequirementsDiagram> patternRequirementsDiagrams = new List<RequirementsDiagram>();
            // OfType drops child diagram elements that are not IAbstractDiagram before the subtype
            // name is compared. Only diagrams carrying the RequirementsDiagram subtype name are
            // wrapped.
            foreach (IAbstractDiagram e in pattern.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")))
            {
                patternRequirementsDiagrams.Add(new RequirementsDiagram(session, e));
            }
            return patternRequirementsDiagrams;
        }
    }
}
