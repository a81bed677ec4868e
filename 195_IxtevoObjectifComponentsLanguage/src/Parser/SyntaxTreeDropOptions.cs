/*
 * Flags: FromFirst | FromSecond (3) picks both trees, and None picks neither.
 */
using System;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [Flags]
    public enum SyntaxTreeDropOptions
    {
        None = 0,
        FromFirst = 1,
        FromSecond = 2
    }
}
