namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels
{
    /// <summary>
    /// Provides access to services that have been registered by other
    /// components. There must be registered handlers.
    /// </summary>
    public static class WordViewService
    {
        /// <summary>
        /// Gets the DocumentLoader service.
        /// </summary>
        /// <value>The service.</value>
        public static IWordDocumentLoader DocumentLoader { set; get; }


        /// <summary>
        /// Service that generates the documents. Stays null until another component registers it.
        /// </summary>
        public static IWordDocumentGenerator DocumentGenerator { set; get; }
    }


}
