/*
 * Name string of a walked element, both readable and writable.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerNameProperty
    {
        string Name { get; set; }
    }
}
