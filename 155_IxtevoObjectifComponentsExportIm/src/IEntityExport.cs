/*
 * Contract for exporting one entity type to XMI. Every member takes the shared ExportContextBase.
 * Entities are addressed by EntityIdentifier, marked for export alone or with their children, and
 * written to an XmlWriter, with file streams written by a separate member.
 */
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public interface IEntityExport
    {
        void Write(
            EntityIdentifier entityIdentifier,
            string roleName,
            XmlWriter writer,
            ExportContextBase context);

        void MarkForExport(
            EntityIdentifier entityIdentifier,
            ExportContextBase context);

        void MarkForExportWithChildren(
            EntityIdentifier entityIdentifier,
            ExportContextBase context);

        /// <summary>
        /// GetIdentifier and GetEntity convert in opposite directions between an entity object and
        /// its identifier.
        /// </summary>
        object GetIdentifier(object entity, ExportContextBase context);

        object GetEntity(
            EntityIdentifier entityIdentifier,
            ExportContextBase context);

        void WriteFileStreams(
            object entity,
            EntityIdentifier entityIdentifier,
            XmlWriter writer,
            ExportContextBase context);
    }
}
