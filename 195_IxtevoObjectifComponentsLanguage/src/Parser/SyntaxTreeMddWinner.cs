/*
 * Picks which of two syntax trees wins for Mdd content.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public enum SyntaxTreeMddWinner
    {
        FirstTree,
        SecondTree
    }
}
