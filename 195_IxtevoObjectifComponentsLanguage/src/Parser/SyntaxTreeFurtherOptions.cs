using System;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    /// <summary>
    /// Independent flags that can be combined with |. None is 0.
    /// </summary>
    [Flags]
    public enum SyntaxTreeFurtherOptions
    {
        None                   = 0,
        CopyMddInfoToNewTree   = 1 << 0,
        EqualByDefault         = 1 << 1,
        Compatibility_oF_70    = 1 << 2
    }
}
