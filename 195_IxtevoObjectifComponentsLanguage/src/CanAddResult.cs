namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// Outcome of an ILanguageOptionsServer add check. Only ItemCanBeAdded permits the add.
    /// </summary>
    public enum CanAddResult
    {
        ItemCanBeAdded,
        ItemAlreadyExists,
        ItemTypeNotAllowed,
        ItemSignatureNotParsable,
        ItemWithSameNameAlreadyExists,
        ItemWithSameSignatureAlreadyExists,
    }
}
