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
        Compatibility_oF_70    = 1 << 2,
        /// <summary>
        /// Error nodes (ANTLR's Invalid token type) of the parsed trees take no part in the merge.
        /// </summary>
        IgnoreErrorNodes       = 1 << 3,
        /// <summary>
        /// Error nodes are dropped, so the merged tree holds none.
        /// </summary>
        DropErrorNodes         = 1 << 4
    }
}
