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
        /// <summary>
        /// A type (delegate or enumeration) with the name exists; the existing one is handed back, as
        /// with ItemAlreadyExists.
        /// </summary>
        TypeNameExists,
        /// <summary>
        /// An event with the name exists; the existing one is handed back.
        /// </summary>
        EventNameExists,
        /// <summary>
        /// A method with the signature exists; the existing one is handed back.
        /// </summary>
        MethodNameExists,
        /// <summary>
        /// A property with the name exists; the existing one is handed back.
        /// </summary>
        PropertyNameExists,
    }
}
