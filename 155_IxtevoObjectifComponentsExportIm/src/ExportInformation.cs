/*
 * Per-entity export record: its export state, whether it was exported, and its owned children
 * grouped by collection.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    internal class ExportInformation
    {
        public ChildrenExportInformation ChildrenExportInformation { get { return _childrenExportInformation; } }
        public ExportState ExportState { get; set; }
        public bool IsExported { get; set; }

        private readonly ChildrenExportInformation _childrenExportInformation = new ChildrenExportInformation();
    }
}
