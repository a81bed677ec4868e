/*
 * Bundles earned-value data for one remote activity: a collection of key performance indicator
 * records, the remote activity's Guid, and a nested activity reference snapshot. Both nested parts
 * are marked as child views for the view data framework.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class ActivityReferenceEarnedValueExchangeViewData
	: ViewData
{
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<KeyPerformanceIndicatorExchangeViewData>
		KeyPerformanceIndicators
	{ get; set; }

	[DataMember]
	public Guid ExchangeRemoteActivityUuid
	{ get; set; }

	[DataMember]
	[ViewDataChildView]
	public ActivityReferenceExchangeViewData ActivityReferenceExchangeView
	{ get; set; }
}
