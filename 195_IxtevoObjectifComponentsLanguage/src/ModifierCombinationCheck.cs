namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// Tells whether a ModifierCombination lists allowed or forbidden combinations.
    /// </summary>
    public enum ModifierCombinationCheck
    {
        UseWhitelist,
        UseBlacklist,
        /// <summary>
        /// Every modifier alone and each listed combination are allowed; checked like the whitelist.
        /// </summary>
        All
    }
}
