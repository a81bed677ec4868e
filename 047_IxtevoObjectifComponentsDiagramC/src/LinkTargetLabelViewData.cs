/*
 * Has no members of its own, so it serializes only what ViewData provides, under this contract
 * namespace.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class LinkTargetLabelViewData : ViewData
{
}
}
