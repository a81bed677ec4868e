/*
 * Kinds of pattern, from refinement and extension to composition, finalization and amendment;
 * Refinement is 0, the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum  PatternKind 
    {
        Refinement,
        Extension,
        RefinementAndExtention,
        RestructuringStereotypeHierarchy,
        PatternComposition,
        External,
        Finalization,
        Amendment,
        Pattern,
        RecursiveRefinement
    }
}
