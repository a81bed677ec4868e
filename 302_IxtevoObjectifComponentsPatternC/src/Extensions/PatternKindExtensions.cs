/*
 * Sorts PatternKind values into refinement, extension or both, and compares two kinds to tell
 * whether either trait was gained or lost.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Extensions {
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    public static class PatternKindExtensions {

        public static bool IsExtensionPattern(this PatternKind patternKindToCheck) {
            // RefinementAndExtention counts as an extension here and as a refinement below, so it
            // passes both checks.
            return patternKindToCheck == PatternKind.Extension
                || patternKindToCheck == PatternKind.RefinementAndExtention;
        }

        public static bool IsRefinementPattern(this PatternKind patternKindToCheck) {
            return patternKindToCheck == PatternKind.Refinement
                || patternKindToCheck == PatternKind.RefinementAndExtention;
        }

        /// <summary>
        /// Example: going from Refinement to RefinementAndExtention returns false here, because
        /// both are refinements, but true from the extension check below.
        /// </summary>
        public static bool HasPatternKindAsRefinementChanged(this PatternKind currentPatternKind, PatternKind oldPatternKind) {
            return currentPatternKind.IsRefinementPattern() != oldPatternKind.IsRefinementPattern();
        }

        public static bool HasPatternKindAsExtensionChanged(this PatternKind currentPatternKind, PatternKind oldPatternKind) {
            return currentPatternKind.IsExtensionPattern() != oldPatternKind.IsExtensionPattern();
        }
    }
}
