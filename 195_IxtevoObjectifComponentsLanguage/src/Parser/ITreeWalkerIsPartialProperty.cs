/*
 * IsPartial flag of a walked element, both readable and writable.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerIsPartialProperty
    {
        bool IsPartial { get; set; }
    }
}
