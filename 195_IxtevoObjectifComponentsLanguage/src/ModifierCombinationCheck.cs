namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// Tells whether a ModifierCombination lists allowed or forbidden combinations.
    /// </summary>
    public enum ModifierCombinationCheck
    {
        UseWhitelist,
        UseBlacklist
    }
}
