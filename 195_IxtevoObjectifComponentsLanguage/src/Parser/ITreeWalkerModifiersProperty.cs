/*
 * Modifier words of a walked element as a list, with a read-only prefix and read-only
 * HasVisibilities and HasSpecifiers flags.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerModifiersProperty
    {
        IList<string> Modifiers { get; set; }

        string ModifiersPrefix { get; }

        bool HasVisibilities { get; }

        bool HasSpecifiers { get; }
    }
}
