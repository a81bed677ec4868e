namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


/// <summary>
/// Empty viewdata class for use in a local pool.
/// Will be required as long as embedded diagram geometry is being used.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassAggregationTopMostLabelViewData : ViewData
{
}
}
