/*
 * Carries a cumulative flow diagram for exchange with a remote element. It holds the element's
 * Guid, a collection of dated data points, and a nested activity reference snapshot, with both
 * nested parts marked as child views.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class CumulativeFlowDiagramExchangeViewData
	: ViewData
{
	[DataMember]
	public Guid ExchangeRemoteElementUuid
	{ get; set; }

	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<CumulativeFlowDiagramExchangeDataPointViewData>
		CumulativeFlowDiagramDataPoints
	{ get; set; }

	[DataMember]
	[ViewDataChildView]
	public ActivityReferenceExchangeViewData ActivityReferenceExchangeView
	{ get; set; }
}
