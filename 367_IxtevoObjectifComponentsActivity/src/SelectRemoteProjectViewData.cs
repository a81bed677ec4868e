/*
 * Holds the remote projects offered for selection as a child view collection of remote project
 * entries.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class SelectRemoteProjectViewData
	: ViewData
{
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<RemoteProjectViewData>
		RemoteProjects
	{ get; set; }
}
