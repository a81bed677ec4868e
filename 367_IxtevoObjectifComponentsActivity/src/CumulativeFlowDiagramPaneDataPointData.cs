/*
 * One plotted date of the pane's diagram, with a value for each of four bands: defined,
 * development, testing and realized stories. Each value is named as either a workload or a count.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class CumulativeFlowDiagramPaneDataPointData
	: ViewData
{
	/// <summary>
	/// Unlike the exchange data point's Date, this one is not nullable and defaults to
	/// DateTime.MinValue.
	/// </summary>
	[DataMember]
	public DateTime Date
	{ get; set; }

	[DataMember]
	public Double DevelopmentStoriesWorkloadOrCount
	{ get; set; }

	[DataMember]
	public Double TestingStoriesWorkloadOrCount
	{ get; set; }

	[DataMember]
	public Double DefinedStoriesWorkloadOrCount
	{ get; set; }

	[DataMember]
	public Double RealizedStoriesWorkloadOrCount
	{ get; set; }
}
