/*
 * Holds the printers offered by the print dialog as a child collection, and each printer holds its
 * own page sizes, so the data forms a two-level tree.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class PrintDiagramDialogData : ViewData
{
    [DataMemberAttribute]
    [ViewDataChildViewCollection]
    public ViewDataCollection<PrintDiagramDialogPrinterViewData> Printers{get; set;
    }
    
    
}
}
