/*
 * Type of a walked element as a TypeTreeWalker, plus rank specifier text and a read-only HasType
 * flag.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerTypeProperty
    {
        TypeTreeWalker Type { get; set; }

        string RankSpecifiers { get; set; }

        bool HasType { get; }
    }
}
