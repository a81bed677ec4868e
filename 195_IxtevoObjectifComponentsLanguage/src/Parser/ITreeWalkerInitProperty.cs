/*
 * Init text of a walked element, both readable and writable.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerInitProperty
    {
        string Init { get; set; }
    }
}
