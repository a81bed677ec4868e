/*
 * Stands for one page size of a printer and adds no members of its own to ViewData.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class PrintDiagramDialogPrinterPageSizeViewData : ViewData
{
}
}
