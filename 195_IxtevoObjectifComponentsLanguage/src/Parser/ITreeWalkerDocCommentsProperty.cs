/*
 * Doc comment text of a walked element, with a read-only prefix.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerDocCommentsProperty
    {
        string DocComments { get; set; }

        string DocCommentsPrefix { get; }
    }
}
