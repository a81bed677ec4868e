namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services
{
    /// <summary>
    /// Service with capabilities to handle diagrams for the Objectif project.
    /// </summary>
    public static class DiagramService
    {
        /// <summary>
        /// Gets or sets the diagram export service.
        /// </summary>
        public static IDiagramExportService Export { get; set; }
    }
}
