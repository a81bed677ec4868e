/*
 * Stands for one printer in the print dialog and holds that printer's page sizes as a child view
 * collection, one level below the dialog data.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class PrintDiagramDialogPrinterViewData : ViewData
{
    [DataMemberAttribute]
    [ViewDataChildViewCollection]
    public ViewDataCollection<PrintDiagramDialogPrinterPageSizeViewData> PageSizes{get; set;
    }
    
    
}
}
