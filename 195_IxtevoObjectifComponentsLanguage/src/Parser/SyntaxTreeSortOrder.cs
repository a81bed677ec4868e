/*
 * Picks whose element order, the first or the second tree's, applies.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public enum SyntaxTreeSortOrder
    {
        FirstTreeOrder,
        SecondTreeOrder
    }
}
