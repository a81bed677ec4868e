/*
 * Result of comparing tree walkers; Different is 0, so the default value means different.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public enum TreeWalkerCompareValue
    {
        Different   = 0,
        Equal       = 1,
        EqualByMdd  = 2
    }
}
