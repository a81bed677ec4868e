/*
 * Picks which of two syntax trees wins for non-Mdd content.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public enum SyntaxTreeNonMddWinner
    {
        FirstTree,
        SecondTree
    }
}
