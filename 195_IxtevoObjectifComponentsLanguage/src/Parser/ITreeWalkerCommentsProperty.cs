/*
 * Comment text of a walked element, with a read-only prefix string.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerCommentsProperty
    {
        string Comments { get; set; }

        string CommentsPrefix { get; }
    }
}
