/*
 * Attribute text of a walked element, with a read-only prefix string.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerAttributesProperty
    {
        string Attributes { get; set; }

        string AttributesPrefix { get; }
    }
}
