namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport
{
    /// <summary>
    /// Occurs when the export of next ReqIF node has begun.
    /// </summary>
    /// <param name="args">Contains the information on the event.</param>
    delegate void ExportingElementDelegate(ExportingReqIfElementEventArgs args);
}
