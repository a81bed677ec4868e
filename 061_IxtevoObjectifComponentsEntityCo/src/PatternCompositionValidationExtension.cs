/*
 * Rejects a PatternComposition that would make a pattern contain itself, directly or through its
 * ancestors. The check walks upward from the parent pattern through every composition that has it
 * as a child. It fails if the child pattern appears anywhere on the way. It returns a message key
 * string, or an empty string when no loop is found.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class PatternCompositionValidationExtension : EntityExtensionBase<PatternComposition>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(ISession session, PatternComposition patternComposition)
        {
            var viewDataResponse = "";
            var parentPattern = patternComposition.ParentAsPattern;
            var childPattern = patternComposition.ChildPattern;
            // The parent itself is compared first, then the search continues through the
            // parent's own parents.
            if (parentPattern == childPattern || IsChildPatternOf(childPattern, parentPattern.ParentPatternCompositions.Select(c => c.ParentAsPattern)))
            {
                viewDataResponse = "_MESSAGE_|Entity_PatternComposition_Validation_RecursiveRelationshipIsNotAllowed";
            }
            return viewDataResponse;
        }

        /// <summary>
        /// Performs a recursive, depth-first walk up every ancestor branch. It returns true as soon
        /// as any ancestor equals patternToCheck. For example, if A already composes B, a new
        /// composition with parent B and child A finds A among B's parents.
        /// </summary>
        private bool IsChildPatternOf(Pattern patternToCheck, IEnumerable<Pattern> parentPatterns)
        {
            foreach (var parentPattern in parentPatterns)
            {
                if (parentPattern == patternToCheck)
                {
                    return true;
                }
                if (this.IsChildPatternOf(patternToCheck, parentPattern.ParentPatternCompositions.Select(c => c.ParentAsPattern)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
