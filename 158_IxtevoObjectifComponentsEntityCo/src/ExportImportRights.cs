/*
 * Export and import rights as bit flags in a long, one bit per right. Rights combine with |, as
 * SxmiExport | XmiExport = 1 + 4 = 5, and a set holds a right when (rights & right) == right.
 * Since None is 0, HasFlag(None) is true for every value and cannot test whether a set is empty;
 * compare with None instead.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    /// <summary>
    /// [Flags] makes ToString list the named bits, so 5 prints as "SxmiExport, XmiExport", while a
    /// value equal to All prints as "All".
    /// </summary>
    [Flags]
    public enum ExportImportRights : long
    {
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
        /// 1 &lt;&lt; 43, so the enum is a long.
        /// </summary>
        ImportProcessComponentsFromCatalog = 1 << 14,
        /// <summary>
        /// All ORs the forty-four bits 0 through 43, giving 17592186044415; a new right must be added here too
        /// or All will not include it.
        /// </summary>
        All                          = SxmiExport | SxmiImport | XmiExport | 
                                        ReqIfExport | ReqIfImport | AzureExport | AzureImport | JiraExport | JiraImport | ArtefactImport | MsProjectImport | 
                                        QueryExport | ExportExtensions | ImportExtensions | ImportProcessComponentsFromCatalog |
                                        ImportDoors | UpdateFromDoors | ImportTestCasesPolarion | ExportToFileTestCasesPolarion | ImportCsv | ExportToCsv |
                                        ImportDoorsNG | UpdateFromDoorsNG | ImportStrada | ExportToStrada | InformationTransferHeaven |
                                        EpfImport | XmiImport | CostIn | ResourceIn | MappingIn | ExchangeIn | CostOut | ResourceOut |
                                        MappingOutIn | ExchangeOutIn | CostRecourse | ResourceRecourse | MappingRecourse | ExchangeRecourse |
                                        ExportRequirementsFromProject | ServicesImportCli | ServicesImportGui | RestApis,
        /// <summary>
        /// Bits up to 25 still fit a plain int shift; these members are declared after All, which
        /// C# allows because enum members may refer to later ones.
        /// </summary>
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
        InformationTransferHeaven       = 1 << 25,
        /// <summary>
        /// From here on the shifts use 1L: an int 1 &lt;&lt; 31 is negative and would set every
        /// upper bit when widened to long, and an int 1 &lt;&lt; 32 would wrap to 1.
        /// </summary>
        EpfImport                       = 1L << 26,
        XmiImport                       = 1L << 27,
        CostIn                          = 1L << 28,
        ResourceIn                      = 1L << 29,
        MappingIn                       = 1L << 30,
        ExchangeIn                      = 1L << 31,
        CostOut                         = 1L << 32,
        ResourceOut                     = 1L << 33,
        MappingOutIn                    = 1L << 34,
        ExchangeOutIn                   = 1L << 35,
        CostRecourse                    = 1L << 36,
        ResourceRecourse                = 1L << 37,
        MappingRecourse                 = 1L << 38,
        ExchangeRecourse                = 1L << 39,
        ExportRequirementsFromProject   = 1L << 40,
        ServicesImportCli               = 1L << 41,
        ServicesImportGui               = 1L << 42,
        /// <summary>
        /// The highest right, 1L &lt;&lt; 43 = 8796093022208; the next right would take 1L &lt;&lt;
        /// 44.
        /// </summary>
        RestApis                        = 1L << 43
    }
}
