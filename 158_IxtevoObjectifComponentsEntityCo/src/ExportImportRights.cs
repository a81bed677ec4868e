using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    /// <summary>
    /// Each right is its own bit so several can be held in one value and tested with bitwise AND.
    /// </summary>
    [Flags]
    public enum ExportImportRights
    {
        /// <summary>
        /// Zero grants nothing; a zero value is never reported as holding any right.
        /// </summary>
        None                            = 0,
        SxmiExport                      = 1 << 0,
        SxmiImport                      = 1 << 1,
        XmiExport                       = 1 << 2,
        ReqIfExport                     = 1 << 3,
        ReqIfImport                     = 1 << 4,
        AzureExport                     = 1 << 5,
        AzureImport                     = 1 << 6,
        JiraExport                      = 1 << 7,
        JiraImport                      = 1 << 8,
        ArtefactImport                  = 1 << 9,
        MsProjectImport                 = 1 << 10,
        QueryExport                     = 1 << 11,
        ExportExtensions                = 1 << 12,
        ImportExtensions                = 1 << 13,
        /// <summary>
        /// The highest bit is 1 &lt;&lt; 14 = 16384, so the enum fits easily in an int.
        /// </summary>
        ImportProcessComponentsFromCatalog = 1 << 14,
        /// <summary>
        /// All ORs the fifteen bits 0 through 14, giving 32767; a new right must be added here too
        /// or All will not include it.
        /// </summary>
        All                          = SxmiExport | SxmiImport | XmiExport | 
                                        ReqIfExport | ReqIfImport | AzureExport | AzureImport | JiraExport | JiraImport | ArtefactImport | MsProjectImport | 
                                        QueryExport | ExportExtensions | ImportExtensions | ImportProcessComponentsFromCatalog
    }
}
