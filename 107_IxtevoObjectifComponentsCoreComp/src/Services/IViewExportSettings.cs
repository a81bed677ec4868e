namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// Page sizes are in inches. Only FileName is settable; the folder and page size are read-only.
    /// </summary>
    public interface IViewExportSettings
    {
        #region Default properties

        /// <summary>
        /// Folder where the file will be saved
        /// </summary>
        string FolderPath { get; }

        /// <summary>
        /// Default file name for the exports
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Page width of the export
        /// </summary>
        double PageWidthInInch { get; }

        /// <summary>
        /// Page height of the export
        /// </summary>
        double PageHeightInInch { get; }

        #endregion
    }
}
