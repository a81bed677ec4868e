/*
 * Constraints text of a walked element, both readable and writable.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerConstraintsProperty
    {
        string Constraints { get; set; }
    }
}
