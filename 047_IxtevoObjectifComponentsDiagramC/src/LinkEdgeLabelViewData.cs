/*
 * Adds no members of its own to ViewData, so its contract is identified only by its type name.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class LinkEdgeLabelViewData : ViewData
{
}
}
