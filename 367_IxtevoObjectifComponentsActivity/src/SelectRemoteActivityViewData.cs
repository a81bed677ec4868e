/*
 * Lists the simple activities of one remote project, tagged with that project's Guid so the list
 * can be matched to it. An unset Guid is Guid.Empty.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class SelectRemoteActivityViewData
	: ViewData
{
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<SimpleActivityViewData>
		SimpleActivities
	{ get; set; }

	[DataMember]
	public Guid ExchangeRemoteProjectUuid
	{ get; set; }
}
