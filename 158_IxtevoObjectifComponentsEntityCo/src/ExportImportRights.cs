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
        /// The highest bit before All is 1 &lt;&lt; 14 = 16384; the rights after All go on to
        /// 1 &lt;&lt; 25, so the enum still fits easily in an int.
        /// </summary>
        ImportProcessComponentsFromCatalog = 1 << 14,
        /// <summary>
        /// All ORs the twenty-six bits 0 through 25, giving 67108863; a new right must be added here too
        /// or All will not include it.
        /// </summary>
        All                          = SxmiExport | SxmiImport | XmiExport | 
                                        ReqIfExport | ReqIfImport | AzureExport | AzureImport | JiraExport | JiraImport | ArtefactImport | MsProjectImport | 
                                        QueryExport | ExportExtensions | ImportExtensions | ImportProcessComponentsFromCatalog |
                                        ImportDoors | UpdateFromDoors | ImportTestCasesPolarion | ExportToFileTestCasesPolarion | ImportCsv | ExportToCsv |
                                        ImportDoorsNG | UpdateFromDoorsNG | ImportStrada | ExportToStrada | InformationTransferHeaven,
        ImportDoors                     = 1 << 15,
        UpdateFromDoors                 = 1 << 16,
        ImportTestCasesPolarion         = 1 << 17,
        ExportToFileTestCasesPolarion   = 1 << 18,
        ImportCsv                       = 1 << 19,
        ExportToCsv                     = 1 << 20,
        ImportDoorsNG                   = 1 << 21,
        UpdateFromDoorsNG               = 1 << 22,
        ImportStrada                    = 1 << 23,
        ExportToStrada                  = 1 << 24,
        InformationTransferHeaven       = 1 << 25
    }
}
