/*
 * One stored point of a cumulative flow diagram: an optional date and one string combining state
 * names with their workload.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class CumulativeFlowDiagramExchangeDataPointViewData
	: ViewData
{
	[DataMember]
	public DateTime? Date
	{ get; set; }

	[DataMember]
	public String StateNamesWithWorkload
	{ get; set; }
}
