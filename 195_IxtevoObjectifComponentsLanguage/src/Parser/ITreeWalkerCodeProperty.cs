/*
 * Code text of a walked element, both readable and writable.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerCodeProperty
    {
        string Code { get; set; }
    }
}
