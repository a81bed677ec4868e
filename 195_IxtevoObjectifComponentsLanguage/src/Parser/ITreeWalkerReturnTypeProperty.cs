/*
 * Return type of a walked element, held by a ReturnTypeTreeWalker.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerReturnTypeProperty
    {
        ReturnTypeTreeWalker ReturnType { get; set; }
    }
}
