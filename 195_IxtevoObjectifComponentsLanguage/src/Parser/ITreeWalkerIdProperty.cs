/*
 * Id string of a walked element, both readable and writable.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerIdProperty
    {
        string Id { get; set; }
    }
}
