namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums
{
    /// <summary>
    /// The file format to export a gantt chart config
    /// </summary>
    public enum ProjectPlanExportFileFormat
    {
        /// <summary>
        /// The XML file format (as .xps)
        /// </summary>
        Xps,
        /// <summary>
        /// The PDF file format (as .pdf)
        /// </summary>
        Pdf
    }
}
